using System;

namespace SELTANIA.RReport
{
    /// <summary>
    /// Source that takes its information from an array of objects.
    /// </summary>
    public class RArraySource : RSource
    {
        private String[] ColumnNames;
        private Object[,] Values;
        private int Rows, Cols;
        /// <summary>
        /// -1 means before the first row. rsource_nextRecord must run before rsource_getData, or
        /// the array index -1 throws.
        /// </summary>
        private int currentRow = -1;

        private RSource linkFrom;
        private String[] fromFields;
        private String[] toFields;

        public RArraySource(String[] names, Object[,] val)
        {
            setData(names, val);
        }

        /// <summary>
        /// Set source data from an string array contining column names and an object 
        /// that contains all data rows.
        /// </summary>
        /// <param name="names"> Column Names</param>
        /// <param name="val"> Row data</param>
        public void setData(String[] names, Object[,] val)
        {
            ColumnNames = names;
            // The column count comes from names, not from val. A name past val's second dimension
            // throws when fetched.
            Cols = names.GetLength(0);
            Values = val;
            Rows = val.GetLength(0);
        }

        /// <summary>
        /// Interface method from RSource.
        /// </summary>
        /// <param name="FieldName"> Column Name to fetch </param>
        /// <returns></returns>
        public Object rsource_getData(String FieldName)
        {
            for (int i = 0; i < Cols; i++)
            {
                // Case-sensitive, culture-aware comparison, and the first matching column wins. An
                // unknown name returns null, the same as a stored null.
                if (ColumnNames[i].CompareTo(FieldName) == 0)
                {
                    return Values[currentRow, i];
                }
            }
            return null;
        }

        public bool rsource_nextRecord()
        {
            // Rows whose key does not match are skipped. For example, with 3 rows where rows 0 and
            // 2 match, calls land on row 0, then row 2, then return false.
            while (currentRow < Rows - 1)
            {
                currentRow++;
                if (checkForeignKey()) return true;
            }
            return false;
        }

        /// <summary>
        /// True if the foreign key condition is true and it is
        /// must be evaluated on query browse, false otherwise 
        /// (to be evaluated returns true).
        /// </summary>
        /// <returns> If the foreign key match or not. </returns>
        private bool checkForeignKey()
        {
            // If any of the three link settings is missing, no filtering happens and every row
            // passes.
            if (fromFields == null) return true;
            if (toFields == null) return true;
            if (linkFrom == null) return true;


            //Test the foreign key
            for (int i = 0; i < fromFields.GetLength(0); i++)
            {
                // Only pairs up to the shorter of the two arrays are compared; extra fields are
                // ignored.
                if (toFields.GetLength(0) <= i) break; //The link can't be tested

                Object foreignKey = linkFrom.rsource_getData(fromFields[i]);
                Object thisKey = rsource_getData(toFields[i]);

                // Object.Equals on boxed values also checks the type, so an int 1 and a long 1 do
                // not match.
                if (!Object.Equals(foreignKey, thisKey))
                    return false;
            }
            return true;
        }

        public bool rsource_start()
        {
            // Rewinds so the next rsource_nextRecord returns the first matching row again.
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
            this.linkFrom = l;
        }

        public String[] getFromFields()
        {
            return fromFields;
        }

        public String[] getToFields()
        {
            return toFields;
        }

        public void setFromFields(String[] s)
        {
            this.fromFields = s;
        }

        public void setToFields(String[] s)
        {
            this.toFields = s;
        }

        public void setParameter(String param, String value)
        {

        }

        public void rsource_finalize()
        {
        }
    }
}
