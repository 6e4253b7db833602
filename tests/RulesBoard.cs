using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Rules of the board (Round, Combination) on a level built by the example: which swaps are allowed,
/// and what a match of each shape leaves behind. Boards are painted cell by cell with the level's
/// own chip prefabs so that each case starts from a known layout.
/// </summary>
public class RulesBoard
{
	/// <summary>A fresh player in level n, waiting for a move.</summary>
	internal static Round Level(int n)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Environment.SetEnvironmentVariable("GAME_SEED", "5");
		Host.Reset();
		Game.Start();
		Base.curRound = n;
		SceneManager.LoadScene("Round");
		for (int i = 0; i < 600 && Base.GamePhase != Phases.WaitUser; i++)
			Game.Frames(1);
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
		return GameObject.FindWithTag("round").GetComponent<Round>();
	}

	/// <summary>Repaints layer 1: rows top first, one char a cell: a digit is that colour of
	/// GameController.chips, '.' keeps the base pattern that has no line of three anywhere.</summary>
	static void Paint(Round r, params string[] rows)
	{
		GameObject[] chips = Base.gameController().chips;
		for (int cell = 0; cell < r.cells.Length; cell++)
		{
			int row = cell / r.countColumns, col = cell % r.countColumns;
			char ch = rows[r.countRows - 1 - row][col];
			int colour = ch == '.' ? (col + 2 * (row % 2)) % 4 : ch - '0';
			GameObject old = r.cells[cell].curObjLayers[1];
			if (old != null)
				UnityEngine.Object.DestroyImmediate(old);
			r.CreateChipInCell(chips[colour], cell, 1, 0);
		}
		Game.Frames(2);
	}

	static string P(float v)
	{
		return v.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>Drags the chip of (row, col) onto its neighbour (row2, col2) and lets the board settle.</summary>
	static void Drag(Round r, int row, int col, int row2, int col2)
	{
		Cell a = r.cells[row * r.countColumns + col], b = r.cells[row2 * r.countColumns + col2];
		Game.Run("drag " + P(a.cellx) + " " + P(a.celly) + " " + P(b.cellx) + " " + P(b.celly));
	}

	static void Tap(Round r, int row, int col)
	{
		Cell a = r.cells[row * r.countColumns + col];
		Game.Run("tapat " + P(a.cellx) + " " + P(a.celly));
	}

	static GameObject Chip(Round r, int row, int col)
	{
		return r.cells[row * r.countColumns + col].curObjLayers[1];
	}

	static int Moves()
	{
		return Base.hudRound().GetCountMoves();
	}

	[Fact]
	public void SwapThatMakesALineOfThreeCostsAMoveAndClearsIt()
	{
		Round r = Level(1);
		Paint(r, ".....", ".....", ".....", "..4..", "44...");
		GameObject[] line = { Chip(r, 0, 0), Chip(r, 0, 1), Chip(r, 1, 2) };
		int moves = Moves();
		Drag(r, 1, 2, 0, 2);
		Assert.Equal(moves - 1, Moves());
		foreach (GameObject c in line)
			Assert.Equal(-1, r.ChipInCell(c));
	}

	/// <summary>Each row a reason PossibleSwapCells or SwapCells refuses a swap that would otherwise
	/// make a line of three: no line after it (swapped back), a wall between the cells (level 5),
	/// a chip under ice (level 6), diagonal and two cells apart (tap, tap). Nothing moves, no move is spent.</summary>
	[Theory]
	[InlineData(1, "", "drag", 0, 0, 0, 1)]
	[InlineData(5, "....../....../....../....../..4.44/......", "drag", 1, 2, 1, 3)]
	[InlineData(6, "....../....../4...../4...../.4..../......", "drag", 1, 1, 1, 0)]
	[InlineData(1, "...../...../...../...4./44...", "tap", 1, 3, 0, 2)]
	[InlineData(1, "...../...../...../...../44..4", "tap", 0, 4, 0, 2)]
	public void SwapIsRefused(int level, string board, string how, int row, int col, int row2, int col2)
	{
		Round r = Level(level);
		Paint(r, board == "" ? new string[] { ".....", ".....", ".....", ".....", "....." } : board.Split('/'));
		GameObject a = Chip(r, row, col), b = Chip(r, row2, col2);
		int moves = Moves();
		if (how == "drag")
			Drag(r, row, col, row2, col2);
		else
		{
			Tap(r, row, col);
			Tap(r, row2, col2);
		}
		Game.Run("wait 1");
		Assert.Equal(moves, Moves());
		Assert.Equal(a, Chip(r, row, col));
		Assert.Equal(b, Chip(r, row2, col2));
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
	}

	/// <summary>What a match of each shape leaves in the bonus layer: 4 in a line a plus (from level 3),
	/// an L of 5 a cross (from level 5), 5 in a line a rainbow (from level 7); each shape before its
	/// level gives none.</summary>
	[Theory]
	[InlineData(3, "44.4..", TypeChip.ChipPlus)]
	[InlineData(2, "44.4.", TypeChip.None)]
	[InlineData(5, "L", TypeChip.ChipCross)]
	[InlineData(3, "L", TypeChip.None)]
	[InlineData(7, "44.44.", TypeChip.ChipRainbow)]
	[InlineData(5, "44.44.", TypeChip.None)]
	public void MatchShapeMakesItsBonus(int level, string row0, TypeChip bonus)
	{
		Round r = Level(level);
		string dots = new string('.', r.countColumns);
		string[] rows = new string[r.countRows];
		for (int i = 0; i < rows.Length; i++)
			rows[i] = dots;
		if (row0 == "L")
		{
			// corner (0,2) comes from the right: 4 4 _ 4 below 4 above 4
			rows[r.countRows - 1] = "44.4" + dots.Substring(4);
			rows[r.countRows - 2] = rows[r.countRows - 3] = "..4" + dots.Substring(3);
		}
		else
		{
			rows[r.countRows - 1] = row0;
			rows[r.countRows - 2] = "..4" + dots.Substring(3);
		}
		Paint(r, rows);
		int moves = Moves();
		if (row0 == "L")
			Drag(r, 0, 3, 0, 2);
		else
			Drag(r, 1, 2, 0, 2);
		TypeChip made = TypeChip.None;
		for (int f = 0; f < 60 && made == TypeChip.None; f++)
		{
			foreach (Cell c in r.cells)
				if (c.curObjLayers[0] != null && made == TypeChip.None)
					made = c.curObjLayers[0].GetComponent<ChipBehaviour>().typeChip;
			Game.Frames(1);
		}
		Assert.Equal(moves - 1, Moves());
		Assert.Equal(bonus, made);
	}
}
