/*
 * Stores distinct cell indexes in insertion order; AddToCells skips repeats and ComboCellContains
 * scans the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombinationMatch
{

	public List<int> cells = new List<int>();

	public void AddToCells(int cell)
	{
		if (!cells.Contains(cell))
		{
			cells.Add(cell);
		}
	}
	
	public bool ComboCellContains(int cell)
	{
		foreach (int cl in cells)
		{
			if (cl == cell)
			{
				return true;
			}
		}
		return false;
	}

}
