// Stand-in for the Unity engine: GameObject (components, activity, tags, lookup by name/tag, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, activeSelfFlag = true;
		string goName, goTag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			goName = name;
			Engine.RegisterObject(this);
		}

		public override string name { get { return goName; } set { Engine.Index(Engine.byName, goName, this, false); goName = value; Engine.Index(Engine.byName, goName, this, true); } }
		/// <summary>
		/// Any string is accepted and indexed as a tag here, while Unity throws for a tag that is
		/// not defined in its tag manager. FindWithTag and FindGameObjectWithTag likewise give null
		/// for such a tag instead of throwing.
		/// </summary>
		public string tag { get { return goTag; } set { Engine.Index(Engine.byTag, goTag, this, false); goTag = value; Engine.Index(Engine.byTag, goTag, this, true); } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelfFlag) return false; return true; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			Engine.Attach(this, c, true);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (var ch in transform.children)
				if ((t = ch.gameObject.GetComponentInChildren<T>()) != null) return t;
			return default(T);
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true); }

		/// <summary>The first active object in the scene with that name (no path), or null.</summary>
		public static GameObject Find(string name) { return Engine.FindIn(Engine.byName, name); }
		public static GameObject FindWithTag(string tag) { return Engine.FindIn(Engine.byTag, tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.FindIn(Engine.byTag, tag); }
	}
}
