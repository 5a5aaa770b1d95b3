// Stands in for the Unity engine (UnityEngine.dll), which can't run here: the player loop that Unity
// would run. The host registers its scenes and prefabs here and calls Frame() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<Component> pendingWake = new List<Component>();
		static List<CoroutineState> coroutines = new List<CoroutineState>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int building;
		static bool buildingPrefab;
		/// <summary>The real time that one frame takes.</summary>
		public static float frameTime = 1f / 60f;
		public static List<string> openedURLs = new List<string>();
		public static bool quit;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		/// <summary>Builds a prefab once, as an inactive template that only Instantiate brings to life.</summary>
		public static void RegisterPrefab(string name, Func<GameObject> build) {
			int first = objects.Count;
			buildingPrefab = true;
			GameObject go = build();
			buildingPrefab = false;
			foreach (GameObject made in objects.GetRange(first, objects.Count - first)) made.template = true;
			objects.RemoveRange(first, objects.Count - first);
			prefabs[name] = go;
		}
		internal static Object LoadResource(string name) { return prefabs.TryGetValue(name, out GameObject go) ? go : null; }
		public static IEnumerable<GameObject> allObjects { get { return objects.Where(o => !o.destroyed); } }

		/// <summary>Builds scene index; a plain load first destroys every root object not kept by DontDestroyOnLoad.</summary>
		public static void LoadScene(int index, bool additive) {
			if (!scenes.ContainsKey(index)) { Debug.LogError("Level " + index + " is not registered"); return; }
			if (!additive)
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			building++;
			scenes[index]();
			building--;
			FlushWake();
		}

		static void FlushWake() {
			if (building > 0) return;
			while (pendingWake.Count > 0) {
				Component[] list = pendingWake.OrderBy(c => objects.IndexOf(c.gameObject)).ToArray();
				pendingWake.Clear();
				foreach (Component c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
			}
		}

		internal static void Wake(Component c) {
			if (c.awoken || c.gameObject.template || buildingPrefab) return;
			if (building > 0) { if (!pendingWake.Contains(c)) pendingWake.Add(c); return; }
			c.awoken = true;
			if (c is MonoBehaviour) Send(c, "Awake", null);
		}

		internal static void WakeTree(GameObject go) {
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}

		internal static MethodInfo FindMethod(Type t, string name) {
			string key = t.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type s = t; s != null && found == null; s = s.BaseType)
				found = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
			return methods[key] = found;
		}

		/// <summary>Calls the named method if the component has one; true when it did.</summary>
		internal static bool Send(Component c, string method, object value) {
			MethodInfo m = FindMethod(c.GetType(), method);
			if (m == null) return false;
			int n = m.GetParameters().Length;
			object[] args = n == 0 ? null : new object[] { value };
			if (n > 1) return false;
			try {
				object result = m.Invoke(c, args);
				if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
			}
			return true;
		}

		static bool Live(Component c) {
			return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		static MonoBehaviour[] Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy) foreach (Component c in go.components) if (c is MonoBehaviour && Live(c)) list.Add((MonoBehaviour)c);
			return list.ToArray();
		}

		static void Broadcast(string method, object value = null) {
			foreach (MonoBehaviour b in Behaviours()) if (Live(b)) Send(b, method, value);
		}

		static void StartPending() {
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && Live(b)) { b.started = true; Send(b, "Start", null); }
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame() {
			StartPending();
			float newTime = Time.time + frameTime * Time.timeScale;
			while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= newTime + 1e-5f) {
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				StartPending();
			}
			Time.time = newTime;
			Time.deltaTime = frameTime * Time.timeScale;
			StartPending();
			Broadcast("Update");
			foreach (CoroutineState co in coroutines.ToArray()) co.Step();
			Broadcast("LateUpdate");
			foreach (Camera cam in Camera.allCameras) {
				foreach (Component c in cam.gameObject.components.ToArray()) if (c is MonoBehaviour && Live(c)) Send(c, "OnPreRender", null);
				foreach (Component c in cam.gameObject.components.ToArray()) if (c is MonoBehaviour && Live(c)) Send(c, "OnPostRender", null);
			}
			foreach (KeyCode k in Input.pressedThisFrame) {
				Event.current = new Event { type = EventType.KeyDown, keyCode = k };
				Broadcast("OnGUI");
			}
			Event.current = new Event { type = EventType.Repaint };
			Broadcast("OnGUI");
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
		}

		public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) if (c is MonoBehaviour && c.awoken) Send(c, "OnDestroy", null);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				objects.Remove(go);
			} else if (o is Transform) {
				DestroyNow(((Transform)o).gameObject);
			} else {
				o.destroyed = true;
				if (o is Component) ((Component)o).gameObject.components.Remove((Component)o);
			}
		}

		internal static Object Clone(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			building++;
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (source.template) copy.activeSelf_ = true;
			building--;
			FlushWake();
			WakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(source.name);
			map[source] = go;
			map[source.transform] = go.transform;
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf_ = source.activeSelf_;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		// Game scripts keep what Unity would serialize (public or [SerializeField] fields); the engine's
		// own components keep all their state.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object) return map.TryGetValue((Object)value, out Object o) ? o : value;
			if (value is Array) {
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && value.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) l.Add(Remap(item, map));
				return l;
			}
			return value;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			CoroutineState co = new CoroutineState { owner = owner };
			co.stack.Push(routine);
			co.Step();
			if (!co.handle.done) coroutines.Add(co);
			return co.handle;
		}

		class CoroutineState {
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public Coroutine handle = new Coroutine();
			object waitFor;
			float until;

			bool Waiting() {
				if (waitFor is WaitForSeconds) return Time.time < until;
				if (waitFor is WWW) return !((WWW)waitFor).isDone;
				if (waitFor is AsyncOperation) return !((AsyncOperation)waitFor).isDone;
				if (waitFor is Coroutine) return !((Coroutine)waitFor).done;
				return false;
			}

			public void Step() {
				if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Finish(); return; }
				if (Waiting()) return;
				waitFor = null;
				while (stack.Count > 0) {
					if (!stack.Peek().MoveNext()) { stack.Pop(); continue; }
					object current = stack.Peek().Current;
					if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
					waitFor = current;
					if (current is WaitForSeconds) until = Time.time + ((WaitForSeconds)current).seconds;
					return;
				}
				Finish();
			}

			void Finish() { handle.done = true; coroutines.Remove(this); }
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
}
