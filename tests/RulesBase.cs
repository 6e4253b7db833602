using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Base's helpers that the play tests rely on (child lookup, orientation, messages by object name, the
/// server answer), Map.GetMaxRound, and BaseController's press rules, on objects built on the
/// engine stand-in.
/// </summary>
public class RulesBase
{
	/// <summary>Receives what sendMessageToObject sends.</summary>
	class Probe : MonoBehaviour
	{
		public string got;
		void Hit(string s) { got = s; }
		void Ping() { got = "ping"; }
	}

	static GameObject O(string name, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent.transform, false);
		return g;
	}

	/// <summary>A fresh engine on a portrait screen, with the main camera (orthographic, size 5) at x, y.</summary>
	static Camera Cam(float x, float y)
	{
		Host.Reset();
		Host.SetScreen(720, 1280);
		GameObject o = O("Main Camera");
		o.tag = "MainCamera";
		o.transform.position = new Vector3(x, y, -10);
		Camera cam = o.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5;
		return cam;
	}

	/// <summary>The first unplayed level counts in; with every level scored it is their number.</summary>
	[Theory]
	[InlineData("500,300,0,0", 3)]
	[InlineData("500,300", 2)]
	public void MaxRoundIsTheFirstUnplayedLevel(string scores, int max)
	{
		Host.Reset();
		Base.scores.Clear();
		foreach (string s in scores.Split(','))
			Base.scores.Add(int.Parse(s));
		Assert.Equal(max, new GameObject("Map").AddComponent<Map>().GetMaxRound());
	}

	[Fact]
	public void ChildLookupGoesTwoLevelsDownAndADirectChildWins()
	{
		Host.Reset();
		GameObject root = O("root"), a = O("a", root), b = O("b", a), c = O("c", b);
		Assert.Same(a, Base.getChildObjectByName(root, "a"));
		Assert.Same(b, Base.getChildObjectByName(root, "b"));
		Assert.Null(Base.getChildObjectByName(root, "c"));
		Assert.Null(Base.getChildObjectByName(null, "a"));
		GameObject later = O("b", root);
		Assert.Same(later, Base.getChildObjectByName(root, "b"));
	}

	/// <summary>On a phone the orientation setting decides, elsewhere the window's shape.</summary>
	[Theory]
	[InlineData(true, 1280, 720, ScreenOrientation.Portrait, GameOrient.Portrait)]
	[InlineData(true, 720, 1280, ScreenOrientation.LandscapeLeft, GameOrient.Landscape)]
	[InlineData(false, 720, 1280, ScreenOrientation.LandscapeLeft, GameOrient.Portrait)]
	[InlineData(false, 1280, 720, ScreenOrientation.Portrait, GameOrient.Landscape)]
	public void ScreenOrient(bool phone, int width, int height, ScreenOrientation setting, GameOrient orient)
	{
		bool old = Application.isMobilePlatform;
		try
		{
			Application.isMobilePlatform = phone;
			Host.SetScreen(width, height);
			Screen.orientation = setting;
			Assert.Equal(orient, Base.ScreenOrient());
		}
		finally
		{
			Application.isMobilePlatform = old;
			Host.SetScreen(720, 1280);
		}
	}

	/// <summary>HUD placement by shares of the camera's view (0 the left or bottom edge, 100 the
	/// right or top, the object's z kept), the box scale by height in portrait and by width in
	/// landscape against 11.36 units; RandomExcept never gives an excluded value nor max.</summary>
	[Fact]
	public void CameraSharesBoxScaleAndRandomExcept()
	{
		Cam(1, 2);
		GameObject g = O("g");
		g.transform.position = new Vector3(0, 0, 3);
		float w = 10 * 720f / 1280f;
		Assert.Equal(new Vector3(1 - w / 2, 2 + 5, 3), Base.objPositionCam(g, 0, 100));
		Assert.Equal(new Vector3(1 + w / 4, 2 - 2.5f, 3), Base.objPositionCam(g, 75, 25));
		Assert.Equal(10 / 11.36f, Base.GetBoxScale().x, 4);
		Host.SetScreen(1280, 720);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Assert.Equal(10 * 1280f / 720f / 11.36f, Base.GetBoxScale().x, 3);
		Host.SetScreen(720, 1280);
		bool[] seen = new bool[3];
		for (int i = 0; i < 200; i++)
			seen[Base.RandomExcept(0, 3, 1)] = true;
		Assert.Equal(new bool[] { true, false, true }, seen);
	}

	[Fact]
	public void MessageGoesToTheActiveObjectOfThatNameOnly()
	{
		Host.Reset();
		Host.Errors.Clear();
		Probe p = O("page").AddComponent<Probe>();
		Base.sendMessageToObject("page", "Hit", "x");
		Assert.Equal("x", p.got);
		Base.sendMessageToObject("page", "Ping");
		Assert.Equal("ping", p.got);
		p.gameObject.SetActive(false);
		Base.sendMessageToObject("page", "Hit", "y");
		Base.sendMessageToObject("nothing", "Hit", "y");
		Base.sendMessageToObject("nothing", "Ping");
		Assert.Equal("ping", p.got);
		Assert.Empty(Host.Errors);
	}

	/// <summary>A real local HTTP answer, read by Base.respDeserialize: XML or JSON by its
	/// Content-Type, empty without one, and a JSON answer without "resp" throws (the callers' catch
	/// turns it into 0).</summary>
	[Theory]
	[InlineData("text/xml; charset=utf-8", "<?xml version=\"1.0\"?><getmodel xmlns=\"http://schemas.datacontract.org/2004/07/GameManager.Controllers\"><resp>7,8</resp></getmodel>", "7,8")]
	[InlineData("application/json", "{\"resp\":\"7,9\"}", "7,9")]
	[InlineData(null, "{\"resp\":\"7,9\"}", "")]
	[InlineData("application/json", "{\"other\":\"1\"}", null)]
	public void ServerAnswerIsReadByItsContentType(string type, string body, string resp)
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		using (HttpListener http = new HttpListener())
		{
			http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			http.Start();
			http.BeginGetContext(ar =>
			{
				HttpListenerContext ctx = http.EndGetContext(ar);
				if (type != null)
					ctx.Response.ContentType = type;
				byte[] b = Encoding.UTF8.GetBytes(body);
				ctx.Response.OutputStream.Write(b, 0, b.Length);
				ctx.Response.Close();
			}, null);
			WWW www = new WWW("http://127.0.0.1:" + port + "/");
			for (int i = 0; i < 500 && !www.isDone; i++)
				Thread.Sleep(10);
			Assert.True(www.isDone);
			Assert.Null(www.error);
			if (resp == null)
				Assert.Throws<KeyNotFoundException>(() => Base.respDeserialize(www));
			else
				Assert.Equal(resp, Base.respDeserialize(www));
		}
	}

	/// <summary>Lifts the finger at p; the release is read in the frame it ends (a touch still
	/// counts in the frame it is lifted).</summary>
	static void Release(Vector3 p)
	{
		Host.SetPointer(p, false);
		for (int i = 0; i < 3; i++)
		{
			Host.Frame(0.1f);
			if (BaseController.touchEvent(PhasesTouch.Ended))
				return;
		}
	}

	/// <summary>A press is on the front-most collider under it and counts for that object and its
	/// parents, by every caller in the frame it began and in no later one; its release ends on the
	/// object under it. A child lookup that finds nothing is never pressed.</summary>
	[Fact]
	public void PressHitsTheFrontMostColliderOncePerPress()
	{
		Camera cam = Cam(0, 0);
		Application.isMobilePlatform = true; // touch, as the game runs
		GameObject panel = O("panel"), back = O("back", panel), front = O("front", panel);
		panel.tag = "b_panel";
		back.AddComponent<BoxCollider>().size = new Vector3(3, 3, 0.1f);
		front.transform.localPosition = new Vector3(0, 0, -1);
		front.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
		Vector3 p = cam.WorldToScreenPoint(Vector3.zero);
		Release(p); // up before the press, whatever ran before
		Host.SetPointer(p, true);
		Host.Frame(0.1f);
		Assert.True(BaseController.touchEventBeganByObject(front));
		Assert.True(BaseController.touchEventBeganByObject(front));
		Assert.False(BaseController.touchEventBeganByObject(back));
		Assert.True(BaseController.touchEventBeganByObject(panel, "front"));
		Assert.False(BaseController.touchEventBeganByObject(panel, "missing"));
		Assert.True(BaseController.touchEventBeganByTag("b_panel"));
		Assert.False(BaseController.touchEventEndByObject(front));
		Host.Frame(0.1f);
		Assert.False(BaseController.touchEventBeganByObject(front));
		Assert.False(BaseController.touchEventBeganByTag("b_panel"));
		Release(p);
		Assert.True(BaseController.touchEventEndByObject(front));
		Assert.False(BaseController.touchEventEndByObject(back));
		Vector3 q = cam.WorldToScreenPoint(new Vector3(1.2f, 0, 0));
		Host.SetPointer(q, true);
		Host.Frame(0.1f);
		Assert.True(BaseController.touchEventBeganByObject(back)); // off the front one
		Assert.False(BaseController.touchEventBeganByObject(front));
		Release(q);
		Assert.True(BaseController.touchEventEndByObject(back));
	}
}
