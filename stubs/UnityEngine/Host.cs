// Stand-in for the Unity engine: the player loop and object registry (Engine), and the Host API that the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;
#pragma warning disable SYSLIB0050 // the Serializable/NotSerialized flags are what Unity serialization reads

namespace UnityEngine
{
	/// <summary>What the host (the part Unity plays) calls: scenes, prefabs, frames, pointer, screen, sprites.</summary>
	public static class Host
	{
		/// <summary>Every error the engine logged (exceptions in callbacks, missing receivers, Debug.LogError).</summary>
		public static readonly List<string> Errors = new List<string>();

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = (Engine.scenes.TryGetValue(name, out var s) ? s.index : Engine.scenes.Count, build); }

		/// <summary>A new asset object: not in the scene, never updated, not found by Find, kept over scene loads.</summary>
		public static GameObject Prefab(string name) { var g = new GameObject(name); g.isAsset = true; return g; }

		public static void Frame(float dt) { Engine.Frame(dt); }

		/// <summary>Queues a pointer state; each frame takes the next queued state (the last one stays).</summary>
		public static void SetPointer(Vector3 screenPos, bool down) { Input.queue.Enqueue((screenPos, down)); }

		public static void SetScreen(int width, int height)
		{
			Screen.width = width; Screen.height = height;
			Screen.orientation = height > width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
			Input.deviceOrientation = height > width ? DeviceOrientation.Portrait : DeviceOrientation.LandscapeLeft;
		}

		public static void RegisterSprites(string atlas, params string[] names) { Resources.atlases[atlas] = names.Select(n => new Sprite(n)).ToArray(); }

		/// <summary>Sends OnApplicationPause(paused) then OnApplicationFocus(!paused) to every live component.</summary>
		public static void Pause(bool paused)
		{
			foreach (var m in Engine.behaviours.ToArray()) if (m.live) Engine.CallMsg(m, m.msgs.OnApplicationPause, paused);
			foreach (var m in Engine.behaviours.ToArray()) if (m.live) Engine.CallMsg(m, m.msgs.OnApplicationFocus, !paused);
		}

		public static void ReloadPrefs() { PlayerPrefs.data = null; }

