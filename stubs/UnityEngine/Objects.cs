// Stand-in for the Unity engine: objects, game objects, components, behaviours and transforms.
// Only the members that the game's scripts and the host call; the frame loop lives in Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object equals null and is false, as in Unity.
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeField = true;
		internal bool isPrefab;
		internal bool keepOnLoad;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			isPrefab = Engine.makingPrefab > 0;
			Transform t = new Transform();
			t.owner = this;
			components.Add(t);
			if (!isPrefab) Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeField; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isPrefab || destroyed) return false;
				for (Transform t = transform; t != null; t = t.parentField)
					if (!t.owner.activeField) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeField == value) return;
			bool wasActive = activeInHierarchy;
			activeField = value;
			if (isPrefab) return;
			if (!wasActive && activeInHierarchy) Engine.Activate(this);
			else if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !t.owner.activeField) return;
			found.AddRange(t.owner.GetComponents<T>());
			foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName); }

		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public static GameObject Find(string name)
		{
			// Matches the whole name exactly, with none of the '/' path lookup that Unity's
			// GameObject.Find does.
			return Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that no object has gives an empty array here, while Unity throws when the tag
			// is not defined.
			return Engine.ActiveObjects().Where(g => g.tag == tag).ToArray();
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.ActiveObjects().FirstOrDefault(g => g.tag == tag);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }

		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public AudioSource audio { get { return owner.audio; } }
		public Light light { get { return owner.light; } }

		internal Component CloneFor(GameObject newOwner)
		{
			// MemberwiseClone copies every field, unserialized ones too, and leaves reference
			// values such as lists shared with the original, while Unity's Instantiate copies
			// serialized fields by value and leaves the rest at their initial values.
			Component c = (Component)MemberwiseClone();
			c.owner = newOwner;
			c.destroyed = false;
			c.ResetClone();
			return c;
		}
		internal virtual void ResetClone() { }
	}

	public class Behaviour : Component
	{
		bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				// Disabling sends no OnDisable, which Unity sends to a behaviour that was active
				// and enabled.
				if (enabledField == value) return;
				enabledField = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (value && mb != null && mb.awakeCalled && owner.activeInHierarchy) Engine.Enable(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakeCalled, startCalled, startPending;

		internal override void ResetClone() { awakeCalled = startCalled = startPending = false; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, Engine.Call(this, methodName) as IEnumerator); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal List<Transform> children = new List<Transform>();
		Vector3 local;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// A plain field, so a child's rotation does not follow its parent's as Unity's world
		/// rotation does.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		internal override void ResetClone() { children = new List<Transform>(); parentField = null; }

		// World position; a child moves with its parent (parent rotation and scale are not applied).
		public Vector3 position
		{
			get { return parentField != null ? parentField.position + local : local; }
			set { local = parentField != null ? value - parentField.position : value; }
		}
		public Vector3 localPosition { get { return local; } set { local = value; } }

		public Transform parent { get { return parentField; } set { SetParent(value); } }
		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			bool wasActive = owner.activeInHierarchy;
			if (parentField != null) parentField.children.Remove(this);
			parentField = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
			if (!owner.isPrefab)
			{
				if (!wasActive && owner.activeInHierarchy) Engine.Activate(owner);
				else if (wasActive && !owner.activeInHierarchy) Engine.Deactivate(owner);
			}
		}
		public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.owner.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
