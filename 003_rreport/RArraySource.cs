/*
 * Serves a two-dimensional object array as a record source. A cursor walks the rows, and fields
 * are read by column name. When a link source and both key-field lists are set, a row is skipped
 * unless its toFields values equal the linked source's current fromFields values. Call
 * rsource_start, then rsource_nextRecord until it returns false, reading fields in between.
 */
using System;

namespace SELTANIA.RReport
{
	public class RArraySource : RSource
	{
		private string[] ColumnNames;
		private object[,] Values;
		private int Rows = 0;
		private int Cols = 0;
		private int currentRow = -1;
		private RSource linkFrom = null;
		private string[] fromFields = null;
		private string[] toFields = null;

		public RArraySource(string[] names, object[,] val) 
		{
			setData(names, val);
		}

		public void setData(string[] names, object[,] val)
		{
			ColumnNames = names;
			// Cols comes from names and Rows from the first dimension of val, so column i of val
			// is read under names[i]. The cursor is not reset here; rsource_start does that.
			Cols = names.GetLength(0);
			Values = val;
			Rows = val.GetLength(0);
		}

		public object rsource_getData(string FieldName)
		{
			for (int i=0; i<Cols; i++)
			{
				if (ColumnNames[i].CompareTo(FieldName) == 0)
				{
					// currentRow must point at a row, so read fields only after rsource_nextRecord
					// has returned true. A name that matches no column returns null.
					return Values[currentRow, i];
				}
			}
			return null;
		}

		public bool rsource_nextRecord()
		{
			// Rows that fail the link check are skipped. Once the rows run out it returns false
			// and leaves the cursor on the last row.
			while (currentRow <Rows-1)
			{
				currentRow++;
				if (checkForeignKey()) 
					return true;
			}
			return false;
		}

		private bool checkForeignKey()
		{
			if (fromFields == null) 
				return true;
			
			if (toFields == null) 
				return true;

			if (linkFrom == null) 
				return true;

			for (int i=0; i<fromFields.GetLength(0); i++)
			{
				if (toFields.GetLength(0) <= i) 
					break;

				object obj1 = linkFrom.rsource_getData(fromFields[i]);
				object obj2 = rsource_getData(toFields[i]);

				// Object.Equals treats two nulls as equal, but a boxed int 5 and a boxed long 5 as
				// different.
				if (!Object.Equals(obj1, obj2))  return false;
			}
			return true;
		}

		public bool rsource_start()
		{
			currentRow = -1;
			return true;
		}

		public void rsource_end()
		{
		}

		public RSource getLinkSource()
		{
			return linkFrom;
		}

		public void setLinkSource(RSource l)
		{
			linkFrom = l;
		}

		public string[] getFromFields()
		{
			return fromFields;
		}
		
		public string[] getToFields()
		{
			return toFields;
		}
	
		public void setFromFields(string[] s)
		{
			fromFields = s;
		}
		
		public void setToFields(string[] s)
		{
			toFields = s;
		}

		public void setParameter(string param, string value)
		{
		}

		public void rsource_finalize()
		{
		}
    }
}
