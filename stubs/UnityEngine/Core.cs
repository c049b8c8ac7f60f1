// Stand-in for the game engine (UnityEngine): objects, components, the hierarchy, the life cycle,
// messages and coroutines. Engine is the host's side: it runs the frames. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public class HideInInspector : Attribute {}
public class ExecuteInEditMode : Attribute {}
public class AddComponentMenu : Attribute {
	public AddComponentMenu(string menuName) {}
}

public class Object {
	string _name = "";
	internal bool destroyed;

	public virtual string name { get { return _name; } set { _name = value; } }

	/// <summary>
	/// Only this conversion treats a destroyed object as false; == and != here compare references,
	/// so a destroyed object still differs from null, unlike Unity, whose == treats it as null.
	/// </summary>
	public static implicit operator bool(Object obj) {
		return obj != null && !obj.destroyed;
	}

	public static void Destroy(Object obj, float t = 0) {
		Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
	}

	/// <summary>
	/// Casts to GameObject, so passing a component throws InvalidCastException here, whereas Unity
	/// clones the component's whole object and returns the copied component.
	/// </summary>
	public static Object Instantiate(Object original) {
		return Engine.Instantiate((GameObject)original);
	}

	public override string ToString() {
		return name;
	}
}

public sealed class GameObject : Object {
	internal List<Component> components = new List<Component>();
	internal bool active = true;
	public string tag = "Untagged";
	public int layer;

	public Transform transform { get; private set; }

	public GameObject(string name = "GameObject") {
		this.name = name;
		transform = new Transform();
		transform.gameObject = this;
		components.Add(transform);
	}

	public bool activeSelf { get { return active; } }

	public bool activeInHierarchy {
		get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
	}

	public void SetActive(bool value) {
		if (active == value) return;
		bool was = activeInHierarchy;
		active = value;
		if (was && !activeInHierarchy) Engine.Deactivate(this);
		else if (!was && activeInHierarchy) Engine.Activate(this);
	}

	public T AddComponent<T>() where T : Component, new() {
		T component = new T();
		Engine.EmptyArrays(component);
		Attach(component);
		if (!Engine.loading && activeInHierarchy) Engine.Awaken(component);
		return component;
	}

	internal void Attach(Component component) {
		component.gameObject = this;
		components.Add(component);
		Engine.components.Add(component);
	}

	public T GetComponent<T>() {
		foreach (Component c in components) {
			if (c is T found && !c.destroyed) return found;
		}
		return default(T);
	}

