// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (Invoke, coroutines) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		/// <summary>Copy for Instantiate of an engine component: its field values (the clone is attached by the caller).</summary>
		internal virtual Component CloneEngine() { var c = (Component)MemberwiseClone(); c.destroyed = false; return c; }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; if (this is MonoBehaviour m) Engine.Refresh(m); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live, deferred;
		internal Engine.Messages msgs;

		internal override Component CloneEngine()
		{
			var c = (MonoBehaviour)base.CloneEngine();
			c.awoken = c.started = c.live = c.deferred = false;
			return c;
		}

		/// <summary>Calls the named parameterless method of this component after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of nested IEnumerators and what the top one waits for.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal int frame;
		internal float until;
		internal object wait;
		internal bool done;
	}
}
