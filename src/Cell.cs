/*
 * State of one board cell: in, out and empty flags, a state enum, and three object layers.
 * Combination reads layer 1 as the chip and layer 0 as the bonus slot. NonSerialized fields exist
 * only at runtime.
 */
using UnityEngine;
using System;

[Serializable]
public class Cell
{

	public bool cellIn;
	public bool cellOut;
	public bool empty;
	public UnityEngine.GameObject[] setObjLayers = new UnityEngine.GameObject[3];

	public UnityEngine.GameObject[] curObjLayers = new UnityEngine.GameObject[3];
	

	public fieldEnum stateCell;
	[NonSerialized]
	public UnityEngine.GameObject field;

	[NonSerialized]
	public bool wall;
	[NonSerialized]
	public float cellx;
	[NonSerialized]
	public float celly;
	[NonSerialized]
	public int column;
	[NonSerialized]
	public int row;

	[Serializable]
	public enum fieldEnum
	{
		Active,
		Clear,
		Block
	}
}
