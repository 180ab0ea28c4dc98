// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform and the serialization attributes).
// Only the members the game's scripts call, plus the few host-side members named in STANDINS.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0); }

		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, null);
		}

		/// <summary>
		/// The rotation argument is ignored in this stub; Unity applies it to the clone.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Instantiate(original, position);
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform transformField;
		[NonSerialized] internal bool selfActive = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keepOnLoad;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transformField = new Transform();
			transformField.gameObject = this;
			if (inScene) Engine.Register(this);
		}

		public Transform transform { get { return transformField; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!selfActive || isAsset || destroyed) return false;
				Transform parent = transformField.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// This stub only wakes the components that become active in the hierarchy; Unity would
		/// also send OnEnable and OnDisable, which this stub never sends.
		/// </summary>
		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			if (activeInHierarchy) Engine.WakeTree(this);
		}

		public bool CompareTag(string other) { return tag == other; }

		public T AddComponent<T>() where T : Component
		{
			if (typeof(UI.Graphic).IsAssignableFrom(typeof(T)) || typeof(UI.Button).IsAssignableFrom(typeof(T)) || typeof(UI.ScrollRect).IsAssignableFrom(typeof(T)))
				MakeRectTransform();
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			Engine.FillSerializedDefaults(component);
			components.Add(component);
			if (activeInHierarchy) Engine.Wake(component);
			return component;
		}

		internal void MakeRectTransform()
		{
			if (transformField is RectTransform) return;
			RectTransform rect = new RectTransform();
			rect.gameObject = this;
			rect.CopyFrom(transformField);
			rect.TakePlaceOf(transformField);
			transformField = rect;
		}

		public T GetComponent<T>()
		{
			if (transformField is T t) return t;
			foreach (Component c in components)
			{
				if (c is T found) return found;
			}
			return default(T);
		}

		/// <summary>
		/// A method that no component has is silently skipped here, while Unity's default
		/// RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				var method = Engine.FindMethod(c.GetType(), methodName, 1);
				if (method != null) method.Invoke(c, new object[] { value });
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }

		public Transform transform { get { return owner.transform; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public bool CompareTag(string other) { return owner.tag == other; }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public void CancelInvoke() { Engine.CancelInvokes(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal long readyFrame;
		internal double readyRealTime;
		internal WWW waitFor;
	}

	public class Transform : Component
	{
		[NonSerialized] Transform parentField;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Unlike Unity, world position here is only the sum of the ancestors' local positions,
		/// with no parent rotation or scale, so SetParent with worldPositionStays keeps the
		/// position alone.
		/// </summary>
		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.position + localPosition; }
			set { localPosition = parentField == null ? value : value - parentField.position; }
		}

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }

		public Transform root { get { return parentField == null ? this : parentField.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentField != null) parentField.children.Remove(this);
			parentField = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
			if (gameObject.activeInHierarchy) Engine.WakeTree(gameObject);
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.gameObject.name == part) { next = child; break; }
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		internal virtual void CopyFrom(Transform other)
		{
			localPosition = other.localPosition;
			localScale = other.localScale;
		}

		internal void TakePlaceOf(Transform other)
		{
			parentField = other.parentField;
			children = other.children;
			foreach (Transform child in children) child.parentField = this;
			if (parentField != null) parentField.children[parentField.children.IndexOf(other)] = this;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		internal override void CopyFrom(Transform other)
		{
			base.CopyFrom(other);
			RectTransform rect = other as RectTransform;
			if (rect != null)
			{
				sizeDelta = rect.sizeDelta;
				offsetMin = rect.offsetMin;
				offsetMax = rect.offsetMax;
			}
		}
	}
}
