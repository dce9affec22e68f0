// Stand-in for UnityEngine: Object (names, destroyed objects equal null, Instantiate deep copies, Destroy, finding) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// This enum has fewer members than Unity's HideFlags, which also names the single flags that
	/// DontSave and HideAndDontSave combine.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int lastId;
		internal bool destroyed;
		string m_Name = "";
		int id = ++lastId;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- Instantiate: a copy of the whole GameObject hierarchy, references inside it pointed at the copies
		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, Tuple.Create(position, rotation)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, Tuple.Create(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, Tuple.Create(position, rotation)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, Tuple.Create(position, rotation)); }

		static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.id = ++lastId;
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(go, map);
			root.name = go.name + "(Clone)";
			// When the source is an asset, the copy's root is made active even if the source was
			// inactive, whereas Unity keeps the source root's active state.
			if (go.isAsset) root.activeSelfValue = true;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, 0);
			foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) Engine.Wire(c);
			Transform t = root.transform;
			if (parent != null) t.SetParent(parent, worldStays);
			if (place != null) { t.position = place.Item1; t.rotation = place.Item2; }
			root.UpdateActive();
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, src.activeSelfValue);
			dst.tag = src.tag;
			dst.layer = src.layer;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.CopyFrom(st);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Placeholders.Create(c.GetType());
				dst.Attach(n);
				if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray())
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.SetParentRaw(dt);
			}
			return dst;
		}

		// copies the serialized fields as Unity's serializer would
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Placeholders.SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
			if (v is Array arr)
			{
				Type et = type.GetElementType();
				Array na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
				return na;
			}
			if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(type);
				foreach (object e in list) nl.Add(CopyValue(e, et, map, depth + 1));
				return nl;
			}
			if (Placeholders.IsEvent(v.GetType())) return Activator.CreateInstance(v.GetType());
			if (Placeholders.IsSerializableClass(v.GetType()) && depth < 10)
			{
				object n = Placeholders.Create(v.GetType());
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		// ---- Destroy
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored here, so assets are destroyed either way;
		/// Unity refuses to destroy an asset and logs an error unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Transform tr) Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead: " + tr.name);
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.scene = SceneManagement.SceneManager.DontDestroyOnLoadScene;
		}

		// ---- finding over live, active objects
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Live(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Live(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return Live(type).ToArray(); }

		/// <summary>
		/// Only GameObjects and their components are searched, so a ScriptableObject made with
		/// CreateInstance is never found; Unity's find methods do return such instances.
		/// </summary>
		static IEnumerable<Object> Live(Type type)
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy || go.isAsset) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Placeholders.Create(type);
			so.name = "";
			Engine.Message(so, "Awake");
			Engine.Message(so, "OnEnable");
			return so;
		}
	}
}
