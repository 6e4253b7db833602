using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the board (Round, Combination) on levels built by the example: the reasons a swap is
/// refused, the bonus each match shape leaves and where, walls, cascades, the deal and the shuffle,
/// the cell layout. Boards are painted cell by cell with the game's own chip prefabs so that each
/// case starts from a known layout (the play tests play on the seeded boards as dealt).
/// </summary>
public class RulesBoard
{
	/// <summary>Repaints layer 1 from rows given top first, one char a cell: a digit is that colour of
	/// GameController.chips (4 is in no level, so it matches only where painted), '*' keeps the
	/// level's own chip, '.' the base pattern, which has no line of three anywhere.</summary>
	static void Paint(Round r, string board)
	{
		string[] rows = board.Split('/');
		GameObject[] chips = Base.gameController().chips;
		for (int cell = 0; cell < r.cells.Length; cell++)
		{
			int row = cell / r.countColumns, col = cell % r.countColumns;
			char ch = rows[r.countRows - 1 - row][col];
			if (ch == '*')
				continue;
			GameObject old = r.cells[cell].curObjLayers[1];
			if (old != null)
				UnityEngine.Object.DestroyImmediate(old);
			// as dealt: each chip landed (datemove) before the move a test makes
			r.CreateChipInCell(chips[ch == '.' ? (col + 2 * (row % 2)) % 4 : ch - '0'], cell, 1, 0).GetComponent<ChipSimple>().datemove = Time.time;
		}
		Game.Frames(2);
	}

	static Cell C(Round r, int row, int col)
	{
		return r.cells[row * r.countColumns + col];
	}

	static void TapAt(Cell c)
	{
		TestGame.TapAt(c.cellx, c.celly);
	}

	/// <summary>Drags the chip at (row, col) onto (row2, col2), as the console's drag.</summary>
	static void Drag(Round r, int row, int col, int row2, int col2)
	{
		TestGame.Drag(row * r.countColumns + col, row2 * r.countColumns + col2);
	}

	/// <summary>Each row a reason a swap that would make a line of three is refused: a wall between
	/// the cells (level 5), the chip under ice (level 6), a chip that does not move (the hard box
	/// of level 9), cells diagonal or two apart (tap one, then the other). Nothing moves, no move is spent.</summary>
	[Theory]
	[InlineData(5, "....../....../....../....../..4.44/......", "drag", 1, 2, 1, 3)]
	[InlineData(6, "....../....../4...../4...../.4..../......", "drag", 1, 1, 1, 0)]
	[InlineData(9, "....../..4.../..4.../***4../******/......", "drag", 2, 3, 2, 2)]
	[InlineData(1, "...../...../...../...4./44...", "tap", 1, 3, 0, 2)]
	[InlineData(1, "...../...../...../...../44..4", "tap", 0, 4, 0, 2)]
	public void SwapIsRefused(int level, string board, string how, int row, int col, int row2, int col2)
	{
		Round r = TestGame.LoadLevel(level);
		Paint(r, board);
		GameObject a = C(r, row, col).curObjLayers[1], b = C(r, row2, col2).curObjLayers[1];
		int moves = Base.hudRound().GetCountMoves();
		if (how == "drag")
			Drag(r, row, col, row2, col2);
		else
		{
			TapAt(C(r, row, col));
			TapAt(C(r, row2, col2));
		}
		Game.Run("wait 1");
		Assert.Equal(moves, Base.hudRound().GetCountMoves());
		Assert.Same(a, C(r, row, col).curObjLayers[1]);
		Assert.Same(b, C(r, row2, col2).curObjLayers[1]);
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
	}

	/// <summary>The bonus a match leaves and its cell: exactly four in a line a plus on the cell the
	/// moved chip landed on (from level 3); an L or T a cross on the corner or joint (from level 5);
	/// five in a line a rainbow in the middle (from level 7). The same shapes before their level,
	/// and five in a line (not four), leave none.</summary>
	[Theory]
	[InlineData(3, "....../....../....../..4.../44.4..", 1, 2, 0, 2, TypeChip.ChipPlus, 0, 2)]
	[InlineData(3, "....../....../..4.../..4.../44.4..", 0, 3, 0, 2, TypeChip.None, -1, -1)]
	[InlineData(5, "....../....../.4..../.4..../4.4.../.4....", 0, 1, 1, 1, TypeChip.ChipCross, 1, 1)]
	[InlineData(5, "....../....../....../....../..4.../44.44.", 1, 2, 0, 2, TypeChip.None, -1, -1)]
	[InlineData(7, "....../..4.../..4.../...4../..4.../..4...", 2, 3, 2, 2, TypeChip.ChipRainbow, 2, 2)]
	public void MatchShapeLeavesItsBonus(int level, string board, int row, int col, int row2, int col2, TypeChip bonus, int brow, int bcol)
	{
		Round r = TestGame.LoadLevel(level);
		Paint(r, board);
		int moves = Base.hudRound().GetCountMoves();
		Drag(r, row, col, row2, col2);
		TypeChip made = TypeChip.None;
		int at = -1;
		for (int f = 0; f < 60 && at < 0; f++)
		{
			for (int c = 0; c < r.cells.Length && at < 0; c++)
				if (r.cells[c].curObjLayers[0] != null)
				{
					at = c;
					made = r.cells[c].curObjLayers[0].GetComponent<ChipBehaviour>().typeChip;
				}
			Game.Frames(1);
		}
		Assert.Equal(moves - 1, Base.hudRound().GetCountMoves());
		Assert.Equal(bonus, made);
		Assert.Equal(bonus == TypeChip.None ? -1 : brow * r.countColumns + bcol, at);
	}

