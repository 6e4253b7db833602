/*
 * Describes one matched group of board cells. FillCombo derives the bonus positions, neighbour
 * cells and wrap cell, passes effects to neighbour chips and cracks enclosed walls.
 * AddBonusesChips and CreateCountChips act on the lists FillCombo built, so they must run after
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combination {

	public List<CellDate> cells = new List<CellDate>();
	public bool isInTask;
	public List<int> cellsplus = new List<int>();
	public List<int> cellscross = new List<int>();
	public List<int> cellsrainbow = new List<int>();
	public List<int> cellsnear = new List<int>();
	public List<int> cellssortnum = new List<int>();
	public int countcombochips;
	public int cellwrap = -1;

	private List<float> cellsposx = new List<float>();
	private List<float> cellsposy = new List<float>();

	private TypeChip typ;
	private int subtyp;

	/// <summary>
	/// These initializers run at construction, so a "round"-tagged object and a GameController must
	/// be in the scene, or constructing a Combination throws.
	/// </summary>
	private Round currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
	private GameController gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();

	/// <summary>
	/// initcombo reads the type from cells[0] before AddBonusLayerSwapFill sorts the list.
	/// CheckWrap runs last because it needs the sorted first cell and cellscross.
	/// </summary>
	public void FillCombo(bool swap)
	{
		initcombo();

		AddBonusLayerSwapFill(swap);
		AddBonusesToChipsNear();
		CheckInTask();
		CrackWalls();
		CheckWrap(swap);
	}


	/// <summary>
	/// cells must be non-empty, and its first cell must hold a layer-1 chip with a ChipBehaviour.
	/// </summary>
	private void initcombo()
	{
		typ = currentRound.cells[cells[0].cell].curObjLayers[1].GetComponent<ChipBehaviour>().typeChip;
		subtyp = currentRound.cells[cells[0].cell].curObjLayers[1].GetComponent<ChipBehaviour>().SubtypeChip; 
	}

	private void CheckInTask()
	{
		isInTask = currentRound.SubtypeInTasks(subtyp);
	}

    /// <summary>
    /// Bonus kinds unlock by round: plus from round 3, cross from 5 and rainbow from 7, using
    /// bonusLayer indexes 0, 2 and 1. Cells whose layer 0 is already occupied are skipped, and each
    /// new bonus links back to this combo.
    /// </summary>
    public void AddBonusesChips()
	{
		if (Base.curRound >= 3)
		{
			foreach (int cell in cellsplus)
			{
				if (currentRound.cells[cell].curObjLayers[0] == null)
				{
                    GameObject objbon = currentRound.CreateChipInCell(gamecontroller.bonusLayer[0], cell, 0, 0.0f); 
                    objbon.GetComponent<ChipBehaviour>().combo = this;
				}
			}
		}
		if (Base.curRound >= 5)
		{
			foreach (int cell in cellscross)
			{
				if (currentRound.cells[cell].curObjLayers[0] == null)
				{
                    GameObject objbon = currentRound.CreateChipInCell(gamecontroller.bonusLayer[2], cell, 0, 0.0f);
					objbon.GetComponent<ChipBehaviour>().combo = this;
				}
			}
		}
		if (Base.curRound >= 7)
		{
			foreach (int cell in cellsrainbow)
			{
				if (currentRound.cells[cell].curObjLayers[0] == null)
				{
                    GameObject objbon = currentRound.CreateChipInCell(gamecontroller.bonusLayer[1], cell, 0, 0.0f);
					objbon.GetComponent<ChipBehaviour>().combo = this;
				}
			}
		}
	}

	/// <summary>
	/// Sorting by CellDate.CompareTo puts entries with date 0 first and the rest by date
	/// descending. The loop then records positions, sums chip counts and tests neighbours one and
	/// two steps away.
	/// </summary>
	private void AddBonusLayerSwapFill(bool swap)
	{
		cells.Sort();
		foreach(CellDate cell in cells)
		{
			cellssortnum.Add(cell.cell);

			cellsposx.Add(currentRound.CellX(cell.cell));
			cellsposy.Add(currentRound.CellY(cell.cell));
			countcombochips += currentRound.cells[cell.cell].curObjLayers[1].GetComponent<ChipBehaviour>().GetCountChip();

			int up = currentRound.CellUp(cell.cell);
			int down = currentRound.CellDown(cell.cell);
			int left = currentRound.CellLeft(cell.cell);
			int right = currentRound.CellRight(cell.cell);


			bool cellup = ComboCellContains(up);
			bool celldown = ComboCellContains(down);
			bool cellleft = ComboCellContains(left);
			bool cellright = ComboCellContains(right);
			bool cellup2 = ComboCellContains(currentRound.CellUp(currentRound.CellUp(cell.cell)));
			bool celldown2 = ComboCellContains(currentRound.CellDown(currentRound.CellDown(cell.cell)));
			bool cellleft2 = ComboCellContains(currentRound.CellLeft(currentRound.CellLeft(cell.cell)));
			bool cellright2 = ComboCellContains(currentRound.CellRight(currentRound.CellRight(cell.cell)));

			//rainbow
			if ((cellup && cellup2 && celldown && celldown2) || (cellleft && cellleft2 && cellright && cellright2))
			{
				// A cell with two combo cells on both sides along one axis is the middle of a
				// straight five; at most two such cells are kept.
				if (!cellsrainbow.Contains(cell.cell) && cellsrainbow.Count < 2)
				{
					cellsrainbow.Add(cell.cell);
				}
			}
			//cross
			if((cellup && cellup2 && cellleft && cellleft2)||(celldown && celldown2 && cellleft && cellleft2)
				||(cellup && cellup2 && cellright && cellright2)||(celldown && celldown2 && cellright && cellright2)
				||(cellup && celldown && cellleft && cellright)||(cellup && cellup2 && cellleft && cellright)
				||(cellup && celldown && cellleft && cellleft2)||(cellup && celldown && cellright && cellright2)
				||(celldown && celldown2 && cellleft && cellright))
			{
				// These patterns cover L corners and T shapes; at most two cross cells are kept.
				if (!cellscross.Contains(cell.cell) && cellscross.Count < 2 )
				{
					cellscross.Add(cell.cell);
				}
			}
			//add
			if(!cellup && !cellsnear.Contains(up) && up >= 0)
			{
				// Neighbours outside the combo are collected once each, and negative indexes are
				// dropped.
				cellsnear.Add(up);
			}
			if (!celldown && !cellsnear.Contains(down) && down >= 0)
			{
				cellsnear.Add(down);
			}
			if (!cellleft && !cellsnear.Contains(left) && left >= 0)
			{
				cellsnear.Add(left);
			}
			if (!cellright && !cellsnear.Contains(right) && right >= 0)
			{
				cellsnear.Add(right);
			}
		}

		//plus
		if (cells.Count == 4)
		{
			// A plus bonus is added only when exactly four cells match, on the first cell after
			// sorting.
			cellsplus.Add(cells[0].cell);
		}

		// Re-sorts cellssortnum numerically, independent of the date order used above.
		cellssortnum.Sort();
	}

	
	public bool ComboCellContains(int cell)
	{
		foreach (CellDate cd in cells)
		{
			if (cd.cell == cell)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each neighbouring chip receives this combo's type and subtype; empty neighbours are skipped.
	/// </summary>
	public void AddBonusesToChipsNear()
	{
		foreach (int cell in cellsnear)
		{
			GameObject chip = currentRound.cells[cell].curObjLayers[1];
			if (chip != null)
			{
				chip.GetComponent<ChipBehaviour>().AddNearActionChip(typ, subtyp);
			}
		}
	}

	/// <summary>
	/// A wall cracks only if both of its cells are in the combo and its wall object still exists.
	/// </summary>
	private void CrackWalls()
	{
		for (int i = 0; i < currentRound.walls.Length; i++)
		{
			if (ComboCellContains(currentRound.walls[i].cell1) && ComboCellContains(currentRound.walls[i].cell2) && currentRound.walls[i].wallcur != null)
			{
                currentRound.walls[i].wallcur.GetComponent<ChipWall>().DeleteChip();
			}
		}
	}

	/// <summary>
	/// Applies only when the first sorted cell holds a ChipWrap. A swap uses that cell; otherwise
	/// the first cross cell is used if there is one, else the first cell. cellwrap stays -1 in
	/// every other case.
	/// </summary>
	private void CheckWrap(bool swap)
	{
		if(cells.Count > 0)
		{
			if (currentRound.cells[cells[0].cell].curObjLayers[1].GetComponent<ChipBehaviour>().typeChip 
			    == TypeChip.ChipWrap){
				if (swap)
				{
					cellwrap = cells[0].cell;
				}
				else if (cellscross.Count > 0)
				{
					cellwrap = cellscross[0];
				}
				else
				{
					cellwrap = cells[0].cell;
				}
			}
		}
		
	}

	/// <summary>
	/// Places the text at the centre of the combo's bounding box, so x values 1, 2 and 3 give 2. It
	/// needs the position lists filled by FillCombo, and empty lists throw.
	/// </summary>
	public void CreateCountChips()
	{
		cellsposx.Sort();
		cellsposy.Sort();
		float xbegin = cellsposx[0];
		float xend = cellsposx[cellsposx.Count-1];
		float ybegin = cellsposy[0];
		float yend = cellsposy[cellsposy.Count - 1];

		float newx = xbegin == xend ? xbegin : xbegin + (xend - xbegin)/2;
		float newy = ybegin == yend ? ybegin : ybegin + (yend - ybegin) / 2;

		GameObject combcountchip = Object.Instantiate(gamecontroller.combo_count_chip_text, 
            new Vector3(newx, newy, Base.zLayer(5)), Quaternion.identity) as GameObject;
		combcountchip.GetComponent<ComboCountChips>().SetCountComboChips(countcombochips);
		combcountchip.transform.parent = currentRound.transform;
	}
}
