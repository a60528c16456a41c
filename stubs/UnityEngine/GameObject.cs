// Stand-in for the engine's GameObject: components, activation, tags, layers, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NotCloned] internal readonly List<Component> components = new List<Component>();
		[NotCloned] internal bool selfActive = true;
		[NotCloned] internal bool keepOnLoad;
		[NotCloned] internal bool isPrefab;
		[NotCloned] Transform trans;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool forClone)
		{
			this.name = name;
			trans = new Transform();
			AttachComponent(trans, false);
			Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return trans; } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && selfActive && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool before = activeInHierarchy;
			selfActive = value;
			Engine.ActiveChanged(this, before);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform c in trans.children.ToList())
				c.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		/// <summary>
		/// Compares the field as a plain string, so a tag that is not defined just gives false in
		/// this stub, unlike Unity, which raises an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		// ---- components ----

		internal void AttachComponent(Component c, bool awake)
		{
			c.owner = this;
			components.Add(c);
			if (awake) Engine.ComponentAdded(c);
		}

		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			AttachComponent(c, true);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components)
				if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public Component[] GetComponents(Type t)
		{
			return components.Where(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>() where T : Component { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component GetComponentInChildren(Type t)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(t);
			if (c != null) return c;
			foreach (Transform ch in trans.children)
			{
				c = ch.gameObject.GetComponentInChildren(t);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			var r = new List<Component>();
			Collect(t, includeInactive, r);
			return r.ToArray();
		}

		public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		void Collect(Type t, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !activeInHierarchy) return;
			r.AddRange(GetComponents(t));
			foreach (Transform ch in trans.children)
				ch.gameObject.Collect(t, includeInactive, r);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Transform c in trans.children.ToList())
				c.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// This overload defaults to DontRequireReceiver in this stub, while Unity's
		/// BroadcastMessage defaults to RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.DontRequireReceiver); }

		// ---- finding ----

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Engine.Live().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
