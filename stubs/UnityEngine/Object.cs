// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour and MonoBehaviour,
// with Unity's null for destroyed objects and objects of an earlier player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool Gone { get { return destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.Gone;
			bool bNull = (object)b == null || b.Gone;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		/// <summary>
		/// Destroy takes effect at once here, marking the object as gone (for a GameObject, its
		/// children too), whereas Unity delays destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			GameObject gameObject = o as GameObject;
			if (gameObject != null) {
				gameObject.transform.SetParent(null, false);
				gameObject.MarkDestroyed();
			} else if (o != null) {
				o.destroyed = true;
				((Component)o).gameObject.components.Remove((Component)o);
			}
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject gameObject = o as GameObject ?? ((Component)o).gameObject;
			gameObject.transform.root.gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject loaded as a template through Resources can be copied here, and the
			// copy is rebuilt by its build function rather than cloned from the original's current
			// state; Unity clones any Object as it stands.
			return (T)(Object)((GameObject)(Object)original).build();
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			GameObject gameObject = (GameObject)(Object)copy;
			gameObject.transform.position = position;
			gameObject.transform.rotation = rotation;
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Player.current.components.OfType<T>().Where(c => c && ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly Player player = Player.current;
		internal readonly List<Component> components = new List<Component>();
		internal readonly Func<GameObject> build;
		internal bool kept;
		bool active = true;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		internal override bool Gone { get { return destroyed || player != Player.current; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			player.objects.Add(this);
			transform = components.Contains(typeof(RectTransform)) ? AddComponent<RectTransform>() : AddComponent<Transform>();
		}

		internal GameObject(Func<GameObject> build)
		{
			this.build = build;
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Awake waits here for the next Player.Frame, whereas Unity calls Awake inside
		/// AddComponent when the object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			player.components.Add(component);
			return component;
		}

		public T[] GetComponentsInChildren<T>()
		{
			if (!activeInHierarchy) {
				return new T[0];
			}
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public static GameObject Find(string name)
		{
			return Player.current.objects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A behaviour without the method is skipped silently here; Unity's default SendMessage
		/// logs an error when no receiver is found.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
				Player.Call(behaviour, methodName);
			}
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Transform child in transform.children) {
				child.gameObject.MarkDestroyed();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal override bool Gone { get { return destroyed || gameObject.Gone; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	// a running coroutine, or an Invoke waiting for its time when method is set
	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal double resumeTime;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Player.current.invokes.Add(new Coroutine { owner = this, method = methodName, resumeTime = Player.current.time + time });
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Player.current.Step(coroutine);
			return coroutine;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
