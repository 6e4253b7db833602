using UnityEngine;
using System;


    /// <summary>
    /// Board cell paired with a time value; sorts by date descending.
    /// </summary>
    public struct CellDate : IComparable<CellDate>
	{
		public int cell;
		public float date;

		public CellDate(int newcell ,float newdate )
		{
			cell = newcell;
			date = newdate;
			
		}

		public int CompareTo(CellDate other)
		{
			// Any other with date 0 makes this compare as greater, so dateless entries go first;
			// this is not symmetric when both are 0.
			if (other.date == 0)
			{
				return 1;
			}
			return other.date.CompareTo(date);
		}
	}
