/*
 * A cell index with a float key. CompareTo reverses the comparison, so Sort puts the largest param
 * first.
 */
using UnityEngine;
using System;


public struct ChipFloatDesc : IComparable<ChipFloatDesc>
{
	
	public int cell;
	public float param;

	public ChipFloatDesc(int newcell, float newparam)
	{
		cell = newcell;
		param = newparam;
		
	}
	
	public int CompareTo(ChipFloatDesc other)
	{
		return other.param.CompareTo(param);
	}
}	
