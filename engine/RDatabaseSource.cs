/*
 * Feeds report rows from a SQL query over an ADO.NET connection. rsource_start builds the final
 * SQL: it prefixes SELECT * FROM to a bare table name, replaces [%name] placeholders, and appends
 * the report filter and a link filter taken from a parent source's current record; it then opens a
 * reader and records column names and types. rsource_nextRecord reads each row into Values for
 * rsource_getData; rsource_end closes the reader and rsource_finalize the connection. Values not
 * written into the SQL text are bound as command parameters, removed and rebuilt on each start.
 */
using System;
using System.Data;

namespace SELTANIA.RReport
{
	/// <summary> Data Source that uses a Sql Query to feed the report with data
	/// </summary>
	public class RDatabaseSource:RSource
	{
        
        /// <summary>
        /// Parallel arrays filled by openResultSet, one entry per result column; Cols is how many
        /// are in use and Values holds the current row.
        /// </summary>
        internal System.Type[] ColumnTypes;
        internal System.String[] ColumnNames;
        internal System.Object[] Values;
		internal int Cols = 0;
		
		internal System.String msSQL;
		internal System.String mFilterSQL = "";
		/// <summary>
		/// Parent source for linked reports: each fromFields name is read from it and compared with
		/// the matching toFields column of this query.
		/// </summary>
		internal RSource linkFrom;
		internal System.String[] fromFields;
		internal System.String[] toFields;
		internal Vector subTables = new Vector();
		
        System.Data.IDataReader rec;
        System.Data.IDbCommand st;
        System.Data.IDbConnection con;
		
		/// <summary>
		/// Room for 50 named parameters; a 51st distinct name in setParameter throws an index
		/// error.
		/// </summary>
		internal System.String[] parames = new System.String[50];
		internal System.String[] paramsV = new System.String[50];
		internal int paramCount = 0;
		public bool promptForParameters = false;
		public bool allowParameters = true; //for disabling Parameters
		/// <summary>
		/// Parameters added during the last start, kept so the next start can remove exactly those
		/// from the command.
		/// </summary>
		private System.Collections.ArrayList boundParameters = new System.Collections.ArrayList();
		
		public RDatabaseSource(System.String sql, System.Data.IDbConnection c, System.String conString)
		{
            // A new connection of the same type as c is created and opened with conString, so c
            // itself is not used; its type needs a public parameterless constructor.
            this.con = (System.Data.IDbConnection)System.Activator.CreateInstance(c.GetType());
            this.con.ConnectionString = conString;
            this.con.Open();
            this.st = this.con.CreateCommand();
            this.st.CommandText = sql;
            this.msSQL = sql;
		}
        
        public RDatabaseSource(IDbConnection pCon, IDbCommand pst)
		{
			con = pCon;
			st = pst;
			msSQL = pst.CommandText;
		}
		public void  setParameter(System.String param, System.String value)
		{
			for (int i = 0; i < paramCount; i++)
				if (parames[i].CompareTo(param) == 0)
				{
					paramsV[i] = value;
					return ;
				}
			
			parames[paramCount] = param;
			paramsV[paramCount] = value;
			paramCount++;
		}

		private System.String getParameterValue(System.String param)
		{
			for (int i = 0; i < paramCount; i++)
				if (parames[i].CompareTo(param) == 0)
					return paramsV[i];
			return null;
		}
		
		public void  setDBCommand(System.Data.IDbCommand oc)
		{
			st = oc;
		}
		
		public void  setSQL(System.String s)
		{
			msSQL = s;
		}
		
