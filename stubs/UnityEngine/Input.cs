// Stand-in for the Unity engine: Input, Screen and Time, all set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public enum DeviceOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Mouse button 0 from Host.SetPointer; one touch mirrors it when Application.isMobilePlatform.</summary>
	public static class Input
	{
		internal static readonly Queue<(Vector3, bool)> queue = new Queue<(Vector3, bool)>();
		static Vector3 pos, prevPos;
		static bool down, prevDown;

		public static Vector3 mousePosition { get { return pos; } }
		/// <summary>
		/// Only button 0 can ever read as pressed here, so other buttons always give false, unlike
		/// Unity, which reports every mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		/// <summary>
		/// At most one touch exists here, and only on a mobile platform. Unity reports every finger
		/// on the screen.
		/// </summary>
		public static int touchCount { get { return Application.isMobilePlatform && (down || prevDown) ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			var ph = !down ? TouchPhase.Ended : !prevDown ? TouchPhase.Began : pos != prevPos ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = pos, deltaPosition = down && prevDown ? (Vector2)(pos - prevPos) : Vector2.zero, phase = ph };
		}
		public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

		internal static void NextFrame()
		{
			prevPos = pos; prevDown = down;
			if (queue.Count > 0) (pos, down) = queue.Dequeue();
		}
		internal static void Reset() { queue.Clear(); pos = prevPos = Vector3.zero; down = prevDown = false; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 720;
		public static int height { get; internal set; } = 1280;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	/// <summary>Game time, advanced only by Host.Frame.</summary>
	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
