using System;
using UnityEngine;

/// <summary>Score thresholds of a round's 1, 2 and 3 stars.</summary>
[Serializable]
public class Grid {
	public int star1;
	public int star2;
	public int star3;
}

/// <summary>A round's goal: chips like the task prefab, count of them.</summary>
[Serializable]
public class Tasks {
	public GameObject task;
	public int count;
}

/// <summary>A wall prefab between two neighbouring cells; wallcur is the live one.</summary>
[Serializable]
public class Wall {
	public GameObject wall;
	public int cell1;
	public int cell2;
	public GameObject wallcur;
}

/// <summary>The chips of one boss throw.</summary>
[Serializable]
public class BossThrow {
	public GameObject[] chips;
}
