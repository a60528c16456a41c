// Stand-in for the engine's runtime: the object registry, the reflection lifecycle (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines,
// Invoke, end-of-frame destroy, trigger enter in the fixed step and scene loading. The console
// player drives it: Engine.Frame() runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> triggerPairs = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int loading;
		static float fixedAccumulator;
		static string pendingLevel;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		/// <summary>Seconds one frame lasts (unscaled).</summary>
		public static float FrameTime = 0.02f;

		/// <summary>Builds the scene of that name; set by the player. Returns false for a scene it does not know.</summary>
		public static Func<string, bool> SceneBuilder;

		/// <summary>The scenes in build order, for LoadLevel by index.</summary>
		public static List<string> SceneNames = new List<string>();

		/// <summary>The label of the OnGUI button to press in the next OnGUI pass.</summary>
		public static string GuiPress;

		internal static List<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.isPrefab).ToList(); }

		/// <summary>Every live scene object (for the player's dump).</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return Live(); } }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		// ---- scene building ----

		/// <summary>While a scene is built, Awake and OnEnable wait until EndLoad, as the engine sets fields before them.</summary>
		public static void BeginLoad() { loading++; }

		public static void EndLoad()
		{
			if (--loading > 0) return;
			foreach (GameObject go in Live())
				if (go.activeInHierarchy) Activate(go);
		}

		/// <summary>Takes a GameObject (and its children) out of the scene: a template that Instantiate copies.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the named scene.</summary>
		public static bool LoadScene(string name)
		{
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
				DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneNames.IndexOf(name);
			BeginLoad();
			bool ok;
			try
			{
				ok = SceneBuilder != null && SceneBuilder(name);
			}
			finally
			{
				EndLoad();
			}
			if (!ok) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return ok;
		}

		internal static void RequestLoad(string name) { pendingLevel = name; }

		/// <summary>Clears every object, coroutine and the clock: a fresh start (tests use it).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			triggerPairs.Clear();
			pendingLevel = null;
			fixedAccumulator = 0f;
			Time.Reset();
			Input.Reset();
		}

		// ---- lifecycle ----

		internal static void Activate(GameObject go)
		{
			if (loading > 0 || go.isPrefab || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList())
				if (c is Behaviour && !c.destroyed) AwakeAndEnable((Behaviour)c);
			foreach (Transform t in go.transform.children.ToList())
				Activate(t.gameObject);
		}

		static void AwakeAndEnable(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				Call(b, "OnEnable", null, false);
			}
		}

		static void Disable(Behaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable", null, false);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is Behaviour && loading == 0 && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy)
				AwakeAndEnable((Behaviour)c);
		}

		internal static void ActiveChanged(GameObject go, bool before)
		{
			bool now = go.activeInHierarchy;
			if (before == now || go.isPrefab) return;
			if (now) Activate(go);
			else Deactivate(go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToList())
				if (c is Behaviour) Disable((Behaviour)c);
			StopCoroutines(co => co.owner != null && co.owner.gameObject == go);
			foreach (Transform t in go.transform.children.ToList())
				Deactivate(t.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (loading > 0 || b.gameObject == null || b.gameObject.isPrefab || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) AwakeAndEnable(b);
			else Disable(b);
		}

		static IEnumerable<Behaviour> ActiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Behaviour && ((Behaviour)c).enabled && ((Behaviour)c).awoken) list.Add((Behaviour)c);
			return list;
		}

		static void Each(string method)
		{
			foreach (Behaviour b in ActiveBehaviours())
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Call(b, method, null, false);
		}

		// ---- reflection ----

		static MethodInfo Find(Type type, string name, object arg, bool anyParams)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType || anyParams : ps[0].ParameterType.IsInstanceOfType(arg))))
					{
						if (found == null || (ps.Length == 1 && found.GetParameters().Length == 0)) found = m;
					}
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name on one component, as the engine's messages do; exceptions are logged, not thrown.</summary>
		public static object Call(Component target, string name, object arg, bool logMissing)
		{
			MethodInfo m = Find(target.GetType(), name, arg, false);
			if (m == null)
			{
				if (logMissing) Debug.LogError("Method '" + name + "' not found on " + target.GetType().Name);
				return null;
			}
			return Invoke(target, m, arg);
		}

		static object Invoke(object target, MethodInfo m, object arg)
		{
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToList())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = Find(c.GetType(), name, arg, false);
				if (m == null) continue;
				received = true;
				Invoke(c, m, arg);
			}
			return received;
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = name };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			if (Step(co)) coroutines.Add(co);
			return co;
		}

		/// <summary>Runs a coroutine to its next yield; false when it ended.</summary>
		static bool Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				return false;
			}
			co.waitFor = co.routine.Current;
			co.waitFrame = Time.frameCount;
			WaitForSeconds w = co.waitFor as WaitForSeconds;
			if (w != null) w.until = Time.time + w.seconds;
			return true;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitFor;
			if (w is WaitForSeconds) return Time.time >= ((WaitForSeconds)w).until;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return Time.frameCount > co.waitFrame;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
				{
					StopCoroutines(c => c == co);
					continue;
				}
				if (!Ready(co)) continue;
				if (!Step(co)) coroutines.Remove(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			StopCoroutines(c => c.owner == owner && (name == null || c.methodName == name));
		}

		/// <summary>Ends the matching coroutines: a coroutine that waits on one of them goes on.</summary>
		static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.Where(c => match(c)).ToList())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == owner && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(x => Time.time >= x.at).ToList())
			{
				if (i.repeat > 0f) i.at += i.repeat;
				else invokes.Remove(i);
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method, null, true);
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) DestroyGameObject(((Transform)obj).gameObject);
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.destroyed = true;
		}

		/// <summary>OnDisable and OnDestroy of a behaviour that goes.</summary>
		static void TearDown(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			Disable(b);
			if (b.awoken) Call(b, "OnDestroy", null, false);
		}

		static void DestroyComponent(Component c)
		{
			TearDown(c);
			StopCoroutines(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
			c.destroyed = true;
			if (c.gameObject != null) c.gameObject.components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform t in go.transform.children.ToList())
				DestroyGameObject(t.gameObject);
			foreach (Component c in go.components.ToList())
				TearDown(c);
			StopCoroutines(co => co.owner != null && co.owner.gameObject == go);
			invokes.RemoveAll(i => i.owner != null && i.owner.gameObject == go);
			go.transform.SetParentRaw(null);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void RunDestroys()
		{
			foreach (var p in destroyQueue.Where(d => Time.time >= d.Value).ToList())
			{
				destroyQueue.Remove(p);
				DestroyNow(p.Key);
			}
		}

		// ---- physics step ----

		static void CheckTriggers()
		{
			// Overlap is tested on the colliders' axis-aligned bounds only, and OnTriggerStay is
			// never sent, whereas Unity tests the actual collider shapes and sends OnTriggerStay
			// while a pair keeps overlapping.
			List<Collider> colliders = Physics.Colliders(-1).ToList();
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in colliders.Where(c => c.isTrigger))
			{
				Bounds tb = t.bounds;
				foreach (Collider o in colliders)
				{
					if (o == t || o.gameObject == t.gameObject) continue;
					if (t.attachedRigidbody == null && o.attachedRigidbody == null) continue;
					if (o.isTrigger && o.GetInstanceID() < t.GetInstanceID()) continue;
					if (!tb.Intersects(o.bounds)) continue;
					var pair = new KeyValuePair<Collider, Collider>(t, o);
					now.Add(pair);
					if (triggerPairs.Contains(pair)) continue;
					triggerPairs.Add(pair);
					Send(t.gameObject, "OnTriggerEnter", o);
					if (!o.destroyed) Send(o.gameObject, "OnTriggerEnter", t);
				}
			}
			foreach (var pair in triggerPairs.ToList())
			{
				if (now.Contains(pair)) continue;
				triggerPairs.Remove(pair);
				if (!pair.Key.destroyed && !pair.Value.destroyed)
				{
					Send(pair.Key.gameObject, "OnTriggerExit", pair.Value);
					Send(pair.Value.gameObject, "OnTriggerExit", pair.Key);
				}
			}
		}

		/// <summary>Sends OnCollisionEnter to both objects, as a collision between them would; a joint
		/// of either whose breakForce the hit exceeds breaks (OnJointBreak, then the joint goes).</summary>
		public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
		{
			Vector3 point = (a.transform.position + b.transform.position) * 0.5f;
			Send(a, "OnCollisionEnter", new Collision(b, relativeVelocity, point));
			if (!b.destroyed) Send(b, "OnCollisionEnter", new Collision(a, relativeVelocity, point));
			// A joint breaks when the relative speed exceeds its breakForce, and OnJointBreak
			// receives that breakForce, whereas Unity compares the force the joint carries and
			// passes the force that broke it.
			foreach (GameObject g in new[] { a, b })
				foreach (Joint j in g.destroyed ? new Joint[0] : g.GetComponents<Joint>())
					if (!j.destroyed && relativeVelocity.magnitude > j.breakForce) { Send(g, "OnJointBreak", j.breakForce); Object.Destroy(j); }
		}

		// ---- the frame ----

		/// <summary>Runs what other threads post to the main thread (web replies), once a frame.</summary>
		class MainThreadContext : System.Threading.SynchronizationContext
		{
			public readonly System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<System.Threading.SendOrPostCallback, object>> posted = new System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<System.Threading.SendOrPostCallback, object>>();

			public override void Post(System.Threading.SendOrPostCallback d, object state) { posted.Enqueue(new KeyValuePair<System.Threading.SendOrPostCallback, object>(d, state)); }
		}

		static readonly MainThreadContext mainThread = new MainThreadContext();

		static void RunPosted()
		{
			if (System.Threading.SynchronizationContext.Current != mainThread) System.Threading.SynchronizationContext.SetSynchronizationContext(mainThread);
			KeyValuePair<System.Threading.SendOrPostCallback, object> p;
			while (mainThread.posted.TryDequeue(out p))
			{
				try { p.Key(p.Value); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		/// <summary>Runs one frame: posted replies, fixed steps, Start, Update, invokes, coroutines, LateUpdate, OnGUI, destroys, then a pending level load.</summary>
		public static void Frame()
		{
			RunPosted();
			Time.Advance(FrameTime);
			fixedAccumulator += FrameTime * Time.timeScale;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				Each("FixedUpdate");
				CheckTriggers();
				Time.inFixed = false;
			}
			// Start runs only after the fixed steps, and Each skips behaviours not yet started, so
			// a new behaviour gets no FixedUpdate in its first frame, whereas Unity calls Start
			// before the first FixedUpdate.
			foreach (Behaviour b in ActiveBehaviours())
				if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					object r = Call(b, "Start", null, false);
					if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, "Start");
				}
			Each("Update");
			RunInvokes();
			RunCoroutines();
			Animation.AdvanceAll(Time.deltaTime);
			Each("LateUpdate");
			// OnGUI is called once a frame here, whereas Unity calls it several times a frame,
			// once for layout and once for each event, including repaint.
			Each("OnGUI");
			GuiPress = null;
			RunDestroys();
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		/// <summary>Sends OnApplicationQuit to every object.</summary>
		public static void Quit()
		{
			foreach (GameObject go in Live())
				Send(go, "OnApplicationQuit", null);
		}
	}
}
