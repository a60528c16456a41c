// Stand-in for the engine's Object: names, null-equality of destroyed objects, Instantiate
// (deep clone of a GameObject hierarchy with reference remapping), Destroy and the Find calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks an engine field that a clone does not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal class NotClonedAttribute : Attribute { }

	public class Object
	{
		static int nextId = 1;

		[NotCloned] internal bool destroyed;
		[NotCloned] int id = nextId++;
		[NotCloned] string objName = "";

		public virtual string name { get { return objName; } set { objName = value ?? ""; } }

		public int GetInstanceID() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }

		public override int GetHashCode() { return id; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			if (original is Component)
				return Clone(((Component)original).gameObject).GetComponent(original.GetType());
			if (original is GameObject)
				return Clone((GameObject)original);
			// A memberwise copy keeps the original's name and shares its arrays and other
			// referenced objects. Unity gives the copy its own data and appends (Clone) to its
			// name.
			return original.MemberwiseCloneObject();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		internal virtual Object MemberwiseCloneObject()
		{
			Object o = (Object)MemberwiseClone();
			o.id = nextId++;
			o.destroyed = false;
			return o;
		}

		static GameObject Clone(GameObject src)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneShell(src, null, map);
			copy.name = src.name + "(Clone)";
			// fields second, once every object of the hierarchy has its clone
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			foreach (var pair in map)
				if (pair.Key is Transform)
					CopyFields(pair.Key, pair.Value, map);
			// a clone is a root at the original's world pose, as the engine places it
			copy.transform.position = src.transform.position;
			copy.transform.rotation = src.transform.rotation;
			copy.transform.localScale = src.transform.localScale;
			Engine.Activate(copy);
			return copy;
		}

		static GameObject CloneShell(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.layer = src.layer;
			go.selfActive = src.selfActive;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
				go.transform.SetParentRaw(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(n, false);
				if (c is Behaviour) ((Behaviour)n).EnabledRaw = ((Behaviour)c).EnabledRaw;
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToList())
				CloneShell(child.gameObject, go.transform, map);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] ClonedFields(Type t)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(t, out r)) return r;
			var list = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
			{
				bool engine = k.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NotClonedAttribute), false)) continue;
					if (!engine && !IsSerialized(f)) continue;
					list.Add(f);
				}
			}
			r = list.ToArray();
			fieldCache[t] = r;
			return r;
		}

		/// <summary>What the engine's serializer keeps: public or [SerializeField] fields that are not [NonSerialized] of a serializable type.</summary>
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
			return t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in ClonedFields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), map, src.GetType().Assembly == typeof(Object).Assembly || f.DeclaringType.Assembly == typeof(Object).Assembly));
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, bool engineField)
		{
			if (v == null) return null;
			if (v is Object)
			{
				Object o;
				return map.TryGetValue((Object)v, out o) ? o : v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, engineField), i);
				return n;
			}
			if (v is IList && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CloneValue(e, map, engineField));
				return n;
			}
			if (engineField) return v;
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (!t.IsSerializable) return v;
			object c = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (IsSerialized(f)) f.SetValue(c, CloneValue(f.GetValue(v), map, false));
			return c;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored, so any object is destroyed. Unity refuses to destroy
		/// an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : target is Component ? ((Component)target).gameObject : null;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) r.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) r.Add(c);
			}
			// typed like the engine's, so `as Stick[]` works
			Array typed = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), r.Count);
			for (int i = 0; i < r.Count; i++) typed.SetValue(r[i], i);
			return (Object[])typed;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is discarded and no property keeps it. Adding this component therefore
		/// cannot add the required one, as Unity does.
		/// </summary>
		public RequireComponent(Type t) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menu) { }
	}
}
