using UnityEngine;

/// <summary>
/// What a "star" animation clip did to its object: grows it from nothing to its size. The clip's
/// event data on the object's Animation calls Show when the code plays it.
/// </summary>
public class ClipShow : MonoBehaviour
{
	public Vector3 size = Vector3.one;

	void Show()
	{
		transform.localScale = size;
	}

	/// <summary>Gives g an Animation whose clip "star" shows it after a moment; hidden until then when hide.</summary>
	public static void On(GameObject g, bool hide)
	{
		Animation a = g.AddComponent<Animation>();
		a.clip = "star";
		a.AddEvent("star", "Show", 0.3f);
		g.AddComponent<ClipShow>();
		if (hide)
			g.transform.localScale = Vector3.zero;
	}
}