	/// <summary>A wall stands midway between its two cells, and a match on one side of it only
	/// leaves it whole (one over both sides cracks it: the play test).</summary>
	[Fact]
	public void WallStandsWhenAMatchIsOnOneSideOnly()
	{
		Round r = TestGame.LoadLevel(5);
		Paint(r, "....../....../.4..../..4.../..4.../......");
		GameObject[] walls = new GameObject[r.walls.Length];
		for (int i = 0; i < walls.Length; i++)
		{
			walls[i] = r.walls[i].wallcur;
			Assert.Equal((r.cells[r.walls[i].cell1].cellx + r.cells[r.walls[i].cell2].cellx) / 2, walls[i].transform.position.x, 3);
			Assert.Equal(r.cells[r.walls[i].cell1].celly, walls[i].transform.position.y, 3);
		}
		int moves = Base.hudRound().GetCountMoves();
		Drag(r, 3, 1, 3, 2);
		Game.Run("wait 1");
		Assert.Equal(moves - 1, Base.hudRound().GetCountMoves());
		for (int i = 0; i < walls.Length; i++)
			Assert.Same(walls[i], r.walls[i].wallcur);
	}

	/// <summary>A level is dealt with a possible move and no ready line; the level's own chips
	/// (the hard ones of level 9) stay where it sets them.</summary>
	[Theory]
	[InlineData(3)]
	[InlineData(9)]
	public void DealtBoardHasAMoveAndNoLine(int level)
	{
		Round r = TestGame.LoadLevel(level);
		Assert.True(r.MatchesExists());
		Assert.Equal(0, Base.hudRound().GetScore());
		int n = r.countColumns;
		for (int i = 0; i < r.cells.Length; i++)
		{
			int t = r.GetSubTypeChip(i, 1);
			bool row = i % n < n - 2 && r.GetSubTypeChip(i + 1, 1) == t && r.GetSubTypeChip(i + 2, 1) == t;
			bool col = i + 2 * n < r.cells.Length && r.GetSubTypeChip(i + n, 1) == t && r.GetSubTypeChip(i + 2 * n, 1) == t;
			Assert.False(t > 0 && (row || col), "a line at cell " + i);
			GameObject set = Base.gameController().rounds[level - 1].GetComponent<Round>().cells[i].setObjLayers[1];
			if (set != null)
				Assert.Equal(set.name + "(Clone)", r.cells[i].curObjLayers[1].name);
		}
	}

	/// <summary>A board without a possible move (the base pattern) is shuffled, the same chips,
	/// into one with a move and no ready line, and play goes on without a match or a move spent.</summary>
	[Fact]
	public void BoardWithoutAMoveIsShuffled()
	{
		Round r = TestGame.LoadLevel(1);
		Paint(r, "...../...../...../...../.....");
		Assert.False(r.MatchesExists());
		int moves = Base.hudRound().GetCountMoves();
		int[] colours = new int[8];
		for (int i = 0; i < r.cells.Length; i++)
			colours[r.GetSubTypeChip(i, 1)]++;
		r.CheckNoMatches();
		Assert.Equal(Phases.Nomatches, Base.GamePhase);
		TestGame.Until(() => TestGame.Phase(Phases.WaitUser), 10);
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
		Assert.True(r.MatchesExists());
		Assert.Equal(0, Base.hudRound().GetScore());
		Assert.Equal(moves, Base.hudRound().GetCountMoves());
		for (int i = 0; i < r.cells.Length; i++)
			colours[r.GetSubTypeChip(i, 1)]--;
		Assert.All(colours, n => Assert.Equal(0, n));
		foreach (ChipSimple c in TestGame.All<ChipSimple>())
			c.isMovableChip = false; // no order of these chips gives a move: the shuffle still ends
		r.CheckNoMatches();
		Assert.Equal(Phases.Nomatches, Base.GamePhase);
	}