	/// <summary>
	/// The options are ignored: no error is logged when nothing receives the message, unlike Unity
	/// with RequireReceiver.
	/// </summary>
	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		if (!activeInHierarchy) return;
		foreach (Component c in components.ToArray()) {
			if (c is MonoBehaviour) Engine.Invoke(c, methodName, value);
		}
	}

	public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		if (!activeInHierarchy) return;
		SendMessage(methodName, value, options);
		foreach (Transform child in transform) child.gameObject.BroadcastMessage(methodName, value, options);
	}

	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Animation animation { get { return GetComponent<Animation>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Camera camera { get { return GetComponent<Camera>(); } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public string tag { get { return gameObject.tag; } }

	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

	public T GetComponent<T>() {
		return gameObject.GetComponent<T>();
	}

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		if (destroyed) throw new NullReferenceException("The " + GetType().Name + " has been destroyed");
		gameObject.SendMessage(methodName, value, options);
	}

	public Renderer renderer { get { return gameObject.renderer; } }
	public Animation animation { get { return gameObject.animation; } }
	public AudioSource audio { get { return gameObject.audio; } }
	public Camera camera { get { return gameObject.camera; } }
	public Collider collider { get { return gameObject.collider; } }
	public Collider2D collider2D { get { return gameObject.collider2D; } }
	public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool awoken;
	internal bool started;

	public Coroutine StartCoroutine(IEnumerator routine) {
		return Engine.StartCoroutine(this, routine, null);
	}

	public Coroutine StartCoroutine(string methodName, object value = null) {
		if (!gameObject.activeInHierarchy) {
			Debug.LogError("Coroutine " + methodName + " couldn't be started: " + name + " is inactive");
			return null;
		}
		IEnumerator routine = Engine.Invoke(this, methodName, value) as IEnumerator;
		if (routine == null) return new Coroutine { done = true };
		return Engine.StartCoroutine(this, routine, methodName);
	}

	public void StopCoroutine(string methodName) {
		foreach (Coroutine c in Engine.coroutines.ToArray()) {
			if (c.owner == this && c.methodName == methodName) Engine.Stop(c);
		}
	}

	public void StopCoroutine(IEnumerator routine) {
		foreach (Coroutine c in Engine.coroutines.ToArray()) {
			if (c.owner == this && c.routine == routine) Engine.Stop(c);
		}
	}
}

public class Transform : Component, IEnumerable {
	Transform _parent;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;

	public Vector3 position {
		// Adds the parent's position only and ignores parent rotation and scale, and rotation is
		// held per object without being inherited, unlike Unity, which composes both down the
		// hierarchy.
		get { return _parent == null ? localPosition : _parent.position + localPosition; }
		set { localPosition = _parent == null ? value : value - _parent.position; }
	}

	/// <summary>Setting the parent keeps the world position, as the engine does.</summary>
	public Transform parent {
		get { return _parent; }
		set {
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = value;
			if (_parent != null) _parent.children.Add(this);
			position = world;
			if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
			else if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
		}
	}

	public int childCount { get { return children.Count; } }

	public Transform GetChild(int index) {
		return children[index];
	}

	public Transform Find(string path) {
		Transform current = this;
		foreach (string part in path.Split('/')) {
			current = current.children.Find(child => child.name == part);
			if (current == null) return null;
		}
		return current;
	}

	public IEnumerator GetEnumerator() {
		return children.ToArray().GetEnumerator();
	}
}

public class YieldInstruction {}

public class WaitForSeconds : YieldInstruction {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class WaitForEndOfFrame : YieldInstruction {}

public class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal string methodName;
	internal bool done;
	internal object current;
	internal float until;
	internal int frame;
	internal bool atEnd;
}

/// <summary>
/// The host's side of the engine: a scene is built while loading is true (no Awake yet); each
/// Frame then runs Awake/OnEnable, Start, FixedUpdate, triggers, Update, coroutines, LateUpdate and
/// the end-of-frame coroutines, then the due Destroys.
/// </summary>
public static class Engine {
	public static bool loading = true;
	public static int frameCount;
	internal static List<Component> components = new List<Component>();
	internal static List<Coroutine> coroutines = new List<Coroutine>();
	internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
	static bool endOfFrame;
	static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

	/// <summary>Empties the world, so that a test starts from a clean one.</summary>
	public static void Reset() {
		loading = true;
		frameCount = 0;
		components.Clear();
		coroutines.Clear();
		destroyQueue.Clear();
		Physics2D.touching.Clear();
		Time.time = 0;
		Time.deltaTime = 0;
		Time.timeScale = 1;
		Input.Clear();
		Application.quit = false;
	}

	public static void Frame(float seconds = 1f / 60) {
		if (loading) {
			loading = false;
			foreach (Component c in components.ToArray()) {
				if (c.gameObject.activeInHierarchy) Awaken(c);
			}
		}
		frameCount++;
		Time.deltaTime = seconds * Time.timeScale;
		Time.time += Time.deltaTime;
		Input.NextFrame();
		foreach (MonoBehaviour b in Running()) {
			if (!b.started && Runs(b)) {
				b.started = true;
				Invoke(b, "Start", null);
			}
		}
		// FixedUpdate runs exactly once per Frame, whatever its length, unlike Unity, which runs
		// it at a fixed step, zero or more times per frame.
		Call("FixedUpdate");
		Physics2D.Triggers();
		Call("Update");
		Tick(false);
		Call("LateUpdate");
		endOfFrame = true;
		Tick(true);
		endOfFrame = false;
		foreach (KeyValuePair<Object, float> due in destroyQueue.ToArray()) {
			if (due.Value <= Time.time) {
				destroyQueue.Remove(due);
				Remove(due.Key);
			}
		}
	}

	public static void Run(float seconds) {
		for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) Frame();
	}

	static List<MonoBehaviour> Running() {
		List<MonoBehaviour> list = new List<MonoBehaviour>();
		foreach (Component c in components) {
			if (c is MonoBehaviour b && Runs(b)) list.Add(b);
		}
		return list;
	}

	static bool Runs(MonoBehaviour b) {
		return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
	}

	static void Call(string method) {
		foreach (MonoBehaviour b in Running()) {
			if (Runs(b)) Invoke(b, method, null);
		}
	}

	internal static void Awaken(Component c) {
		MonoBehaviour b = c as MonoBehaviour;
		if (b == null || b.awoken) return;
		b.awoken = true;
		Invoke(b, "Awake", null);
		if (b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable", null);
	}

	internal static void Activate(GameObject go) {
		if (loading) return;
		foreach (Component c in go.components.ToArray()) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !go.activeInHierarchy) continue;
			if (!b.awoken) Awaken(b);
			else if (b.enabled) Invoke(b, "OnEnable", null);
		}
		foreach (Transform child in go.transform) {
			if (child.gameObject.active) Activate(child.gameObject);
		}
	}

	internal static void Deactivate(GameObject go) {
		foreach (Component c in go.components.ToArray()) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) continue;
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner == b) Stop(co);
			}
			if (b.awoken && b.enabled) Invoke(b, "OnDisable", null);
		}
		foreach (Transform child in go.transform) {
			if (child.gameObject.active) Deactivate(child.gameObject);
		}
	}

	/// <summary>
	/// Neither path sends OnDestroy, and removing a single component sends no OnDisable either,
	/// unlike Unity, which calls both.
	/// </summary>
	static void Remove(Object obj) {
		if (obj == null || obj.destroyed) return;
		GameObject go = obj as GameObject;
		if (go != null) {
			if (go.activeInHierarchy) Deactivate(go);
			go.transform.parent = null;
			MarkDestroyed(go);
		} else if (obj is Component c) {
			c.gameObject.components.Remove(c);
			components.Remove(c);
			c.destroyed = true;
		} else {
			obj.destroyed = true;
		}
	}

	static void MarkDestroyed(GameObject go) {
		go.destroyed = true;
		foreach (Component c in go.components) {
			c.destroyed = true;
			components.Remove(c);
		}
		foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
	}

	/// <summary>
	/// Calls the method of that name, public or not, with the value when it takes one parameter;
	/// an exception in it is logged and the frame goes on, as in the engine.
	/// </summary>
	internal static object Invoke(Component target, string method, object value) {
		Type type = target.GetType();
		string key = type.FullName + ":" + method;
		MethodInfo[] found;
		if (!methods.TryGetValue(key, out found)) {
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == method && m.GetParameters().Length <= 1) list.Add(m);
				}
			}
			found = list.ToArray();
			methods[key] = found;
		}
		if (found.Length == 0) return null;
		MethodInfo chosen = Array.Find(found, m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? found[0];
		try {
			return chosen.Invoke(target, chosen.GetParameters().Length == 0 ? null : new object[] { value });
		} catch (TargetInvocationException e) {
			Debug.LogError(e.InnerException);
			return null;
		}
	}

	/// <summary>As the engine's serialization does, a new component's public arrays start empty, not null.</summary>
	internal static void EmptyArrays(Component c) {
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}
	}

	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
		Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
		coroutines.Add(c);
		Step(c);
		return c;
	}

	internal static void Stop(Coroutine c) {
		coroutines.Remove(c);
	}

	static void Step(Coroutine c) {
		bool more;
		try {
			more = c.routine.MoveNext();
		} catch (Exception e) {
			Debug.LogError(e);
			more = false;
		}
		if (!more) {
			c.done = true;
			coroutines.Remove(c);
			return;
		}
		c.current = c.routine.Current;
		c.frame = frameCount;
		c.atEnd = endOfFrame;
		WaitForSeconds wait = c.current as WaitForSeconds;
		if (wait != null) c.until = Time.time + wait.seconds;
	}

	static bool Ready(Coroutine c, bool end) {
		if (c.current is WaitForEndOfFrame) return end && !(c.frame == frameCount && c.atEnd);
		if (end) return false;
		if (c.current is WaitForSeconds) return Time.time >= c.until;
		if (c.current is Coroutine) return ((Coroutine)c.current).done;
		if (c.current is WWW) return ((WWW)c.current).isDone;
		return c.frame < frameCount;
	}

	static void Tick(bool end) {
		foreach (Coroutine c in coroutines.ToArray()) {
			if (coroutines.Contains(c) && Ready(c, end)) Step(c);
		}
	}

	internal static GameObject Instantiate(GameObject original) {
		Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		GameObject copy = Clone(original, null, map);
		copy.name = original.name + "(Clone)";
		copy.transform.localPosition = original.transform.position;
		foreach (KeyValuePair<Object, Object> pair in map) {
			if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
		}
		if (copy.activeInHierarchy) Activate(copy);
		return copy;
	}

	static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
		GameObject go = new GameObject(source.name);
		go.tag = source.tag;
		go.layer = source.layer;
		go.active = source.active;
		go.transform.localPosition = source.transform.localPosition;
		go.transform.rotation = source.transform.rotation;
		go.transform.localScale = source.transform.localScale;
		map[source] = go;
		map[source.transform] = go.transform;
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
		}
		foreach (Component c in source.components) {
			if (c is Transform) continue;
			Component copy = (Component)Activator.CreateInstance(c.GetType());
			go.Attach(copy);
			map[c] = copy;
		}
		foreach (Transform child in source.transform) Clone(child.gameObject, go.transform, map);
		return go;
	}

	/// <summary>
	/// Copies the public fields, as the engine copies serialized ones; references to objects inside
	/// the original point at their copies.
	/// </summary>
	static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
		// Unlike Unity, private fields marked for serialization are not copied. Public fields
		// holding other objects, such as plain classes or dictionaries, are shared with the
		// original, whereas Unity serializes them anew or leaves them out. Only arrays and generic
		// lists get new copies, with references into the original mapped to the clone.
		for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
				if (!f.IsInitOnly) f.SetValue(to, MapValue(f.GetValue(from), map));
			}
		}
	}

	static object MapValue(object value, Dictionary<Object, Object> map) {
		Object obj = value as Object;
		if (obj != null) return map.ContainsKey(obj) ? map[obj] : obj;
		Array array = value as Array;
		if (array != null) {
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
			return copy;
		}
		IList list = value as IList;
		if (list != null && value.GetType().IsGenericType) {
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list) copy.Add(MapValue(item, map));
			return copy;
		}
		return value;
	}
}

}
