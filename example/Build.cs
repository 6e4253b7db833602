using UnityEngine;
using TMPro;

/// <summary>
/// Small helpers for building scene and prefab objects in code: every object gets only what the
/// scripts look up, with blank placeholder sprites named after what they show.
/// </summary>
static class B
{
	/// <summary>An empty object under parent (or a root when parent is null) at a local position.</summary>
	public static GameObject O(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>A new asset root (not in any scene), placed at a position that Instantiate copies.</summary>
	public static GameObject P(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = Host.Prefab(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	public static void Spr(GameObject g, string sprite = null, bool on = true)
	{
		SpriteRenderer r = g.AddComponent<SpriteRenderer>();
		r.sprite = new Sprite(sprite ?? g.name);
		r.enabled = on;
	}

	/// <summary>An object with a placeholder sprite.</summary>
	public static GameObject S(string name, GameObject parent, float x = 0, float y = 0, float z = 0, string sprite = null, bool on = true)
	{
		GameObject g = O(name, parent, x, y, z);
		Spr(g, sprite, on);
		return g;
	}

	/// <summary>A TextMeshPro label (with its MeshRenderer).</summary>
	public static GameObject T(string name, GameObject parent, float x = 0, float y = 0, string text = "", float z = -0.01f)
	{
		GameObject g = O(name, parent, x, y, z);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<TextMeshPro>().text = text;
		return g;
	}

	/// <summary>A tappable sprite: a BoxCollider of w x h local units.</summary>
	public static GameObject Btn(string name, GameObject parent, float x = 0, float y = 0, float w = 1, float h = 1, float z = -0.1f, string tag = null)
	{
		GameObject g = S(name, parent, x, y, z);
		Box(g, w, h);
		if (tag != null)
			g.tag = tag;
		return g;
	}

	public static void Box(GameObject g, float w, float h)
	{
		g.AddComponent<BoxCollider>().size = new Vector3(w, h, 0.1f);
	}

	/// <summary>An animated "play" button as the menus use it: name (collider) with child name_pivot
	/// (Animator whose StateButton=1 fires MenuButton.ClickAnimEnd, MenuButton telling parentMenu).</summary>
	public static GameObject AnimBtn(string name, GameObject parent, GameObject menu, float x, float y, float w = 2, float h = 1)
	{
		GameObject b = Btn(name, parent, x, y, w, h);
		GameObject p = S(name + "_pivot", b, 0, 0, -0.01f);
		p.AddComponent<Animator>().AddEvent("StateButton=1", "ClickAnimEnd", 0.2f);
		p.AddComponent<MenuButton>().parentMenu = menu;
		return b;
	}

	/// <summary>An audio source child (music_*, sound_*).</summary>
	public static void Audio(string name, GameObject parent)
	{
		O(name, parent).AddComponent<AudioSource>();
	}

	public static Camera Cam(string name, float size)
	{
		GameObject g = O(name, null, 0, 0, -10);
		g.tag = "MainCamera";
		Camera c = g.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = size;
		return c;
	}
}
