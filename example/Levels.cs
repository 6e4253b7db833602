using UnityEngine;

/// <summary>
/// The level prefabs (GameController.rounds, Round components tagged "round") and their places on
/// the map. Small boards; every level from 3 on has colour goals, which the plus bonus needs: it counts
/// up the chips of the colour that fired it, or of a random colour goal when that colour is none.
/// </summary>
static class Levels
{
	public static GameObject[] rounds;
	/// <summary>startRound of each map chest, chest n at index n-1.</summary>
	public static int[] chests = { 4, 9, 18, 24, 33, 42 };

	public static Vector3 MapPos(int n)
	{
		float[] xs = { -1.5f, 0, 1.5f, 0 };
		return new Vector3(xs[(n - 1) % xs.Length], (n - 1) * 1.4f, 0);
	}

	public static void Build()
	{
		rounds = new GameObject[45];
		// levels 1-3: ordinary levels
		rounds[0] = L(1, 5, 5, 15, 4, 1000, 2000, 3000, T(0, 16)).gameObject;
		rounds[1] = L(2, 5, 5, 8, 4, 1500, 3000, 4500, T(1, 30), T(3, 30)).gameObject;
		rounds[2] = L(3, 5, 6, 16, 4, 2000, 4000, 6000, T(0, 12), T(1, 12), T(2, 12), T(3, 12)).gameObject;
		Chips.MoreLevels(rounds);
	}

	/// <summary>An ordinary level n: rows x cols active cells (top row spawns), the first `colours`
	/// chip colours, moves, star thresholds and goals; boosters all locked.</summary>
	public static Round L(int n, int rows, int cols, int moves, int colours, int star1, int star2, int star3, params Tasks[] tasks)
	{
		GameObject g = B.P("round" + n);
		g.tag = "round";
		Round r = g.AddComponent<Round>();
		r.cellWidthX = 80;
		r.cellWidthY = 80;
		r.countRows = rows;
		r.countColumns = cols;
		r.typround = RoundType.Standart;
		r.chips = new GameObject[colours];
		System.Array.Copy(Prefabs.chips, r.chips, colours);
		r.grid = new Grid { star1 = star1, star2 = star2, star3 = star3 };
		r.tasks = tasks;
		r.moves = moves;
		r.cells = new Cell[rows * cols];
		for (int i = 0; i < r.cells.Length; i++)
			r.cells[i] = new Cell { cellIn = i / cols == rows - 1 };
		r.walls = new Wall[0];
		r.boosters = new GameObject[4];
		r.bossThrowsSet = new BossThrow[0];
		r.bossThrowsRand = new BossThrow[0];
		return r;
	}

	/// <summary>A goal of count chips of colour index c (0 red .. 5 orange).</summary>
	public static Tasks T(int c, int count)
	{
		return new Tasks { task = Prefabs.tasks[c], count = count };
	}
}
