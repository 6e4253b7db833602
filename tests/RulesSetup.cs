using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A fresh player's game (own data folder, fixed seed) started by the example, and its
/// scenes reached the way the game loads them, after prefs a test stores first.</summary>
static class RulesSetup
{
	public static void Start()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Environment.SetEnvironmentVariable("GAME_SEED", "5");
		Host.Reset();
		Game.Start();
	}

	/// <summary>The map after prefs set by before (on the Load scene's DataController) and 2 s of play.</summary>
	public static void Menu(Action<DataController> before)
	{
		Start();
		before(Base.dataController());
		SceneManager.LoadScene("Menu");
		Game.Run("wait 2");
	}

	/// <summary>Level n, waiting for a move; after the map when viaMap.</summary>
	public static Round Level(int n, Action<DataController> before = null, bool viaMap = false)
	{
		if (viaMap)
			Menu(before ?? (d => { }));
		else
		{
			Start();
			if (before != null)
				before(Base.dataController());
		}
		Base.curRound = n;
		SceneManager.LoadScene("Round");
		for (int i = 0; i < 600 && Base.GamePhase != Phases.WaitUser; i++)
			Game.Frames(1);
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
		return GameObject.FindWithTag("round").GetComponent<Round>();
	}

	/// <summary>Now minus minutes, as the game writes dates.</summary>
	public static string Ago(double minutes)
	{
		return DateTime.Now.AddMinutes(-minutes).ToString();
	}
}
