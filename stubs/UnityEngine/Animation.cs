// Stand-in for the Unity engine: Animator and Animation keep the state the code set and fire the animation events from their data.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Event data on an Animator/Animation: when "when" happens, after delay seconds the function is sent to the object (and the Animator's state becomes state, if given).</summary>
	internal class AnimEvent
	{
		public string when, function, state;
		public float delay;
	}

	public class Animator : Behaviour
	{
		internal List<AnimEvent> events = new List<AnimEvent>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		internal string state = "";

		/// <summary>when: "Param=Value", matched when SetInteger changes the parameter to that value.</summary>
		public void AddEvent(string when, string function, float delay = 0) { events.Add(new AnimEvent { when = when, function = function, delay = delay }); }
		/// <summary>When "when" happens, after delay the current state (GetCurrentAnimatorStateInfo) becomes state.</summary>
		public void AddState(string when, string state, float delay = 0) { events.Add(new AnimEvent { when = when, state = state, delay = delay }); }

		public void SetInteger(string name, int value)
		{
			ints.TryGetValue(name, out int old);
			ints[name] = value;
			if (old != value) Fire(name + "=" + value);
		}
		public int GetInteger(string name) { ints.TryGetValue(name, out int v); return v; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { shortNameHash = StringToHash(state) }; }

		void Fire(string what)
		{
			foreach (var e in events) if (e.when == what) Engine.Schedule(this, e.function, e.state, e.delay);
		}
		internal override Component CloneEngine()
		{
			var a = (Animator)base.CloneEngine();
			a.events = new List<AnimEvent>(events); a.ints = new Dictionary<string, int>(); a.state = "";
			return a;
		}

		/// <summary>CRC-32 of the name, as Unity's Animator.StringToHash.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}

	public struct AnimatorStateInfo { public int shortNameHash; }

	public class Animation : Behaviour
	{
		/// <summary>The default clip's name (Play()); the first event's clip when null.</summary>
		public string clip;
		internal List<AnimEvent> events = new List<AnimEvent>();
		/// <summary>The clip playing (for the host), null when none.</summary>
		public string playing { get; private set; }

		public void AddEvent(string clip, string function, float delay = 0) { events.Add(new AnimEvent { when = clip, function = function, delay = delay }); }

		public bool Play() { return Play(clip ?? (events.Count > 0 ? events[0].when : null)); }
		/// <summary>Plays the clip from its start, stopping the others: its events are scheduled anew.</summary>
		public bool Play(string animation)
		{
			if (animation == null) return false;
			Engine.CancelEvents(this);
			playing = animation;
			foreach (var e in events) if (e.when == animation) Engine.Schedule(this, e.function, null, e.delay);
			return true;
		}
		public void Stop(string name) { if (playing == name) Stop(); }
		public void Stop() { playing = null; Engine.CancelEvents(this); }
		internal override Component CloneEngine()
		{
			var a = (Animation)base.CloneEngine();
			a.events = new List<AnimEvent>(events); a.playing = null;
			return a;
		}
	}
}
