// Stand-in for the Unity player: the scene list, the Resources index and the frame loop, with
// Application, Resources, Time, Input, Screen, PlayerPrefs, Debug and Social as the game calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Player
	{
		public static Player current;

		internal readonly List<GameObject> objects = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<Coroutine> invokes = new List<Coroutine>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly string dataPath;
		internal double time;
		internal string sceneToLoad;
		readonly Dictionary<string, Action> scenes;
		readonly Dictionary<string, object> resources;
		readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public Player(Dictionary<string, Action> scenes, Dictionary<string, object> resources, string dataPath)
		{
			current = this;
			this.scenes = scenes;
			this.resources = resources;
			this.dataPath = dataPath;
			Directory.CreateDirectory(dataPath);
		}

		public void Frame(params Touch[] touches)
		{
			Input.touches = touches;
			time += Time.deltaTime;
			List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
			List<MonoBehaviour> starting = behaviours.Where(b => b && !b.started && b.gameObject.activeInHierarchy).ToList();
			starting.ForEach(b => Call(b, "Awake"));
			// Start is called here even on a disabled behaviour, whereas Unity calls Start only
			// once the script is enabled.
			foreach (MonoBehaviour behaviour in starting.Where(b => b)) {
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started)) {
				if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					Call(behaviour, "Update");
				}
			}
			foreach (Coroutine invoke in invokes.Where(Due).OrderBy(i => i.resumeTime).ToList()) {
				invokes.Remove(invoke);
				if (invoke.owner) {
					Call(invoke.owner, invoke.method);
				}
			}
			coroutines.Where(Due).ToList().ForEach(Step);
			// Bodies move after Update in this loop, whereas Unity runs its physics step in the
			// fixed update before Update.
			foreach (Rigidbody2D body in components.OfType<Rigidbody2D>().ToList()) {
				if (body && body.gameObject.activeInHierarchy) {
					body.Move();
				}
			}
			components.RemoveAll(c => !c);
			objects.RemoveAll(g => !g);
			if (sceneToLoad != null) {
				objects.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(Object.Destroy);
				string scene = sceneToLoad;
				sceneToLoad = null;
				scenes[scene]();
			}
		}

		bool Due(Coroutine coroutine)
		{
			return coroutine.resumeTime <= time + 1e-6;
		}

		internal void Step(Coroutine coroutine)
		{
			coroutines.Remove(coroutine);
			if (!coroutine.owner || !coroutine.routine.MoveNext()) {
				return;
			}
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.resumeTime = time + (wait == null ? Time.deltaTime : wait.seconds);
			coroutines.Add(coroutine);
		}

		internal static void Call(MonoBehaviour behaviour, string name)
		{
			Type type = behaviour.GetType();
			MethodInfo method;
			if (!methods.TryGetValue((type, name), out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(type, name)] = method;
			}
			if (method != null) {
				method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		internal Object Load(string path)
		{
			object entry;
			if (!resources.TryGetValue(path, out entry)) {
				return null;
			}
			Func<GameObject> build = entry as Func<GameObject>;
			if (build == null) {
				return (Object)entry;
			}
			if (!templates.ContainsKey(path)) {
				templates[path] = new GameObject(build);
			}
			return templates[path];
		}
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// The platform is fixed here, whereas Unity reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get { return Player.current.dataPath; } }

		public static void LoadLevel(string name)
		{
			Player.current.sceneToLoad = name;
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return Player.current.Load(path) as T;
		}

		public static Object Load(string path)
		{
			return Player.current.Load(path);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame counts as exactly one sixtieth of a second here, whereas Unity measures the
		/// real time since the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
		public static float time { get { return (float)Player.current.time; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static Touch[] touches { get; internal set; } = new Touch[0];
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1080 by 1920 here, whereas Unity reports the real display
		/// size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Player.current.dataPath, "PlayerPrefs"); } }

		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static bool HasKey(string key)
		{
			return Read().ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value.ToString();
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class LocalUser
	{
		public bool authenticated;
	}

	public static class Social
	{
		public static LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Leaderboards: score " + score + " reported to " + board);
			// The score is only logged, and the callback always reports failure.
			callback(false);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboards: no player is signed in");
		}
	}
}
