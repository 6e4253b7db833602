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
			// Dateless entries (date 0) go first, and two of them are equal.
			if (other.date == 0 || date == 0)
			{
				return date == other.date ? 0 : (other.date == 0 ? 1 : -1);
			}
			return other.date.CompareTo(date);
		}
	}