		private System.String repParameters(System.String s)
		{
			int next;
			int prev;
			
			// Each pass takes the next [% and the first ] after the resume point; the loop ends
			// when either is missing or the ] lies before the [%.
			prev = s.IndexOf("[%");
			next = s.IndexOf("]");
			
			while (prev >= 0 && next >= 0 && next > prev)
			{
				System.String paramName, currentvalue;
				
				paramName = s.Substring(prev + 2, next - (prev + 2));
				currentvalue = getParameterValue(paramName);
				
				// An unset parameter is asked for in a dialog only when promptForParameters is on;
				// a cancelled or unasked one stays in the text.
				if (currentvalue == null && promptForParameters)
				{
					ParamInput view = new ParamInput(paramName);
					view.ShowDialog();
					if (!view.cancelled)
						currentvalue = view.result;
					view = null;
				}
				
				int resume = next + 1;
				if (currentvalue != null)
				{
					// a parameter of the command, with the quotes that enclose the name; inside a longer text, the text's own quoting
					int from = prev, to = next + 1;
					System.String mark = currentvalue.Replace("'", "''");
					// An odd count of quotes before the placeholder means it is inside a literal.
					// Example: in name='[%N]' quotes enclose exactly the placeholder, so they are
					// swallowed and a bound parameter replaces '[%N]'; in 'abc [%N]' the value
					// goes inline with quotes doubled; in id=[%ID] it becomes a parameter such as
					// @p0.
					bool inText = s.Substring(0, prev).Split('\'').Length % 2 == 0;
					if (inText && to < s.Length && s[prev - 1] == '\'' && s[to] == '\'') { from--; to++; inText = false; }
					if (!inText) mark = addParameter(currentvalue);
					s = s.Substring(0, from) + mark + s.Substring(to);
					// Scanning resumes after the inserted text, so a value containing [% is not
					// taken as a placeholder.
					resume = from + mark.Length;
				}
				prev = s.IndexOf("[%", resume);
				next = s.IndexOf("]", resume);
			}
			
			return s;
		}
		
		// binds the value to the command and returns its place in the SQL text
		private System.String addParameter(System.Object value)
		{
			// Names are p plus the current parameter count, such as p0 then p1, and null becomes
			// DBNull. ODBC and OLE DB commands get a positional ?, command types named Oracle… get
			// :p0, others @p0.
			IDbDataParameter p = st.CreateParameter();
			p.ParameterName = "p" + st.Parameters.Count;
			p.Value = value == null ? System.DBNull.Value : value;
			st.Parameters.Add(p);
			boundParameters.Add(p);
			if (st is System.Data.Odbc.OdbcCommand || st is System.Data.OleDb.OleDbCommand)
				return "?";
			return (st.GetType().Name.StartsWith("Oracle") ? ":" : "@") + p.ParameterName;
		}
		
		public RSource getLinkSource()
		{
			return this.linkFrom;
		}
		
		public void  setLinkSource(RSource l)
		{
			this.linkFrom = l;
		}
		
		public System.String[] getFromFields()
		{
			return this.fromFields;
		}
		
		public System.String[] getToFields()
		{
			return this.toFields;
		}
		
		public void  setFromFields(System.String[] s)
		{
			this.fromFields = s;
		}
		
		public void  setToFields(System.String[] s)
		{
			this.toFields = s;
		}
		
		public System.String getFilter()
		{
			return this.mFilterSQL;
		}
		
		public void  setFilter(System.String s)
		{
			this.mFilterSQL = s;
		}
		
		public System.Object rsource_getData(System.String FieldName)
		{
			//Handle fields with table designator
			System.String noTableField = FieldName;
			// A name like orders.total is also tried as total; each column is compared
			// case-insensitively, full name first, and the first match wins, with null for no
			// match.
			int tableDesignator = FieldName.IndexOf(".");
			if (tableDesignator > 0)
				noTableField = FieldName.Substring(tableDesignator + 1);
			
			for (int i = 0; i < Cols; i++)
			{
				if (ColumnNames[i].Equals(FieldName, StringComparison.OrdinalIgnoreCase))
					return Values[i];
				if (ColumnNames[i].Equals(noTableField, StringComparison.OrdinalIgnoreCase))
					return Values[i];
			}
			return null;
		}
		
		private System.String addFilter(System.String pSQL, System.String filter)
		{
			System.String orderClause = "";
			
			System.String currentSQL = pSQL;
			// The filter goes before ORDER BY or GROUP BY, whichever comes first; keywords are
			// found by plain search of the upper-cased text, and a match at position 0 is ignored.
			// Example: in SELECT a FROM t GROUP BY a ORDER BY a the filter is inserted before
			// GROUP BY.
			int orderPos = currentSQL.ToUpper().IndexOf("ORDER BY");
			int groupPos = currentSQL.ToUpper().IndexOf("GROUP BY");
			int pos = orderPos;
			if (orderPos <= 0)
				pos = groupPos;
			if (groupPos > 0 && groupPos < orderPos)
				pos = groupPos;
			if (pos > 0)
			{
				orderClause = currentSQL.Substring(pos);
				currentSQL = currentSQL.Substring(0, pos); //Remove Order by clause before appending Filter
			}
			
			if (currentSQL.ToUpper().IndexOf("WHERE") > 0)
				return currentSQL + " AND " + filter + " " + orderClause;
			return currentSQL + " WHERE " + filter + " " + orderClause;
		}
		
