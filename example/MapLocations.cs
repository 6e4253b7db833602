using UnityEngine;

/// <summary>
/// Map locations: areas of levels shut behind a door with three keys (by the unlock timer, by
/// friends, or bought in MenuLocation) and clouds that go when the area opens; and the MenuLocation
/// window (InterfaceController.locationMenu).
/// </summary>
static class MapLocations
{
	/// <summary>startRound of location n at index n-1; each runs to the next one's start.</summary>
	public static int[] starts = { 16, 31 };
	public static GameObject menu;

	public static void Build()
	{
		menu = Windows.W<MenuLocation>("MenuLocation", -6);
		GameObject m = B.O("m_location", menu);
		m.tag = "m_location";
		B.O("textTime", m, 0, 2.6f, -0.1f).AddComponent<TextMesh>();
		B.O("textRecharge", m, 0, 2.2f, -0.1f).AddComponent<TextMesh>();
		Windows.Close(menu);
		B.O("price", B.Btn("b_buy", menu, 0, -1.6f, 2.4f, 1), 0.6f, 0, -0.02f).AddComponent<TextMesh>();
		B.Btn("b_askfriends", menu, 0, -2.8f, 2.4f, 1);
		GameObject search = B.Btn("b_search", menu, 0, -0.4f, 2.4f, 1);
		B.S("back_button", search, 0, 0, -0.01f);
		B.O("text", search, 0, 0, -0.02f).AddComponent<TextMesh>().text = "Search";
		for (int k = 1; k <= 3; k++)
		{
			GameObject key = B.O("key" + k, menu, (k - 2) * 1.4f, 1, -0.1f);
			B.O("portrait", key).AddComponent<MeshRenderer>().enabled = false;
			B.S("portraitlock", key, 0, 0, -0.01f);
			B.S("portraitunlock", key, 0, 0, -0.02f, null, false);
			B.S("portraitdefault", key, 0, 0, -0.03f, null, false);
		}
	}

	/// <summary>The locations under Map/locations: a door (tapped to open MenuLocation) with its
	/// door_pivot, key places and keys with their lights, and clouds over the area's levels.</summary>
	public static void Map(GameObject locations)
	{
		for (int n = 1; n <= starts.Length; n++)
		{
			int start = starts[n - 1], end = n < starts.Length ? starts[n] - 1 : Levels.rounds.Length;
			Vector3 p = Levels.MapPos(start);
			GameObject l = B.Btn("location" + n, locations, p.x, p.y - 0.7f, 1.2f, 0.5f, -0.2f);
			l.GetComponent<SpriteRenderer>().enabled = false;
			MapLocation ml = l.AddComponent<MapLocation>();
			ml.number = n;
			ml.startRound = start;
			ml.endRound = end;
			ml.hoursUnlock = 24;
			B.S("door", l, 0, 0, -0.01f);
			B.O("door_pivot", l, 0, -0.3f);
			for (int k = 1; k <= 3; k++)
			{
				ClipShow.On(B.S("key_place" + k, l, (k - 2) * 0.4f, 0.3f, -0.02f), false);
				ClipShow.On(B.S("light_red" + k, l, (k - 2) * 0.4f, 0.5f, -0.02f), false);
				ClipShow.On(B.S("key" + k, l, (k - 2) * 0.4f, 0.3f, -0.03f), false);
				ClipShow.On(B.S("light_green" + k, l, (k - 2) * 0.4f, 0.5f, -0.03f), false);
			}
			GameObject clouds = B.O("clouds", l);
			for (int r = start; r <= end; r += 3)
			{
				GameObject c = B.O("cloud" + r, clouds);
				c.transform.position = Levels.MapPos(r) + new Vector3(0, 0, -0.3f);
				GameObject s = B.S("sprite", c, 0, 0, 0, "cloud");
				s.AddComponent<Animator>().AddEvent("State=1", "CloudOutEnd", 1);
				s.AddComponent<MapCloud>();
			}
		}
	}
}
