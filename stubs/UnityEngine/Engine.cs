// Stand-in for the Unity engine's runtime (the host's part): the scene's object lists, the
// lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...) found
// by reflection, coroutines, end-of-frame Destroy, Instantiate as a deep copy, and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<GameObject> created = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static long counter;
		// While templates are built (prefabs), new objects stay out of the scene.
		internal static int buildingTemplates;
		// While a scene is built, objects join the scene with their lifecycle held back.
		internal static bool holdLifecycle;
		internal static int frameCount;
		internal static readonly List<string> errors = new List<string>();
		internal static readonly List<string> exceptions = new List<string>();

		internal static void Reset()
		{
			roots.Clear(); created.Clear(); components.Clear(); routines.Clear();
			destroyQueue.Clear(); frameCount = 0; errors.Clear(); exceptions.Clear();
		}

		internal static void Register(GameObject go)
		{
			go.order = ++counter;
			if (buildingTemplates > 0) { go.isTemplate = true; return; }
			go.inScene = true;
			roots.Add(go);
			created.Add(go);
		}
		internal static void AddRoot(GameObject go) { if (go.inScene && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = go;
			c.order = ++counter;
			go.components.Add(c);
			if (go.inScene)
			{
				components.Add(c);
				if (runLifecycle && !holdLifecycle) RefreshComponent(c);
			}
			return c;
		}

		// Delivers Awake, OnEnable and OnDisable to every component under go, as its state asks.
		internal static void RefreshActive(GameObject go)
		{
			if (!go.inScene || holdLifecycle || go.destroyed) return;
			bool active = go.activeInHierarchy;
			if (!active) StopRoutinesOf(go);
			foreach (Component c in go.components.ToArray()) RefreshComponent(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) RefreshActive(child.gameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			GameObject go = c.gameObjectValue;
			if (!go.inScene || holdLifecycle || c.destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !c.awakeCalled)
			{
				c.awakeCalled = true;
				Send(c, "Awake");
				active = go.activeInHierarchy;
			}
			bool shouldEnable = active && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled);
			if (shouldEnable && !c.enableDelivered)
			{
				c.enableDelivered = true;
				Send(c, "OnEnable");
			}
			else if (!shouldEnable && c.enableDelivered)
			{
				c.enableDelivered = false;
				Send(c, "OnDisable");
			}
		}

		// Wakes the objects a scene build created, in creation order.
		internal static void WakeCreated()
		{
			holdLifecycle = false;
			foreach (GameObject go in created.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) RefreshComponent(c);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name);
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), message);
			if (m == null) return;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		internal static void LogException(Exception e)
		{
			exceptions.Add(e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.gameObjectValue.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		// One frame of the scripts: Start, Update, coroutines, LateUpdate, then Destroy.
		internal static void Frame()
		{
			// Frame sends no FixedUpdate; Unity calls FixedUpdate on its fixed steps before
			// Update.
			frameCount++;
			Component[] list = components.Where(c => c is MonoBehaviour).ToArray();
			foreach (Component c in list)
				if (!c.startCalled && Live(c)) { c.startCalled = true; Send(c, "Start"); }
			foreach (Component c in list)
				if (c.startCalled && Live(c)) Send(c, "Update");
			RunRoutines();
			foreach (Component c in list)
				if (c.startCalled && Live(c)) Send(c, "LateUpdate");
			ProcessDestroys();
		}

		internal static void SendToAll(string message, params object[] args)
		{
			foreach (Component c in components.ToArray()) if (!c.destroyed) Send(c, message, args);
		}

		// Coroutines.
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public Coroutine handle;
			public object waitFor;
			public float resumeAt;
			public int yieldFrame;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				r.handle.done = true;
				return r.handle;
			}
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { r.handle.done = true; routines.Remove(r); return; }
			r.waitFor = r.body.Current;
			r.yieldFrame = frameCount;
			if (r.waitFor is WaitForSeconds) r.resumeAt = Time.time + ((WaitForSeconds)r.waitFor).seconds;
			if (r.waitFor is IEnumerator) r.waitFor = StartCoroutine(r.owner, (IEnumerator)r.waitFor);
		}

		static bool Ready(Routine r)
		{
			if (frameCount <= r.yieldFrame) return false;
			object w = r.waitFor;
			if (w is WaitForSeconds) return Time.time >= r.resumeAt - 1e-4f;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			// Any other yield, WaitForEndOfFrame included, resumes in the next frame's coroutine
			// pass, between Update and LateUpdate; Unity resumes WaitForEndOfFrame at the end of
			// the same frame.
			return true;
		}

		static void RunRoutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r)) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.handle.done = true; routines.Remove(r); continue; }
				if (Ready(r)) Step(r);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, object which)
		{
			foreach (Routine r in routines.ToArray())
				if (r.owner == owner && (r.handle == which || r.body == which)) { r.handle.done = true; routines.Remove(r); }
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in routines.ToArray()) if (r.owner == owner) { r.handle.done = true; routines.Remove(r); }
		}
		static void StopRoutinesOf(GameObject go)
		{
			foreach (Routine r in routines.ToArray())
				if (r.owner.transform.IsChildOf(go.transform)) { r.handle.done = true; routines.Remove(r); }
		}

		// Destroy takes effect at the end of the frame (or after a delay).
		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void ProcessDestroys()
		{
			foreach (var pair in destroyQueue.ToArray())
			{
				if (pair.Value > Time.time + 1e-4f) continue;
				destroyQueue.Remove(pair);
				DestroyNow(pair.Key);
			}
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				roots.Remove(go);
				created.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component)
			{
				if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); return; }
				DestroyComponent((Component)obj);
				((Component)obj).gameObjectValue.components.Remove((Component)obj);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.gameObjectValue.inScene)
			{
				if (c.enableDelivered) { c.enableDelivered = false; Send(c, "OnDisable"); }
				if (c.awakeCalled) Send(c, "OnDestroy");
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		// Lookups.
		internal static IEnumerable<GameObject> ActiveObjects()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root, false)) yield return go;
		}
		internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.activeSelf)) yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Walk(child.gameObject, includeInactive)) yield return g;
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = path.Substring(0, slash);
				foreach (GameObject root in roots.ToArray())
				{
					if (root.name != first || !root.activeSelf) continue;
					Transform t = root.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				if (name.StartsWith("/")) return null;
				foreach (GameObject go in ActiveObjects())
				{
					if (go.name != first) continue;
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return ActiveObjects().FirstOrDefault(g => g.name == name);
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return ActiveObjects().ToArray();
			Component[] found = ActiveObjects().SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
			// An array of the type asked for, as Unity's, so the game may cast it to that type.
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}

		// Instantiate: a deep copy of the hierarchy and its components; fields that point inside
		// the copied hierarchy point at the copies.
		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool held = holdLifecycle;
			holdLifecycle = true;
			GameObject copy = CopyObject(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			holdLifecycle = held;
			// The copy starts at the source's world position, and SetParent keeps that world
			// position, so a parent given here does not move it; Unity's Instantiate with a parent
			// keeps the original's local position relative to the new parent.
			if (parent != null) copy.transform.SetParent(parent, true);
			RefreshActive(copy);
			return map[original];
		}

		static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = AddComponent(copy, c.GetType(), false);
			foreach (Transform child in source.transform.children)
			{
				if (child.destroyed) continue;
				GameObject childCopy = CopyObject(child.gameObject, map);
				RemoveRoot(childCopy);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		// The fields Unity serializes: public or [SerializeField], not static, const or
		// [NonSerialized]; stand-in components keep all their state.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] found;
			if (fieldCache.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			found = list.ToArray();
			fieldCache[type] = found;
			return found;
		}

		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CloneValue(f.GetValue(source), map));
		}

		static object CloneValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			// Structs are returned as they are, so a Unity object referenced inside a struct field
			// still points at the original, not the copy; Unity remaps references inside
			// serialized structs as well.
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
			if (type.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CloneValue(src.GetValue(i), map), i);
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object o in src) dst.Add(CloneValue(o, map));
				return dst;
			}
			if (type.IsSerializable || type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(type, true);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized) f.SetValue(copy, CloneValue(f.GetValue(value), map));
				return copy;
			}
			// Any other value, such as a Dictionary, is shared by reference between original and
			// copy; Unity does not serialize such fields, so its copy keeps the value the field
			// starts with.
			return value;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