		private System.String getLinkSQL()
		{
			if (fromFields == null)
				return "";
			if (toFields == null)
				return "";
			if (linkFrom == null)
				return "";
			
			System.String filter = "";
			
				// Pairs run to the shorter field list and are joined with AND. Strings get doubled
				// quotes, Double and Decimal use invariant culture, integers are written as they
				// are and booleans as -1 or 0, e.g. id=42 AND region='N''W'.
				for (int f = 0; f < fromFields.GetLength(0); f++)
				{
					if (toFields.GetLength(0) <= f)
					{
						break;
					}
					if (f > 0)
						filter += " AND ";
					filter += toFields[f] + "=";
					System.Object data = linkFrom.rsource_getData(fromFields[f]);
					if (data is System.String)
						filter += "'" + ((System.String) data).Replace("'", "''") + "'";
					if (data is System.Double)
						filter += ((System.Double) data).ToString(System.Globalization.CultureInfo.InvariantCulture);
					if (data is System.Decimal)
						filter += ((System.Decimal) data).ToString(System.Globalization.CultureInfo.InvariantCulture);
					if (data is System.Int32)
						filter += (System.Int32) data;
					if (data is System.Int16)
						filter += (System.Int16) data;
					if (data is System.Int64)
						filter += (System.Int64) data;
					if (data is System.Boolean)
					{
						if ((System.Boolean) data)
							filter += "-1";
						else
							filter += "0";
					}
					// Any other type, DateTime or null for example, is bound as a command
					// parameter instead.
					if (!(data is System.String || data is System.Double || data is System.Decimal || data is System.Int32 || data is System.Int16 || data is System.Int64 || data is System.Boolean))
						filter += addParameter(data);
				}
			return filter;
		}

        public bool rsource_start()
        {
            try
            {
                // Parameters bound by the previous start are removed first, since placeholders and
                // link values are bound again below.
                foreach (System.Object p in boundParameters)
                    st.Parameters.Remove(p);
                boundParameters.Clear();
                // A query not starting with SELECT is taken as a table name and msSQL itself is
                // rewritten, e.g. customers becomes SELECT * FROM customers.
                if (msSQL.ToUpper().Trim().IndexOf("SELECT ") != 0)
                    msSQL = "SELECT * FROM " + msSQL;

                System.String currentSQL = msSQL;

                // Placeholders are replaced before the filters are appended, so [% text in the
                // filter or link values is not substituted.
                if (allowParameters)
                    currentSQL = repParameters(currentSQL);

                if (mFilterSQL.Trim().Length > 0)
                    currentSQL = addFilter(currentSQL, mFilterSQL);

                System.String subQuery = getLinkSQL();

                if (subQuery.Trim().Length > 0)
                    currentSQL = addFilter(currentSQL, subQuery);

                System.Console.WriteLine("Executing: " + currentSQL);
                openResultSet(currentSQL);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Error running SQL:" + e.Message);
                return false;
            }

            return true;
        }
        internal void openResultSet(System.String sql)
        {
            // The reader closes the connection when it is closed, so a connection closed by an
            // earlier run is reopened here.
            if (st.Connection.State != ConnectionState.Open)
                st.Connection.Open();
            st.CommandText = sql;

            rec = st.ExecuteReader(CommandBehavior.CloseConnection);

            // Each schema row describes one result column; a DbType DataType is mapped to a CLR
            // type, with unlisted kinds taken as String.
            DataTable table = rec.GetSchemaTable();
            //Iterate through the rows and columns of the Table
            DataRowCollection rows = table.Rows;
            ColumnNames = new String[rows.Count];
            Values = new Object[rows.Count];
            ColumnTypes = new Type[rows.Count];
            int i = 0;
            Cols = 0;
            foreach (DataRow row in rows)
            {
                if (row["DataType"] is Type)
                    ColumnTypes[i] = (Type)row["DataType"];

                if (row["DataType"] is DbType)
                {
                    DbType dbType = (DbType)row["DataType"];


                    ColumnTypes[i] = typeof(String);
                   
                    if (dbType == DbType.Boolean)
                        ColumnTypes[i] = typeof(Boolean);
                    if (dbType == DbType.Int32)
                        ColumnTypes[i] = typeof(Int32);
                    if (dbType == DbType.UInt32)
                        ColumnTypes[i] = typeof(UInt32);
                    if (dbType == DbType.Int64)
                        ColumnTypes[i] = typeof(Int64);
                    if (dbType == DbType.Byte)
                        ColumnTypes[i] = typeof(byte);
                    if (dbType == DbType.Int16)
                        ColumnTypes[i] = typeof(Int16);
                    if (dbType == DbType.UInt16)
                        ColumnTypes[i] = typeof(UInt16);
                    if (dbType == DbType.Double)
                        ColumnTypes[i] = typeof(Double);
                    if (dbType == DbType.Decimal)
                        ColumnTypes[i] = typeof(Decimal);
                    if (dbType == DbType.DateTime)
                        ColumnTypes[i] = typeof(DateTime);
                }

                ColumnNames[i] = (String)row["ColumnName"];
                i++;
                Cols++;
            }
        }
		
