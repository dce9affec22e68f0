// Stand-in for UnityEngine: GameObject, Component and Behaviour (activity, components, finding, the life-cycle states).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Each GameObject joins a static list when it is made, keeps its components with its transform
	/// first, and passes activity changes down to its children, where Behaviour.Refresh sends
	/// Awake, OnEnable and OnDisable through Engine and queues Start. Destroying a tree first
	/// disables all its behaviours, then sends OnDestroy to the awoken ones, then marks everything
	/// destroyed and unlinks it.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, wasActive, isAsset;
		internal Scene sceneValue;
		internal GameObject holder; // a prefab placeholder's: it goes when its holder's scene unloads
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeSelfValue = active;
			sceneValue = SceneManager.SceneForNewObjects;
			// Every object gets a RectTransform as its transform here, while Unity gives a plain
			// Transform to objects that are not UI.
			m_Transform = new RectTransform();
			m_Transform.gameObjectValue = this;
			components.Add(m_Transform);
			wasActive = active;
			all.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		internal bool inAsset { get { return m_Transform.root.gameObject.isAsset; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Scene scene { get { return transform.root.gameObject.sceneValue; } internal set { sceneValue = value; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && !destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfValue == value) return;
			activeSelfValue = value;
			UpdateActive();
		}

		// tells the behaviours in this hierarchy about a change of activity (Awake, OnEnable, OnDisable; coroutines stop)
		internal void UpdateActive()
		{
			if (destroyed) return;
			bool now = activeInHierarchy;
			if (wasActive && !now)
				foreach (Component c in components) if (c is MonoBehaviour mb) Engine.StopCoroutines(mb);
			wasActive = now;
			foreach (Component c in components.ToArray()) if (c is Behaviour b) b.Refresh();
			foreach (Transform child in m_Transform.children.ToArray()) child.gameObject.UpdateActive();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && !go.isAsset && go.activeInHierarchy && go.PathMatches(name)) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined just finds nothing here, where Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return all.FirstOrDefault(go => !go.destroyed && !go.isAsset && go.activeInHierarchy && go.tag == tag); }

		internal bool PathMatches(string nameOrPath)
		{
			if (nameOrPath.IndexOf('/') < 0) return name == nameOrPath;
			string path = nameOrPath.TrimStart('/');
			string full = name;
			for (Transform t = m_Transform.parent; t != null; t = t.parent) full = t.name + "/" + full;
			return full == path || (!nameOrPath.StartsWith("/") && full.EndsWith("/" + path));
		}

		// ---- components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Placeholders.Create(type);
			Attach(c);
			if (c is Behaviour b) b.Refresh();
			return c;
		}
		internal void Attach(Component c) { c.gameObjectValue = this; components.Add(c); }

		internal void RemoveComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is Behaviour b) b.Disable();
			if (c is MonoBehaviour mb && mb.awoken) Engine.Message(mb, "OnDestroy");
			components.Remove(c);
			c.destroyed = true;
			Engine.Forget(c);
		}

		internal void DestroyTree()
		{
			if (destroyed) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(tree, true);
			foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) if (c is Behaviour b) b.Disable();
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Engine.Message(mb, "OnDestroy");
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components) { c.destroyed = true; Engine.Forget(c); }
				g.destroyed = true;
				all.Remove(g);
			}
			m_Transform.SetParentRaw(null);
		}

		internal void Collect(List<GameObject> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.Add(this);
			foreach (Transform child in m_Transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree, includeInactive);
			return tree.SelectMany(g => g.components.OfType<T>()).ToArray();
		}
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) Engine.Message(mb, methodName); }
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;
		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue?.transform; } }
		public override string name { get { return gameObjectValue?.name; } set { gameObjectValue.name = value; } }
		public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
		public bool CompareTag(string tag) { return gameObjectValue.CompareTag(tag); }
		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true, awoken, isOn, started;

		public bool enabled { get { return enabledValue; } set { if (enabledValue == value) return; enabledValue = value; if (gameObjectValue != null) Refresh(); } }
		public bool isActiveAndEnabled { get { return isOn; } }

		// Awake once the object is active, then OnEnable/OnDisable as enabled and activity change; Start is queued for the loop
		internal void Refresh()
		{
			if (destroyed) return;
			if (!gameObjectValue.activeInHierarchy) { Disable(); return; }
			if (!awoken)
			{
				awoken = true;
				if (this is MonoBehaviour) Engine.Message(this, "Awake");
				if (destroyed || !gameObjectValue.activeInHierarchy) return;
			}
			if (enabledValue && !isOn)
			{
				isOn = true;
				if (this is MonoBehaviour mb) { Engine.Message(this, "OnEnable"); if (!started) Engine.QueueStart(mb); }
			}
			else if (!enabledValue) Disable();
		}

		internal void Disable()
		{
			if (!isOn) return;
			isOn = false;
			if (this is MonoBehaviour) Engine.Message(this, "OnDisable");
		}
	}
}
