// Stand-in for UnityEngine: blank placeholders for the serialized fields that a scene or prefab would have filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int MaxDepth = 5;
		internal static readonly Dictionary<string, int> lengths = new Dictionary<string, int>();
		internal static readonly Dictionary<string, Type> elementTypes = new Dictionary<string, Type>();
		internal static readonly List<Action<Component>> wires = new List<Action<Component>>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static object Create(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// public or [SerializeField], not static, readonly or [NonSerialized]; the stand-ins' own components keep all their fields
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		internal static bool IsEvent(Type t) { return typeof(UnityEventBase).IsAssignableFrom(t); }

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition;
		}

		static bool IsPrefabName(string name)
		{
			return name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.EndsWith("ToClone", StringComparison.OrdinalIgnoreCase);
		}

		// fills a component made by the scene table (or as a placeholder), then hands it to the host's wiring
		internal static void FillRoot(Component c)
		{
			Fill(c, c.gameObject, 0, new List<Component> { c });
			Engine.Wire(c);
		}

		// a blank asset as its serialized data would leave it, Awake and OnEnable sent
		internal static void FillAsset(ScriptableObject so)
		{
			Fill(so, null, 0, new List<Component>());
			Engine.Message(so, "Awake");
			Engine.Message(so, "OnEnable");
		}

		static void Fill(object obj, GameObject owner, int depth, List<Component> chain)
		{
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(obj);
				if (ft == typeof(string)) { if (v == null) f.SetValue(obj, ""); continue; }
				if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					int len;
					string key = obj.GetType().FullName + "." + f.Name;
					if (!lengths.ContainsKey(key)) key = f.DeclaringType.FullName + "." + f.Name;
					bool given = lengths.TryGetValue(key, out len);
					if (elementTypes.TryGetValue(key, out Type givenType)) et = givenType;
					IList list = (IList)v;
					if (given || list == null)
					{
						list = ft.IsArray ? Array.CreateInstance(et, given ? len : 0) : (IList)Activator.CreateInstance(ft);
						if (!ft.IsArray) for (int i = 0; i < len; i++) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
						f.SetValue(obj, list);
					}
					for (int i = 0; i < list.Count; i++)
						if (list[i] == null || (list[i] is Object o && o == null)) list[i] = Make(et, f.Name + "_" + i, owner, depth, chain);
					continue;
				}
				if (v == null || (v is Object ov && ov == null)) f.SetValue(obj, Make(ft, f.Name, owner, depth, chain));
				else if (IsSerializableClass(ft) && depth < 8) Fill(v, owner, depth + 1, chain);
			}
		}

		internal static T Add<T>(Component owner, string name) where T : Component
		{
			return (T)Make(typeof(T), name, owner.gameObject, 1, new List<Component> { owner });
		}

		static object Make(Type ft, string name, GameObject owner, int depth, List<Component> chain)
		{
			if (ft == typeof(string)) return "";
			if (ft == typeof(GameObject)) return NewObject(name, owner);
			if (typeof(Component).IsAssignableFrom(ft))
			{
				Component up = chain.LastOrDefault(ft.IsInstanceOfType);
				if (up != null) return up;
				if (depth >= MaxDepth || ft.IsAbstract) return null;
				GameObject go = NewObject(name, owner);
				Component made = go.AddComponent(ft);
				foreach (Component c in go.components.ToArray())
				{
					if (c is Transform) continue;
					List<Component> next = new List<Component>(chain) { c };
					Fill(c, go, depth + 1, next);
				}
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Engine.Wire(c);
				return made;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract || depth >= MaxDepth) return null;
				ScriptableObject so = (ScriptableObject)Create(ft);
				so.name = name;
				Fill(so, null, depth + 1, chain);
				return so;
			}
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (ft.IsAssignableFrom(typeof(Texture2D))) ft = typeof(Texture2D);
				if (ft.IsAbstract) return null;
				Object asset = (Object)Create(ft);
				asset.name = name;
				return asset;
			}
			if (IsEvent(ft) && !ft.IsAbstract) return Create(ft);
			// Nested serializable classes are filled to a depth of 8 here, while Unity's
			// serializer stops at 10 levels.
			if (IsSerializableClass(ft) && depth < 8)
			{
				object o = Create(ft);
				Fill(o, owner, depth + 1, chain);
				return o;
			}
			return null;
		}

		// a child of the owner, or an inactive asset (out of every scene) for a prefab or where there is no owner
		static GameObject NewObject(string name, GameObject owner)
		{
			if (owner == null || IsPrefabName(name))
			{
				GameObject asset = new GameObject(name, false) { isAsset = true, holder = owner };
				asset.sceneValue = SceneManagement.SceneManager.AssetScene;
				return asset;
			}
			GameObject go = new GameObject(name, true);
			go.transform.SetParentRaw(owner.transform);
			go.wasActive = go.activeInHierarchy;
			return go;
		}
	}
}