		public bool rsource_nextRecord()
		{
			System.Object val;
			bool ret;
			
			try
			{
				ret = rec.Read();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				ret = false; //Returns false if reading has finished, or a problem has arised
			}

            if (!ret)
                return false;

            for (int i = 0; i < Cols; i++)
            {
                val = null;

                try
                {
                    // The getter is chosen by text in the column type name, later checks
                    // overwriting earlier ones; UInt32 and UInt16 also match INT32 and INT16.
                    // DBNull gives null, unlisted types use GetValue, and a failing column becomes
                    // null without stopping the row.
                    if (this.ColumnTypes[i].Name.ToUpper().IndexOf("BOOLEAN") >= 0 && !this.rec.IsDBNull(i))
                        val = this.rec.GetBoolean(i);
                
                    if ((this.ColumnTypes[i].Name.ToUpper().IndexOf("INT32") >= 0 || this.ColumnTypes[i].Name.ToUpper().IndexOf("UINT32") >= 0) && !this.rec.IsDBNull(i))
                        val = this.rec.GetInt32(i);
                
                    if (this.ColumnTypes[i].Name.ToUpper().IndexOf("INT64") >= 0 && !this.rec.IsDBNull(i))
                        val = this.rec.GetInt64(i);
                
                    if ((this.ColumnTypes[i].Name.ToUpper().IndexOf("INT16") >= 0 || this.ColumnTypes[i].Name.ToUpper().IndexOf("UINT16") >= 0) && !this.rec.IsDBNull(i))
                        val = this.rec.GetInt16(i);
                
                    if (this.ColumnTypes[i].Name.ToUpper().IndexOf("DOUBLE") >= 0 && !this.rec.IsDBNull(i))
                        val = this.rec.GetDouble(i);

                    if (this.ColumnTypes[i].Name.ToUpper().IndexOf("DECIMAL") >= 0 && !this.rec.IsDBNull(i))
                        val = this.rec.GetDecimal(i);
                    
                    if (this.ColumnTypes[i].Name.ToUpper().IndexOf("DATETIME") >= 0 && !this.rec.IsDBNull(i))
                        val = this.rec.GetDateTime(i);
                    
                    if (val == null && !this.rec.IsDBNull(i))
                        val = this.rec.GetValue(i);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    val = null;
                }

                this.Values[i] = val;
			}
						
			return true;
		}
		
		public void  rsource_end()
		{
			try
			{
				rec.Close();
				rec = null;
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e.Message);
			}
			rec = null;
		}
		
		public void  rsource_finalize()
		{
			try
			{
				// Only an open connection is closed; the reference is dropped unless Close throws.
				if (con != null && con.State == System.Data.ConnectionState.Open)
					con.Close();
				con = null;
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
	}
}
