// Stand-in for Unity's built-in components and assets: Camera, SpriteRenderer, Sprite, Texture2D,
// Rigidbody2D, AudioSource, AudioClip, Canvas and BoxCollider. There is no renderer, physics engine
// or sound device here: a dynamic body falls and moves by its velocity, an audio source keeps what
// it was told.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Takes the first enabled, active camera whatever its tag, unlike Unity's Camera.main,
		/// which needs the MainCamera tag.
		/// </summary>
		public static Camera main { get { return Player.current.components.OfType<Camera>().FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy); } }

		Vector3 ViewSize { get { return new Vector3(orthographicSize * 2 * Screen.width / Screen.height, orthographicSize * 2, 1); } }

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 view = ViewSize;
			return transform.position + new Vector3((point.x / Screen.width - 0.5f) * view.x, (point.y / Screen.height - 0.5f) * view.y, point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 local = point - transform.position;
			return new Vector3((local.x / ViewSize.x + 0.5f) * Screen.width, (local.y / ViewSize.y + 0.5f) * Screen.height, local.z);
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object
	{
		internal Vector2 size;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { size = rect.size / 100 };
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
		public string sortingLayerName;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(sprite.size, transform.lossyScale)); } }
	}

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType;
		public Vector2 velocity;
		public float angularVelocity;

		public bool isKinematic {
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		/// <summary>
		/// Mass is ignored here, unlike Unity.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force * 0.02f; }
		public void AddTorque(float torque) { angularVelocity += torque * 0.02f; }

		internal void Move()
		{
			// Only dynamic bodies move here; in Unity a kinematic body still moves by its
			// velocity, without gravity.
			if (bodyType == RigidbodyType2D.Dynamic) {
				velocity.y -= 9.81f * Time.deltaTime;
				transform.position += (Vector3)(velocity * Time.deltaTime);
			}
		}
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() { isPlaying = true; played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class BoxCollider : Component
	{
		public Vector3 size;
	}
}
