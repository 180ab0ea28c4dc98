// Stand-in for the game engine's player loop: frames, the message order (Awake, Start,
// FixedUpdate, Update, OnDestroy), Invoke, coroutines, Destroy, Instantiate with its reference
// remapping, and scene loading. Engine.Run and Engine.Reset are host-side members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		const double Step = 0.02;
		const double Epsilon = 1e-7;
		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		class PendingDestroy
		{
			public Object target;
			public double due;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		static double gameTime;
		static double realTime;
		static double fixedTime;
		static long frame;
		static string pendingScene;
		internal static string activeScene = string.Empty;

		internal static void RequestLoad(string name) { pendingScene = name; }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static List<GameObject> Objects() { return objects.Where(o => !o.destroyed).ToList(); }

		/// <summary>Host: runs frames of 0.02 s of real time until that many seconds have passed, at least one.</summary>
		public static void Run(float seconds)
		{
			int count = Math.Max(1, (int)Math.Round(seconds / Step));
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>Host: an empty scene, no pending invokes, coroutines, loads or destroys, the time scale at 1.</summary>
		public static void Reset()
		{
			pendingScene = null;
			destroys.Clear();
			WWW.Settle();
			UnloadScene();
			invocations.Clear();
			coroutines.Clear();
			activeScene = string.Empty;
			Time.timeScale = 1;
		}

		static void UnloadScene()
		{
			foreach (GameObject go in Objects())
			{
				if (!go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
			}
		}

		static void Frame()
		{
			frame++;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.awoken && !mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			}

			fixedTime += Step * Time.timeScale;
			while (fixedTime >= Step - Epsilon)
			{
				fixedTime -= Step;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "FixedUpdate");
				}
				foreach (GameObject go in Objects())
				{
					Rigidbody2D body = go.GetComponent<Rigidbody2D>();
					// Bodies here only move by velocity times the fixed step; unlike Unity's
					// Rigidbody2D there is no gravity, drag or collision.
					if (body != null) go.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
				}
			}

			// No LateUpdate pass follows Update, unlike Unity's player loop.
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
			}

			gameTime += Step * Time.timeScale;
			realTime += Step;

			List<Invocation> due = invocations.Where(i => i.due <= gameTime + Epsilon).OrderBy(i => i.due).ToList();
			foreach (Invocation invocation in due)
			{
				if (!invocations.Remove(invocation) || invocation.owner.destroyed) continue;
				Send(invocation.owner, invocation.method);
			}

			foreach (Coroutine c in coroutines.ToList())
			{
				if (!coroutines.Contains(c)) continue;
				if (c.owner.destroyed) { coroutines.Remove(c); continue; }
				if (c.waitFor != null) c.waitFor.Wait();
				if (frame < c.readyFrame || realTime + Epsilon < c.readyRealTime) continue;
				Advance(c);
			}

			foreach (PendingDestroy d in destroys.Where(d => d.due <= gameTime + Epsilon).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}

			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				UnloadScene();
				activeScene = name;
				SceneManager.RaiseLoaded(name);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Objects())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb) list.Add(mb);
				}
			}
			return list;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(AllInstance).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		static void Send(Component c, string message)
		{
			MethodInfo method = FindMethod(c.GetType(), message, 0);
			if (method == null) return;
			try
			{
				method.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			Send(mb, "Awake");
		}

		static bool cloning;

		internal static void WakeTree(GameObject go)
		{
			if (cloning || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invocations.Add(new Invocation { owner = owner, method = method, due = gameTime + time });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Exists(i => i.owner == owner && i.method == method);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.waitFor = null;
			if (!c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return;
			}
			object current = c.routine.Current;
			c.readyFrame = frame + 1;
			c.readyRealTime = 0;
			// Only WaitForSecondsRealtime and WWW are honoured here. Any other yielded value,
			// WaitForSeconds included, resumes on the next frame, whereas Unity waits out
			// WaitForSeconds in scaled time.
			if (current is WaitForSecondsRealtime wait) c.readyRealTime = realTime + wait.seconds;
			else if (current is WWW www) c.waitFor = www;
		}

		internal static void ScheduleDestroy(Object target, float delay)
		{
			if (ReferenceEquals(target, null)) return;
			destroys.Add(new PendingDestroy { target = target, due = gameTime + delay });
		}

		static void DestroyNow(Object target)
		{
			if (target.destroyed) return;
			if (target is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (target is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				// A Transform that reaches this branch is only flagged destroyed and its
				// GameObject stays; Unity refuses to destroy a Transform and logs an error.
				target.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.awoken) Send(mb, "OnDestroy");
				invocations.RemoveAll(i => i.owner == mb);
				coroutines.RemoveAll(co => co.owner == mb);
			}
			c.destroyed = true;
		}

		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		// Serialized fields: public or [SerializeField], not [NonSerialized], on the game's own types.
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(AllInstance))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
				}
			}
		}

		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && type != typeof(string);
		}

		static bool IsGameType(Type type) { return type.Namespace == null || !type.Namespace.StartsWith("UnityEngine"); }

		internal static void FillSerializedDefaults(object target)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (!IsGameType(f.DeclaringType) || f.GetValue(target) != null) continue;
				Type type = f.FieldType;
				if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
				else if (IsSerializableClass(type)) f.SetValue(target, NewInstance(type));
			}
		}

		static object NewInstance(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
		}

		internal static Object Instantiate(Object original, Vector3? position)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component comes back as the original
			// itself here, while Unity returns a copy.
			if (source == null) return original;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			cloning = true;
			GameObject clone;
			try { clone = CloneObject(source, map, pairs); } finally { cloning = false; }
			clone.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			if (position.HasValue) clone.transform.position = position.Value;
			WakeTree(clone);
			if (original is Component component) return (Object)map[component];
			return clone;
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject clone = new GameObject(source.name);
			clone.selfActive = source.selfActive;
			clone.tag = source.tag;
			if (source.transform is RectTransform) clone.MakeRectTransform();
			clone.transform.CopyFrom(source.transform);
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.components)
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CloneObject(child.gameObject, map, pairs);
				childClone.transform.SetParent(clone.transform, false);
			}
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				if (!IsGameType(f.DeclaringType) || IsCopyable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static bool IsCopyable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(type) || type.IsArray) return true;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return true;
			return IsSerializableClass(type);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			// Events are replaced by a new empty instance, so persistent listeners are not carried
			// over, whereas Unity clones them with the object.
			if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (IsSerializableClass(value.GetType()))
			{
				object copy = NewInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
