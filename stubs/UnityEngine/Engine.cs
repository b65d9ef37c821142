// Stand-in for the Unity engine's player loop: the host's part that Unity itself does. It keeps the
// objects of the running scene, calls the scripts' life-cycle messages, steps coroutines, runs one
// frame at a time (Step), destroys at the end of the frame and loads scenes by name from a registry
// that the host fills (RegisterScene). Scene and prefab files are not written: in their place the
// null serialized component and GameObject fields of a scene root or prefab get new children (Wire);
// a scene that needs more has its scene file as a prefab of its root (Prefabs/<scene>/<scene>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<string, Type> s_Scenes = new Dictionary<string, Type>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static string s_PendingScene;
		internal static string s_LoadedScene;
		internal static bool s_Quit;

		/// The host's input handling, run at the start of each frame before the scripts' Update (the
		/// player sets the toolkit's touch handling here).
		public static Action InputHandler;

		public static bool IsQuit
		{
			get { return s_Quit; }
		}

		public static void RegisterScene(string name, Type sceneClass)
		{
			s_Scenes[name] = sceneClass;
		}

		/// Loads the scene at once: destroys what is not kept and creates the scene's root.
		public static void LoadScene(string name)
		{
			s_PendingScene = null;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null && !go.m_KeepOnLoad)
				{
					DestroyNow(go);
				}
			}
			s_LoadedScene = name;
			Type type;
			if (!s_Scenes.TryGetValue(name, out type))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
				return;
			}
			// A scene that needs more than its wired fields has its scene file as a prefab of its
			// root (Prefabs/<scene>/<scene>).
			GameObject file = Resources.Load("Prefabs/" + name + "/" + name, typeof(GameObject)) as GameObject;
			if (file != null && file.GetComponent(type) != null)
			{
				Object.Instantiate(file).name = name;
				return;
			}
			CreateWired(type, name, false);
		}

		/// Runs one frame: Start, Update, coroutines, animations' events, LateUpdate, end of frame.
		public static void Step()
		{
			Time.s_Frames++;
			Time.s_Time += Time.Step * Time.timeScale;
			InputHandler?.Invoke();
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour b in scripts)
			{
				if (!b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
				{
					b.m_Started = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in scripts)
			{
				if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
				{
					Call(b, "Update", null);
				}
			}
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Done && co.m_WaitFor == null && !co.m_EndOfFrame && co.m_ResumeFrame <= Time.s_Frames && Time.time >= co.m_ResumeTime)
				{
					Advance(co);
				}
			}
			Animation.SendEvents();
			foreach (MonoBehaviour b in scripts)
			{
				if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
				{
					Call(b, "LateUpdate", null);
				}
			}
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Done && co.m_EndOfFrame)
				{
					Advance(co);
				}
			}
			foreach (Object obj in s_DestroyQueue.ToArray())
			{
				s_DestroyQueue.Remove(obj);
				DestroyNow(obj);
			}
			if (s_PendingScene != null)
			{
				LoadScene(s_PendingScene);
			}
		}

		/// Destroys every object and coroutine: a fresh start for the next run in the same process.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_PendingScene = null;
			s_LoadedScene = null;
			s_Quit = false;
			Time.timeScale = 1f;
			Random.Reset();
		}

		/// A finger's tap at a screen point: it touches down in the next frame and lifts in the one after.
		public static void Tap(Vector2 position)
		{
			Input.s_TapPosition = position;
			Input.s_TapFrame = Time.s_Frames + 1;
		}

		/// The active objects of the running scene, roots first, in creation order.
		public static IEnumerable<GameObject> SceneObjects()
		{
			return s_Objects.ToArray();
		}

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
			{
				foreach (Component c in go.m_Components)
				{
					if (c is MonoBehaviour b)
					{
						scripts.Add(b);
					}
				}
			}
			return scripts;
		}

		// ---- life cycle ----

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_Destroyed || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake", null);
			}
			if (b.enabled && !b.m_EnabledCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
			{
				b.m_EnabledCalled = true;
				Call(b, "OnEnable", null);
				(b as Animation)?.PlayAutomatically();
			}
		}

		internal static void ActiveChanged(GameObject root, bool active)
		{
			foreach (GameObject go in root.transform.Subtree())
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (active)
					{
						Awaken(c);
					}
					else if (c is Behaviour b)
					{
						Disable(b);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.enabled)
			{
				Awaken(b);
			}
			else if (b.m_EnabledCalled)
			{
				b.m_EnabledCalled = false;
				Call(b, "OnDisable", null);
			}
		}

		static void Disable(Behaviour b)
		{
			if (b.m_EnabledCalled)
			{
				b.m_EnabledCalled = false;
				Call(b, "OnDisable", null);
			}
			if (b is MonoBehaviour m)
			{
				StopCoroutines(m);
			}
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
			{
				return;
			}
			if (immediate)
			{
				DestroyNow(obj);
			}
			else if (!s_DestroyQueue.Contains(obj))
			{
				s_DestroyQueue.Add(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			GameObject root = obj as GameObject;
			if (root == null)
			{
				Component c = obj as Component;
				if (c == null || c is Transform)
				{
					obj.m_Destroyed = true;
					return;
				}
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			root.transform.parent?.m_Children.Remove(root.transform);
			List<GameObject> tree = new List<GameObject>(root.transform.Subtree());
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					DestroyComponent(c);
				}
				go.m_Destroyed = true;
				s_Objects.Remove(go);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Disable(b);
				if (b.m_Awoken)
				{
					Call(b, "OnDestroy", null);
				}
			}
			c.m_Destroyed = true;
		}

		// ---- messages ----

		/// Calls a parameterless method by name as the engine does; a method that returns a coroutine is started.
		internal static object Call(Behaviour b, string name, object arg)
		{
			MethodInfo method = Find(b.GetType(), name, arg != null);
			if (method == null || !(b is MonoBehaviour))
			{
				return null;
			}
			object result = null;
			try
			{
				result = method.Invoke(b, method.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			if (result is IEnumerator routine)
			{
				return StartCoroutine((MonoBehaviour)b, routine);
			}
			return result;
		}

		internal static bool CallMessage(Behaviour b, string name, object arg)
		{
			if (Find(b.GetType(), name, arg != null) == null)
			{
				return false;
			}
			Call(b, name, arg);
			return true;
		}

		static MethodInfo Find(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Members | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethodDefinition && (count == 0 || (withArg && count == 1)))
					{
						if (found == null || count == 1)
						{
							found = m;
						}
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.m_WaitFor = null;
			co.m_EndOfFrame = false;
			co.m_ResumeTime = -1f;
			co.m_ResumeFrame = Time.s_Frames + 1;
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.m_Done)
			{
				return;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			object current = co.m_Routine.Current;
			if (current is WaitForSeconds wait)
			{
				co.m_ResumeTime = Time.time + wait.m_Seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				co.m_EndOfFrame = true;
			}
			else if (current is IEnumerator nested)
			{
				WaitFor(co, StartCoroutine(co.m_Owner, nested));
			}
			else if (current is Coroutine other)
			{
				WaitFor(co, other);
			}
		}

		static void WaitFor(Coroutine co, Coroutine other)
		{
			if (other != null && !other.m_Done)
			{
				co.m_WaitFor = other;
				other.m_Waiters.Add(co);
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
			foreach (Coroutine waiter in co.m_Waiters.ToArray())
			{
				if (!waiter.m_Done && waiter.m_WaitFor == co)
				{
					Advance(waiter);
				}
			}
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co != null)
			{
				co.m_Done = true;
				s_Coroutines.Remove(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner == owner)
				{
					StopCoroutine(co);
				}
			}
		}

		// ---- creation in place of scene and prefab files ----

		internal static GameObject CreateWired(Type type, string name, bool asset)
		{
			GameObject go = new GameObject(name, asset);
			go.m_ActiveSelf = false;
			Wire(go.AddComponent(type), new List<Type> { type });
			go.SetActive(true);
			return go;
		}

		/// Gives each null serialized component or GameObject field a new child holding it, as the
		/// scene or prefab file would have wired it. Serialized arrays and lists are never null (empty),
		/// and serializable class and struct fields are filled as the engine's serializer makes them,
		/// their fields wired in turn.
		internal static void Wire(Component c, List<Type> chain)
		{
			WireFields(c, c.transform, chain);
		}

		static void WireFields(object target, Transform owner, List<Type> chain)
		{
			foreach (FieldInfo field in SerializedFields(target.GetType()))
			{
				Type type = field.FieldType;
				object value = field.GetValue(target);
				if (chain.Contains(type))
				{
					continue;
				}
				if (value == null && type == typeof(GameObject))
				{
					field.SetValue(target, Child(owner, field.Name).gameObject);
				}
				else if (value == null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition
					&& type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component))
				{
					Transform child = Child(owner, field.Name);
					Component part = type == typeof(Transform) ? child : child.gameObject.GetComponent(type) ?? child.gameObject.AddComponent(type);
					field.SetValue(target, part);
					chain.Add(type);
					WireFields(part, part.transform, chain);
					chain.RemoveAt(chain.Count - 1);
				}
				else if (value == null && type.IsArray)
				{
					field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (value == null && typeof(IList).IsAssignableFrom(type) && type.IsGenericType && !type.ContainsGenericParameters)
				{
					field.SetValue(target, Activator.CreateInstance(type));
				}
				else if (type.IsSerializable && type != typeof(string) && !type.IsPrimitive && !type.IsEnum && !type.IsArray && !typeof(IList).IsAssignableFrom(type)
					&& !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
				{
					if (value == null)
					{
						value = type.GetConstructor(Members, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
					}
					// Its objects go under a child named after the field, kept only when it holds any.
					Transform group = Child(owner, field.Name);
					chain.Add(type);
					WireFields(value, group, chain);
					chain.RemoveAt(chain.Count - 1);
					if (group.m_Children.Count == 0 && group.gameObject.m_Components.Count == 1)
					{
						DestroyNow(group.gameObject);
					}
					// A struct is wired in its boxed copy, then set back.
					field.SetValue(target, value);
				}
			}
		}

		/// The owner's child of that name: the one a prefab file made, else a new one.
		static Transform Child(Transform owner, string name)
		{
			Transform found = owner.Find(name);
			if (found != null)
			{
				return found;
			}
			GameObject go = new GameObject(name, owner.gameObject.m_IsAsset);
			go.transform.SetParent(owner, false);
			return go.transform;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			bool engine = type.Assembly == typeof(Engine).Assembly;
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
					{
						yield return f;
					}
				}
			}
		}

		// ---- Instantiate ----

		internal static GameObject CopyTree(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject copy = CopyObject(original, null, map, pairs);
			copy.name = original.name + "(Clone)";
			foreach (Component[] pair in pairs)
			{
				foreach (FieldInfo f in SerializedFields(pair[0].GetType()))
				{
					f.SetValue(pair[1], CopyValue(f.GetValue(pair[0]), map));
				}
			}
			copy.m_ActiveSelf = false;
			copy.SetActive(original.m_ActiveSelf);
			return copy;
		}

		static GameObject CopyObject(GameObject original, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
		{
			GameObject copy = new GameObject(original.name, false);
			copy.m_ActiveSelf = parent == null ? false : original.m_ActiveSelf;
			copy.layer = original.layer;
			copy.tag = original.tag;
			Transform t = copy.transform;
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			t.SetParent(parent, false);
			map[original] = copy;
			map[original.transform] = t;
			foreach (Component c in original.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_GameObject = copy;
				if (c is Behaviour b)
				{
					((Behaviour)d).enabled = b.enabled;
				}
				copy.m_Components.Add(d);
				map[c] = d;
				pairs.Add(new Component[] { c, d });
			}
			foreach (Transform child in original.transform.m_Children)
			{
				CopyObject(child.gameObject, t, map, pairs);
			}
			return copy;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			// A [Serializable] struct is copied as a class is below, its references pointed at the copies.
			if (value == null || value is string || value.GetType().IsValueType && (value.GetType().IsPrimitive || value.GetType().IsEnum || !value.GetType().IsSerializable))
			{
				return value;
			}
			object done;
			if (map.TryGetValue(value, out done))
			{
				return done;
			}
			if (value is Object)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				map[value] = copy;
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (value.GetType().IsSerializable)
			{
				// As the serializer makes it: by its constructor, then the fields it keeps; a field of
				// a type it does not keep holds what the constructor gave it, not the original's.
				Type type = value.GetType();
				object copy = type.GetConstructor(Members, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				foreach (FieldInfo f in type.GetFields(Members))
				{
					if (!f.IsNotSerialized && Kept(f.FieldType))
					{
						f.SetValue(copy, CopyValue(f.GetValue(value), map));
					}
				}
				return copy;
			}
			return value;
		}

		/// A field type that the serializer keeps in a [Serializable] class.
		static bool Kept(Type type)
		{
			return !typeof(Delegate).IsAssignableFrom(type) && (type.IsValueType || type.IsArray || type.IsSerializable || type.IsInterface
				|| typeof(Object).IsAssignableFrom(type) || typeof(IList).IsAssignableFrom(type));
		}

		internal static Object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			foreach (FieldInfo f in original.GetType().GetFields(Members))
			{
				f.SetValue(copy, f.GetValue(original));
			}
			copy.name = original.name;
			return copy;
		}
	}
}
