/*
 * Reads the mouse, or the first touch when Base.isTouchable is true, at most once per frame. From
 * the previous frame's state it derives began, moved and ended flags, the pointer position and its
 * movement. Every public query calls ReadInput first, so all queries within one frame share the
 * same result. On a press or a release, the front-most collider under the pointer is found by
 * raycast and stored. touchEventEndByObject then compares the release hit with the press hit.
 */
using UnityEngine;

/// <summary>
/// Input layer: presses, moves and releases of the mouse (or the first touch on a phone), read once a
/// frame and hit-tested with raycasts under the pointer; the front-most hit is the one touched.
/// </summary>
public static class BaseController
{
	static int frame = -1;
	static bool pressed, began, moved, ended;
	static Vector3 pos, delta;
	static GameObject hitObject, pressObject;

	static void ReadInput()
	{
		if (frame == Time.frameCount)
			return;
		frame = Time.frameCount;
		bool touchable = Base.isTouchable();
		bool touched = touchable && Input.touchCount > 0;
		bool down = touchable ? touched && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled : Input.GetMouseButton(0);
		// On a touch device with no finger down, the last position is kept, so the frame that
		// reports ended still has the spot where the finger left.
		Vector3 newpos = touched ? (Vector3)Input.GetTouch(0).position : touchable ? pos : Input.mousePosition;
		began = down && !pressed;
		ended = !down && pressed;
		// Delta is zero on the frame a press begins, so a press never reports movement. For
		// example, a press at (10,5) followed by (14,5) in the next frame gives a delta of (4,0).
		delta = down && pressed ? newpos - pos : Vector3.zero;
		moved = down && pressed && delta != Vector3.zero;
		pressed = down;
		if (down || ended)
			pos = newpos;
		hitObject = (began || ended) ? FrontHit() : null;
		if (began)
			pressObject = hitObject;
	}

	static GameObject FrontHit()
	{
		if (Camera.main == null)
			return null;
		TouchHit front = null;
		foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(pos)))
		{
			TouchHit th = new TouchHit(hit, hit.collider.transform.position.z);
			// "Front" means the smallest z of the hit collider's transform, not the shortest
			// distance along the ray.
			if (front == null || th.z < front.z)
				front = th;
		}
		return front == null ? null : front.hit.collider.gameObject;
	}

	static bool IsHitOn(GameObject hit, GameObject obj)
	{
		if (obj == null || hit == null)
			return false;
		// Walks from the hit object up through its parents, so touching any child of obj counts as
		// touching obj.
		for (Transform t = hit.transform; t != null; t = t.parent)
			if (t.gameObject == obj)
				return true;
		return false;
	}

	public static bool touchEvent(PhasesTouch phase)
	{
		ReadInput();
		return phase == PhasesTouch.Began ? began : phase == PhasesTouch.Moved ? moved : ended;
	}

	public static Vector3 getTouchPosition()
	{
		ReadInput();
		return Camera.main.ScreenToWorldPoint(pos);
	}

	public static float getDeltaPositionX(int mode)
	{
		ReadInput();
		return delta.x;
	}

	public static float getDeltaPositionY(int mode)
	{
		ReadInput();
		return delta.y;
	}

	public static bool touchEventBeganByObject(GameObject obj)
	{
		ReadInput();
		return began && IsHitOn(hitObject, obj);
	}

	public static bool touchEventBeganByObject(GameObject parent, string childName)
	{
		return touchEventBeganByObject(Base.getChildObjectByName(parent, childName));
	}

	public static bool touchEventBeganByTag(string tag)
	{
		ReadInput();
		for (Transform t = began && hitObject != null ? hitObject.transform : null; t != null; t = t.parent)
			if (t.gameObject.tag == tag)
				return true;
		return false;
	}

	public static bool touchEventEndByObject(GameObject obj)
	{
		ReadInput();
		// a release counts only after a press on the same object: a click
		return ended && IsHitOn(hitObject, obj) && IsHitOn(pressObject, obj);
	}
}
