// Stand-in for UnityEngine: JsonUtility with Unity's rules (over Newtonsoft.Json) and PlayerPrefs in a file under persistentDataPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// JsonUtility maps the serializable fields of an object, base class first, to a Newtonsoft
	/// JObject and back, calling OnBeforeSerialize before writing and OnAfterDeserialize after
	/// reading. PlayerPrefs loads its JSON file into a dictionary on first use, and again whenever
	/// persistentDataPath changes, and rewrites the file from that dictionary.
	/// </summary>
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	// public and [SerializeField] fields, nested [Serializable] classes, arrays and lists, enums as numbers; no properties or dictionaries
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			JObject o = WriteObject(obj, 0);
			StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
			using (JsonTextWriter w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
				o.WriteTo(w);
			return sw.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj = Placeholders.Create(type);
			ReadObject(Parse(json), obj, 0);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
			ReadObject(Parse(json), objectToOverwrite, 0);
		}

		static JObject Parse(string json)
		{
			try
			{
				JToken t = JToken.Parse(json);
				if (t is JObject o) return o;
			}
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			throw new ArgumentException("JSON must represent an object type.");
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
						yield return f;
		}

		static bool Supported(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Single(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Single(t.GetGenericArguments()[0]);
			return Single(t);
		}
		static bool Single(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsNested(t);
		}
		static bool IsNested(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsGenericTypeDefinition
				&& t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray;
		}

		static JObject WriteObject(object obj, int depth)
		{
			if (obj is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
			JObject o = new JObject();
			foreach (FieldInfo f in Fields(obj.GetType())) o[f.Name] = Write(f.GetValue(obj), f.FieldType, depth);
			return o;
		}

		static JToken Write(object v, Type type, int depth)
		{
			if (type == typeof(string)) return new JValue((string)v ?? "");
			if (type.IsEnum) return new JValue(Convert.ToInt64(v));
			if (type == typeof(float)) return new JValue(double.Parse(((float)v).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
			if (type == typeof(bool)) return new JValue((bool)v);
			if (type == typeof(char)) return new JValue((int)(char)v);
			if (type.IsPrimitive) return new JValue(v);
			if (typeof(Object).IsAssignableFrom(type)) return new JObject { ["instanceID"] = v is Object uo && uo != null ? uo.GetInstanceID() : 0 };
			if (type.IsArray || type.IsGenericType)
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				JArray a = new JArray();
				if (v != null) foreach (object e in (IList)v) a.Add(Write(e, et, depth + 1));
				return a;
			}
			if (depth > 10) return new JObject();
			return WriteObject(v ?? Placeholders.Create(type), depth + 1);
		}

		static void ReadObject(JObject o, object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (!o.TryGetValue(f.Name, out JToken t)) continue;
				if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				try { f.SetValue(obj, Read(t, f.FieldType, f.GetValue(obj), depth)); }
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { }
			}
			if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
		}

		static object Read(JToken t, Type type, object current, int depth)
		{
			if (type == typeof(string)) return t.Type == JTokenType.Null ? null : t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
			if (type.IsEnum) return Enum.ToObject(type, t.Type == JTokenType.String ? Enum.Parse(type, (string)t) : Convert.ToInt64(((JValue)t).Value, CultureInfo.InvariantCulture));
			if (type == typeof(bool)) return t.Type == JTokenType.Boolean ? (bool)t : Convert.ToDouble(((JValue)t).Value, CultureInfo.InvariantCulture) != 0;
			if (type == typeof(char)) return (char)Convert.ToInt32(((JValue)t).Value, CultureInfo.InvariantCulture);
			if (type.IsPrimitive) return Convert.ChangeType(((JValue)t).Value, type, CultureInfo.InvariantCulture);
			if (type.IsArray || type.IsGenericType)
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<object> items = new List<object>();
				if (t is JArray a) foreach (JToken e in a) items.Add(Read(e, et, null, depth + 1));
				if (type.IsArray) { Array arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in items) list.Add(e);
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type)) return current;
			object obj = current ?? Placeholders.Create(type);
			if (t is JObject o && depth <= 10) ReadObject(o, obj, depth + 1);
			return obj;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(FilePath)))
							values[p.Key] = ((JValue)p.Value).Value;
				}
				return values;
			}
		}
		/// <summary>
		/// Each set, DeleteKey and DeleteAll writes the whole file at once, where Unity keeps
		/// changes in memory until Save or quitting.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> p in Values) o[p.Key] = new JValue(p.Value);
			File.WriteAllText(FilePath, o.ToString());
		}
	}
}