		/// <summary>Destroys every live object and clears time (not frameCount), input, invokes, coroutines and pending events (scenes and assets stay).</summary>
		public static void Reset() { Engine.Reset(); }
	}

	internal static class Engine
	{
		internal sealed class Messages
		{
			public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy,
				OnTriggerEnter, OnLevelWasLoaded, OnApplicationPause, OnApplicationFocus;
		}
		struct Pending { public Component owner; public string name, state; public float due; public long seq; }

		internal static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		internal static Scene activeScene;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>(), byTag = new Dictionary<string, List<GameObject>>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>(), lateUpdaters = new List<MonoBehaviour>(), fixedUpdaters = new List<MonoBehaviour>();
		static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>(), deferred = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<Camera> cameras = new List<Camera>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Pending> invokes = new List<Pending>(), events = new List<Pending>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool deferring, inFrame, loading, dirty;
		static string pendingScene;
		static long seq;
		static double fixedTime; // the time up to which fixed steps of Unity's Time.fixedDeltaTime (0.02 s) have run

		// ---- registry ----
		internal static void RegisterObject(GameObject g) { objects.Add(g); Index(byName, g.name, g, true); Index(byTag, g.tag, g, true); }
		internal static void Index(Dictionary<string, List<GameObject>> d, string key, GameObject g, bool add)
		{
			if (key == null) return;
			if (!d.TryGetValue(key, out var l)) { if (!add) return; d[key] = l = new List<GameObject>(); }
			if (add) l.Add(g); else l.Remove(g);
		}
		internal static bool Findable(GameObject g) { return !g.destroyed && !g.isAsset && g.activeInHierarchy; }
		internal static GameObject FindIn(Dictionary<string, List<GameObject>> d, string key)
		{
			if (key != null && d.TryGetValue(key, out var l)) foreach (var g in l) if (Findable(g)) return g;
			return null;
		}
		internal static GameObject[] Roots() { return objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToArray(); }
		internal static void Walk(GameObject g, Action<GameObject> a) { a(g); foreach (var c in g.transform.children.ToArray()) Walk(c.gameObject, a); }
		internal static Camera MainCamera()
		{
			foreach (var c in cameras) if (!c.destroyed && c.enabled && c.gameObject.tag == "MainCamera" && Findable(c.gameObject)) return c;
			return null;
		}
		internal static bool Live(Component c) { return !c.destroyed && Findable(c.gameObject) && (!(c is Behaviour b) || b.enabled) && (!(c is Collider k) || k.enabled); }

		internal static void Attach(GameObject g, Component c, bool now)
		{
			c.gameObject = g;
			g.components.Add(c);
			if (c is Collider k) colliders.Add(k);
			else if (c is Rigidbody r) bodies.Add(r);
			else if (c is Camera cam) cameras.Add(cam);
			if (!(c is MonoBehaviour m)) return;
			m.msgs = GetMessages(m.GetType());
			behaviours.Add(m);
			if (m.msgs.Update != null) updaters.Add(m);
			if (m.msgs.LateUpdate != null) lateUpdaters.Add(m);
			if (m.msgs.FixedUpdate != null) fixedUpdaters.Add(m);
			if (deferring) { m.deferred = true; deferred.Add(m); }
			else if (now) Refresh(m);
		}

		// ---- lifecycle ----
		static readonly Dictionary<Type, Messages> msgCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Methods of that name on the type and its bases (private ones included), most derived first.</summary>
		static MethodInfo[] Methods(Type t, string name)
		{
			if (methodCache.TryGetValue((t, name), out var r)) return r;
			var l = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (var mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && !l.Any(x => x.GetBaseDefinition() == mi.GetBaseDefinition())) l.Add(mi);
			return methodCache[(t, name)] = l.ToArray();
		}
		static MethodInfo Method0(Type t, string name) { return Methods(t, name).FirstOrDefault(m => m.GetParameters().Length == 0); }
		static MethodInfo Message(Type t, string name) { return Methods(t, name).FirstOrDefault(m => m.GetParameters().Length <= 1); }
		internal static Messages GetMessages(Type t)
		{
			if (msgCache.TryGetValue(t, out var m)) return m;
			return msgCache[t] = new Messages
			{
				Awake = Method0(t, "Awake"), OnEnable = Method0(t, "OnEnable"), OnDisable = Method0(t, "OnDisable"), Start = Method0(t, "Start"),
				Update = Method0(t, "Update"), LateUpdate = Method0(t, "LateUpdate"), FixedUpdate = Method0(t, "FixedUpdate"), OnDestroy = Method0(t, "OnDestroy"),
				OnTriggerEnter = Message(t, "OnTriggerEnter"), OnLevelWasLoaded = Message(t, "OnLevelWasLoaded"),
				OnApplicationPause = Message(t, "OnApplicationPause"), OnApplicationFocus = Message(t, "OnApplicationFocus"),
			};
		}

		internal static void Call(object target, MethodInfo mi, object[] args = null)
		{
			if (mi == null) return;
			object r = null;
			try { r = mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); }
			if (r is IEnumerator ie && target is MonoBehaviour mb) StartCoroutine(mb, ie);
		}
		internal static void CallMsg(MonoBehaviour m, MethodInfo mi, object arg)
		{
			if (mi != null) Call(m, mi, mi.GetParameters().Length == 0 ? null : new[] { arg });
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable up to date with its object's activity and its enabled flag.</summary>
		internal static void Refresh(MonoBehaviour m)
		{
			if (m.destroyed || m.deferred) return;
			var g = m.gameObject;
			if (g.isAsset || !g.activeInHierarchy)
			{
				if (m.live) { m.live = false; Call(m, m.msgs.OnDisable); }
				return;
			}
			if (!m.awoken) { m.awoken = true; Call(m, m.msgs.Awake); if (m.destroyed || !g.activeInHierarchy) return; }
			bool on = m.enabled;
			if (on == m.live) return;
			m.live = on;
			if (on && !m.started) pendingStart.Add(m);
			Call(m, on ? m.msgs.OnEnable : m.msgs.OnDisable);
		}
		internal static void RefreshTree(GameObject g)
		{
			if (g.destroyed) return;
			var cs = g.components;
			for (int i = 0; i < cs.Count; i++) if (cs[i] is MonoBehaviour m) Refresh(m);
			foreach (var c in g.transform.children.ToArray()) RefreshTree(c.gameObject);
		}
		internal static void Reparented(GameObject g)
		{
			var p = g.transform.parent;
			if (p != null && p.gameObject.isAsset != g.isAsset) Walk(g, x => x.isAsset = p.gameObject.isAsset);
			RefreshTree(g);
		}

		// ---- destruction ----
		internal static void Destroy(Object o, bool now)
		{
			if (o == null) return;
			var g = o as GameObject ?? (o as Component)?.gameObject;
			if (g != null && g.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss: " + o.name); return; }
			if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); return; }
			if (now) Kill(o); else toDestroy.Add(o);
		}
		static void Kill(Object o)
		{
			if (o.destroyed) return;
			dirty = true;
			if (o is GameObject g) { KillTree(g); g.transform.Detach(); return; }
			if (o is Component c)
			{
				if (c is MonoBehaviour m) { if (m.live) { m.live = false; Call(m, m.msgs.OnDisable); } if (m.awoken) Call(m, m.msgs.OnDestroy); }
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}
		static void KillTree(GameObject g)
		{
			if (g.destroyed) return;
			var cs = g.components.ToArray();
			foreach (var c in cs) if (c is MonoBehaviour m && m.live) { m.live = false; Call(m, m.msgs.OnDisable); }
			foreach (var t in g.transform.children.ToArray()) KillTree(t.gameObject);
			foreach (var c in cs) { if (c is MonoBehaviour m && m.awoken) Call(m, m.msgs.OnDestroy); c.destroyed = true; }
			g.destroyed = true;
			Index(byName, g.name, g, false); Index(byTag, g.tag, g, false);
		}
		static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(x => x.destroyed); behaviours.RemoveAll(x => x.destroyed); updaters.RemoveAll(x => x.destroyed);
			lateUpdaters.RemoveAll(x => x.destroyed); fixedUpdaters.RemoveAll(x => x.destroyed); colliders.RemoveAll(x => x.destroyed);
			bodies.RemoveAll(x => x.destroyed); cameras.RemoveAll(x => x.destroyed);
		}

		// ---- Instantiate: deep copy of the tree with Unity's serialization rules ----
		internal static T Instantiate<T>(T original, Vector3? pos, Quaternion? rot) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// Only a GameObject or a component can be instantiated here, and every other Object
			// type throws NotSupportedException. Unity also copies other objects, such as
			// ScriptableObject assets.
			if (src == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (var (s, d) in pairs) if (!IsEngine(s.GetType())) CopyFields(s, d, map);
			root.transform.localPosition = pos ?? src.transform.position; root.transform.localRotation = rot ?? src.transform.rotation;
			RefreshTree(root);
			return (T)map[original];
		}
		static bool IsEngine(Type t) { return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro"); }
		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			g.activeSelfFlag = s.activeSelfFlag;
			map[s] = g; map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition; g.transform.localRotation = s.transform.localRotation; g.transform.localScale = s.transform.localScale;
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var d = IsEngine(c.GetType()) ? c.CloneEngine() : (Component)Activator.CreateInstance(c.GetType(), true);
				if (d is Behaviour b && c is Behaviour cb) b.enabledFlag = cb.enabledFlag;
				map[c] = d; pairs.Add((c, d));
				Attach(g, d, false);
			}
			foreach (var ch in s.transform.children) CloneTree(ch.gameObject, map, pairs).transform.Link(g.transform);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		/// <summary>Fields Unity serializes: public, not static/readonly/const, not [NonSerialized], of a serializable type.</summary>
		static FieldInfo[] SerializedFields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var r)) return r;
			return fieldCache[t] = t.GetFields(BindingFlags.Public | BindingFlags.Instance)
				.Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && Serializable(f.FieldType, true)).ToArray();
		}
		static bool Serializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType) return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], false);
			if (t.IsValueType && IsEngine(t)) return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in SerializedFields(s.GetType())) f.SetValue(d, CopyValue(f.GetValue(s), f.FieldType, map, depth));
		}
		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (t == typeof(string)) return v ?? "";
			if (t.IsPrimitive || t.IsEnum) return v;
			if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map.TryGetValue(o, out var m) ? m : v;
			if (t.IsArray)
			{
				var et = t.GetElementType(); var a = v as Array;
				var r = Array.CreateInstance(et, a == null ? 0 : a.Length);
				for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType)
			{
				var et = t.GetGenericArguments()[0]; var r = (IList)Activator.CreateInstance(t);
				if (v is IList l) foreach (var x in l) r.Add(CopyValue(x, et, map, depth + 1));
				return r;
			}
			if (t.IsValueType && IsEngine(t)) return v;
			if (depth > 7) return t.IsValueType ? v : null;
			if (v == null) v = New(t);
			var c = New(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// ---- messages, Invoke, coroutines, animation events ----
		internal static void Send(GameObject g, string name, object value, bool hasValue)
		{
			bool received = false;
			if (!g.destroyed && !g.isAsset && g.activeInHierarchy)
				foreach (var c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour m) || m.destroyed) continue;
					MethodInfo pick = null;
					foreach (var mi in Methods(m.GetType(), name))
					{
						var ps = mi.GetParameters();
						if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = mi; break; }
						if (ps.Length == 0 && pick == null) pick = mi;
					}
					if (pick == null) continue;
					received = true;
					Call(m, pick, pick.GetParameters().Length == 0 ? null : new[] { value });
				}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver! (" + g.name + ")");
		}

		internal static void AddInvoke(MonoBehaviour m, string name, float delay) { invokes.Add(new Pending { owner = m, name = name, due = Time.time + delay, seq = seq++ }); }

		internal static void Schedule(Component owner, string function, string state, float delay)
		{
			events.Add(new Pending { owner = owner, name = function, state = state, due = Time.time + delay, seq = seq++ });
		}
		internal static void CancelEvents(Component owner) { events.RemoveAll(e => ReferenceEquals(e.owner, owner)); }

		static List<Pending> TakeDue(List<Pending> l)
		{
			var due = l.Where(p => p.due <= Time.time).OrderBy(p => p.due).ThenBy(p => p.seq).ToList();
			l.RemoveAll(p => p.due <= Time.time);
			return due;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!Findable(m.gameObject)) { Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!"); return null; }
			var co = new Coroutine { owner = m };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			while (true)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); if (co.stack.Count == 0) { co.done = true; return; } continue; }
				object cur = top.Current;
				if (cur is IEnumerator ie) { co.stack.Push(ie); continue; }
				co.wait = cur; co.frame = Time.frameCount;
				if (cur is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}
		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case WWW w: return w.isDone || w.Wait();
				case Coroutine c: return c.done;
				case WaitForSeconds _: return Time.frameCount > co.frame && Time.time >= co.until;
				// Any other yielded value, null included, resumes in the coroutine pass after
				// Update of a later frame. Unity resumes some yield instructions, such as
				// WaitForEndOfFrame and WaitForFixedUpdate, at other points, so a yield of
				// WaitForEndOfFrame in frame 5 resumes at the end of frame 5 there but only in
				// frame 6 here.
				default: return Time.frameCount > co.frame;
			}
		}

		// ---- the frame ----
		internal static void Frame(float dt)
		{
			if (inFrame) throw new InvalidOperationException("Host.Frame called inside a frame");
			inFrame = true;
			try
			{
				Time.frameCount++; Time.now += dt;
				Input.NextFrame();
				// Fixed steps always last 0.02 s, and as many run as fit into the elapsed time,
				// with no cap like Unity's Time.maximumDeltaTime. For example, from fixedTime 0,
				// Frame(0.05) runs steps ending near 0.02 and 0.04 and leaves fixedTime at about
				// 0.04, so a following Frame(0.01) runs exactly one more step.
				for (Time.deltaTime = 0.02f; fixedTime + Time.deltaTime <= Time.now; fixedTime += Time.deltaTime)
				{
					Starts();
					Run(fixedUpdaters, m => m.msgs.FixedUpdate);
					// Bodies only move by their velocity over each fixed step, and the velocity
					// itself never changes. Unity's physics would also apply gravity, drag and
					// collision response.
					foreach (var b in bodies) if (Live(b)) b.transform.position += b.velocity * Time.deltaTime;
					Triggers();
				}
				Time.deltaTime = dt;
				Starts();
				Run(updaters, m => m.msgs.Update);
				foreach (var p in TakeDue(invokes))
				{
					if (p.owner.destroyed) continue;
					var mi = Method0(p.owner.GetType(), p.name);
					if (mi == null) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.name + " couldn't be called.");
					else Call(p.owner, mi);
				}
				int n = coroutines.Count;
				for (int i = 0; i < n; i++)
				{
					var co = coroutines[i];
					if (co.done) continue;
					if (co.owner.destroyed || !Findable(co.owner.gameObject)) co.done = true;
					else if (Ready(co)) Step(co);
				}
				coroutines.RemoveAll(c => c.done);
				foreach (var p in TakeDue(events))
				{
					if (!Live(p.owner)) continue;
					if (p.state != null && p.owner is Animator a) a.state = p.state;
					if (!string.IsNullOrEmpty(p.name)) p.owner.gameObject.SendMessage(p.name);
				}
				Run(lateUpdaters, m => m.msgs.LateUpdate);
				while (toDestroy.Count > 0)
				{
					var l = toDestroy.ToArray();
					toDestroy.Clear();
					foreach (var o in l) Kill(o);
				}
			}
			finally { inFrame = false; }
			Compact();
			RunPendingScene();
		}
		// Start, as Unity calls it, before the first fixed step or Update that follows an object's creation.
		static void Starts()
		{
			for (int i = 0; i < pendingStart.Count; i++)
			{
				var m = pendingStart[i];
				if (m.live && !m.started && !m.destroyed) { m.started = true; Call(m, m.msgs.Start); }
			}
			pendingStart.RemoveAll(m => m.started || m.destroyed);
		}
		static void Run(List<MonoBehaviour> l, Func<MonoBehaviour, MethodInfo> pick)
		{
			int n = l.Count;
			for (int i = 0; i < n; i++) { var m = l[i]; if (m.live && m.started) Call(m, pick(m)); }
		}
		/// <summary>
		/// Only OnTriggerEnter is sent, once, when a live BoxCollider on an object with a live
		/// Rigidbody starts to overlap another live BoxCollider. A pair stays in touching while it
		/// overlaps, so it enters again only after a step without overlap. Unity would also send
		/// OnTriggerStay and OnTriggerExit, which are never sent here.
		/// </summary>
		static void Triggers()
		{
			if (bodies.Count == 0 && touching.Count == 0) return;
			var now = new HashSet<(Collider, Collider)>();
			var all = colliders.ToArray(); // those of this step: what a trigger creates takes part in the next
			foreach (var b in bodies.ToArray())
			{
				if (!Live(b)) continue;
				foreach (var c in b.gameObject.components.ToArray())
				{
					if (!(c is BoxCollider a) || !Live(a)) continue;
					foreach (var o in all)
					{
						if (o.gameObject == a.gameObject || !(o is BoxCollider ob) || !Live(o) || !a.Overlaps(ob)) continue;
						var key = RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(o) ? ((Collider)a, o) : (o, (Collider)a);
						if (!now.Add(key) || touching.Contains(key)) continue;
						SendTrigger(a.gameObject, o); SendTrigger(o.gameObject, a);
					}
				}
			}
			touching = now;
		}
		static void SendTrigger(GameObject g, Collider other)
		{
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour m && m.awoken && !m.destroyed && Findable(g)) CallMsg(m, m.msgs.OnTriggerEnter, other);
		}

		// ---- scenes ----
		internal static void LoadScene(string name) { pendingScene = name; RunPendingScene(); }
		static void RunPendingScene()
		{
			while (pendingScene != null && !inFrame && !loading)
			{
				string name = pendingScene;
				pendingScene = null;
				if (!scenes.TryGetValue(name, out var sc)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); continue; }
				loading = true;
				try
				{
					foreach (var g in Roots()) Kill(g);
					Compact();
					activeScene = new Scene(name);
					deferring = true;
					try { sc.build(); }
					catch (Exception e) { Debug.LogException(e); }
					finally { deferring = false; }
					var list = deferred;
					deferred = new List<MonoBehaviour>();
					foreach (var m in list) m.deferred = false;
					foreach (var m in list) Refresh(m);
					SceneManager.RaiseLoaded(activeScene);
					foreach (var m in behaviours.ToArray()) if (m.live) CallMsg(m, m.msgs.OnLevelWasLoaded, sc.index);
				}
				finally { loading = false; }
			}
		}

		internal static void Reset()
		{
			foreach (var g in Roots()) Kill(g);
			toDestroy.Clear(); invokes.Clear(); events.Clear(); coroutines.Clear(); touching.Clear(); pendingStart.Clear();
			pendingScene = null;
			activeScene = default(Scene);
			Time.now = 0; Time.deltaTime = 0; fixedTime = 0;
			Input.Reset();
			Compact();
		}
	}
}