	/// <summary>The cells of a match sort newest move first, undated ones (0) before them, in the same
	/// order whichever order they come in.</summary>
	[Fact]
	public void MatchCellsSortNewestFirstUndatedBefore()
	{
		List<CellDate> a = new List<CellDate> { new CellDate(1, 5), new CellDate(2, 0), new CellDate(3, 7), new CellDate(4, 0) };
		List<CellDate> b = new List<CellDate>(a);
		b.Reverse();
		a.Sort();
		b.Sort();
		Assert.Equal(new float[] { 0, 0, 7, 5 }, a.ConvertAll(c => c.date));
		Assert.Equal(new float[] { 0, 0, 7, 5 }, b.ConvertAll(c => c.date));
		Assert.Equal(0, a[0].CompareTo(a[1]));
	}

	/// <summary>A bonus (or a boss's chip) goes only to a free cell whose chip moves, under no cover
	/// that does not (ice); the boss's first throw, two ice, with one such cell left places one and ends.</summary>
	[Fact]
	public void BonusCellIsFreeAndMovableAndABossThrowEndsWhenNoneIsLeft()
	{
		Round r = TestGame.LoadLevel(12);
		int last = r.cells.Length - 1;
		for (int c = 0; c < last; c++)
			r.cells[c].curObjLayers[0] = Base.gameController().movesparticle;
		GameObject ice = r.CreateChipInCell(r.bossThrowsSet[0].chips[0], last, 2, 0);
		Assert.False(r.ExistFreeCellBonus());
		UnityEngine.Object.DestroyImmediate(ice);
		r.cells[last].curObjLayers[2] = null;
		Assert.True(r.ExistFreeCellBonus());
		CharacterAnimBoss boss = TestGame.Obj("character_boss").GetComponent<CharacterAnimBoss>();
		System.Threading.Thread hit = new System.Threading.Thread(boss.BossHitEnd) { IsBackground = true };
		hit.Start();
		Assert.True(hit.Join(5000));
	}

	/// <summary>A line that the fall of a match makes is cleared too, in the same move: the chip of
	/// colour 5 above the first line drops into the gap beside two more.</summary>
	[Fact]
	public void CascadeIsClearedWithinTheSameMove()
	{
		Round r = TestGame.LoadLevel(1);
		Paint(r, "...../..5../..4../..4../55.4.");
		GameObject[] fives = { C(r, 0, 0).curObjLayers[1], C(r, 0, 1).curObjLayers[1], C(r, 3, 2).curObjLayers[1] };
		int moves = Base.hudRound().GetCountMoves();
		Drag(r, 0, 3, 0, 2);
		TestGame.Until(() => TestGame.Phase(Phases.WaitUser), 10);
		Assert.Equal(moves - 1, Base.hudRound().GetCountMoves());
		foreach (GameObject c in fives)
			Assert.Equal(-1, r.ChipInCell(c));
	}

	/// <summary>Cells are laid row by row from the bottom left (index = row * columns + column),
	/// centred on the level's object for odd and even counts; CellXY finds the cell within half a
	/// cell each way, -1 off the board; a neighbour off the board is -1.</summary>
	[Theory]
	[InlineData(1)]
	[InlineData(5)]
	public void CellsAreCentredAndFoundWithinHalfACell(int level)
	{
		Round r = TestGame.LoadLevel(level);
		int n = r.countColumns, last = r.cells.Length - 1;
		float w = r.cellWidthx() / 100, x = r.transform.position.x;
		Assert.Equal(x, (r.cells[0].cellx + r.cells[n - 1].cellx) / 2, 3);
		Assert.Equal(r.cells[0].cellx + w, r.cells[1].cellx, 3);
		Assert.Equal(r.cells[0].celly + w, r.cells[n].celly, 3);
		Cell c = r.cells[n + 1];
		Assert.Equal(n + 1, r.CellXY(new Vector3(c.cellx + 0.45f * w, c.celly - 0.45f * w, 0)));
		Assert.Equal(n + 2, r.CellXY(new Vector3(c.cellx + 0.55f * w, c.celly, 0)));
		Assert.Equal(-1, r.CellXY(new Vector3(r.cells[0].cellx - 0.55f * w, r.cells[0].celly, 0)));
		Assert.Equal(-1, r.CellXY(new Vector3(r.cells[last].cellx, r.cells[last].celly + 0.55f * w, 0)));
		Assert.Equal(-1, r.CellLeft(n));
		Assert.Equal(-1, r.CellRight(n - 1));
		Assert.Equal(-1, r.CellDown(1));
		Assert.Equal(-1, r.CellUp(last));
		Assert.Equal(n + 2, r.CellUpRight(1));
		Assert.Equal(-1, r.CellDownLeft(n));
	}
}
