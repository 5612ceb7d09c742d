/*
 * Runs a SQL query over an ADO.NET connection and serves the result one row at a time, as a report
 * data source that can be filtered, given named parameters and linked to a master source.
 * rsource_start builds the final SQL: it adds a SELECT prefix, replaces [%name] markers, then adds
 * the filter and then the link condition taken from the master's current row. openResultSet then
 * reads the column schema, rsource_nextRecord fills Values row by row, and rsource_getData looks
 * fields up in them. Values bound to the shared command are tracked so the next start removes
 * them. Call rsource_end after each pass and rsource_finalize at the end.
 */
namespace SELTANIA.RReport
{
	using System;
	using System.Data;

	public class RDatabaseSource : RSource
	{
		/// <summary>
		/// Column metadata and the current row, filled by openResultSet and rsource_nextRecord;
		/// Cols is the number of valid entries in each array.
		/// </summary>
		internal Type[] ColumnTypes;
		internal String[] ColumnNames;
		internal Object[] Values;
		internal int Cols = 0;

		/// <summary>
		/// Extra condition added to the WHERE clause at each start; empty or blank means none.
		/// </summary>
		internal string mFilterSQL = "";
		internal string msSQL;
		/// <summary>
		/// Master source and field pairs: fromFields[i] is read from linkFrom's current row and
		/// compared with column toFields[i] of this query.
		/// </summary>
		internal RSource linkFrom;
		internal string[] fromFields;
		internal string[] toFields;
		internal Vector subTables = new Vector();
		private IDataReader rec;
		private IDbCommand st;
		private IDbConnection con;	

		/// <summary>
		/// Parallel name and value lists of at most 50 entries each; paramCount is the number in
		/// use, and the arrays are never grown.
		/// </summary>
		internal String[] parames = new String[50]; //for storing parameter names
		internal String[] paramsV = new String[50]; //for storing parameter values
		internal int paramCount = 0;

		public bool promptForParameters = false;
		public bool allowParameters = true;
		/// <summary>
		/// Parameters this source added to st, so the next rsource_start can take them off the
		/// command again.
		/// </summary>
		private System.Collections.ArrayList boundParameters = new System.Collections.ArrayList();
		
		public RDatabaseSource(String sql,IDbConnection c,String conString)
		{
			// Opens a new connection of the same provider type as c, so c itself is used only for
			// its type.
			con = (IDbConnection)System.Activator.CreateInstance(c.GetType());
			con.ConnectionString = conString;
			con.Open();
			st = con.CreateCommand();
			st.CommandText = sql;
			msSQL = sql;
		}

		/// <summary>
		/// Uses the caller's connection and command as given; the command's text is later
		/// overwritten with the SQL built by rsource_start.
		/// </summary>
		public RDatabaseSource(IDbConnection c,IDbCommand pst)
		{
			con = c;
			st = pst;
			msSQL = pst.CommandText;
		}

		/// <summary>
		/// If the name is already present (case-sensitive CompareTo match), its value is replaced;
		/// otherwise the pair is appended.
		/// </summary>
		public void setParameter(string param,string value)
		{
			for (int a = 0;a<paramCount;a++)
			{
				if (parames[a].CompareTo(param) == 0)
				{
					paramsV[a] = value;
					return;
				}
			}
			parames[paramCount] = param;
			paramsV[paramCount] = value;
			paramCount++;
			return;
		}

		/// <summary>
		/// Returns null when the name was never set, which lets repParameters fall back to
		/// prompting.
		/// </summary>
		private String getParameterValue(string param)
		{
			for (int a = 0;a<paramCount;a++)
			{
				if (parames[a].CompareTo(param) == 0)
				{
					return paramsV[a];
				}
			}
			return null;
		}

		public void setDBCommand(IDbCommand oc)
		{
			st = oc;
		}

		public void setSQL(String s)
		{
			msSQL = s;
		}

		/// <summary>
		/// Replaces each [%name] marker with its set value, or with the answer to a prompt when
		/// promptForParameters is on. A marker with no value and no answer stays as written.
		/// Prompted answers are not stored, so a repeated marker prompts again. Scanning resumes
		/// after each inserted value, so a value that contains [% is not expanded.
		/// </summary>
		private String repParameters(String s)
		{
			int start = s.IndexOf("[%");
			int end = s.IndexOf("]");

			while ((start >= 0)&&(end >= 0) && (end > start))
			{
				String par=s.Substring(start+2,end-start-2);
				String res=getParameterValue(par);
				if (res==null)
				{
					if (promptForParameters == true)
					{
						ParamInput pi = new ParamInput(par);
						pi.ShowDialog();
						if (pi.cancelled == false) res = pi.result;
						pi = null;
					} 
				}

				int resume = end+1;
				if (res!=null)
				{
					// a parameter of the command, with the quotes that enclose the name; inside a longer text, the text's own quoting
					int from = start, to = end+1;
					String mark = res.Replace("'","''");
					// An even number of parts means an odd number of quotes before the marker, so
					// the marker sits inside a string literal.
					bool inText = s.Substring(0,start).Split('\'').Length%2 == 0;
					// Example: name='[%N]' with N=O'Brien has one quote before the marker and a
					// quote on each side of it, so both quotes are taken in and the result is
					// name=@p0 with the value bound. In LIKE '%[%N]%' the value is instead written
					// in place as %O''Brien%.
					if (inText && to<s.Length && s[start-1]=='\'' && s[to]=='\'') { from--; to++; inText = false; }
					if (!inText) mark = addParameter(res);
					s=s.Substring(0,from)+mark+s.Substring(to);
					resume = from+mark.Length;
				}
				// Both searches restart at resume; the loop ends when either marker is missing or
				// the next ] comes before the next [%.
				start=s.IndexOf("[%",resume);
				end=s.IndexOf("]",resume);
			}
			return s;
		}

		// binds the value to the command and returns its place in the SQL text
		private String addParameter(Object value)
		{
			// Names run p0, p1 and so on, by the command's current parameter count; a null value
			// is bound as DBNull.
			IDbDataParameter p = st.CreateParameter();
			p.ParameterName = "p"+st.Parameters.Count;
			p.Value = value==null ? DBNull.Value : value;
			st.Parameters.Add(p);
			boundParameters.Add(p);
			// ODBC and OLE DB take positional ? markers, so their values must appear in the SQL in
			// the order they were added. Commands whose type name starts with Oracle use :name,
			// and all others use @name.
			if (st is System.Data.Odbc.OdbcCommand || st is System.Data.OleDb.OleDbCommand) return "?";
			return (st.GetType().Name.StartsWith("Oracle") ? ":" : "@")+p.ParameterName;
		}

		public RSource getLinkSource()
		{
			return linkFrom;
		}

		public void setLinkSource(RSource l)
		{
			linkFrom = l;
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
			fromFields = s;
		}

		public void setToFields(String[] s)
		{
			toFields = s;
		}

		public String getFilter()
		{
			return mFilterSQL;
		}

		public void setFilter(String s)
		{
			mFilterSQL = s;
		}
	
		/// <summary>
		/// Compares case-insensitively against both the full name and the part after the first dot,
		/// column by column, so ORDERS.ID finds a column named ID. Returns null when nothing
		/// matches, before any result is open (Cols 0), or for a DB null value.
		/// </summary>
		public Object rsource_getData(String FieldName)
		{
			String sFieldOld = FieldName;
			int a = FieldName.IndexOf(".");
			if (a > 0) sFieldOld = FieldName.Substring(a+1);

			for (int b =0;b<Cols;b++)
			{
				if (ColumnNames[b].ToUpper().Equals(FieldName.ToUpper()))
					return  Values[b];
				if (ColumnNames[b].ToUpper().Equals(sFieldOld.ToUpper()))
					return Values[b];
			}
			return null;
		}

		/// <summary>
		/// Inserts the filter before the first ORDER BY or GROUP BY and joins it with AND when
		/// WHERE appears in the leading part, otherwise with WHERE. Example: SELECT * FROM T ORDER
		/// BY A with X=1 gives SELECT * FROM T  WHERE X=1 ORDER BY A.
		/// </summary>
		private String addFilter(String pSQL,String filter)
		{
			String orderby="";
			String group = pSQL;

			int classp=group.ToUpper().IndexOf("ORDER BY");
			int classp2 =group.ToUpper().IndexOf("GROUP BY");
			
			// A keyword position of 0 or -1 counts as absent; when both keywords are present, the
			// earlier one is chosen.
			int classp3=classp;
			if (classp<=0) classp3=classp2;
			if ((classp2>0) && (classp2<classp)) classp3 =classp2;
			if (classp3>0)
			{
				orderby=group.Substring(classp3);
				group=group.Substring(0,classp3);
			}
			
			if (group.ToUpper().IndexOf("WHERE")>0)
			{
				return group+" AND "+filter+" "+orderby;
			}
			else
			{
				return group+" WHERE "+filter+" "+orderby;
			}
		}

		/// <summary>
		/// Builds to=value conditions joined by AND from the master's current row, pairing fields
		/// only up to the shorter array. Returns empty when any link part is unset.
		/// </summary>
		private String getLinkSQL()
		{
			if (fromFields==null) return "";
			if (toFields==null) return "";
			if (linkFrom==null) return "";

			String data = "";
			for (int a = 0;a<fromFields.GetLength(0);a++)
			{
				if (toFields.GetLength(0)<=a) break;
				if (a>0) data = data + " AND ";
				data = data + toFields[a]+"=";

				Object value = linkFrom.rsource_getData(fromFields[a]);
				// Strings are quoted with their quotes doubled, double and decimal values are
				// written in invariant culture, and bools become -1 or 0. Any other value, such as
				// a DateTime or null, is bound as a parameter.
				if (value is String) data=data+"'"+((String)value).Replace("'","''")+"'";
				if (value is double) data=data+((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (value is decimal) data=data+((decimal)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (value is int) data=data+(int)value;
				if (value is short) data=data+(short)value;
				if (value is long) data=data+(long)value;
				if (value is bool) 
				{
					if ((bool)value) data =data+"-1";
					else data =data+"0";
				}
				if (!(value is String || value is double || value is decimal || value is int || value is short || value is long || value is bool))
					data = data+addParameter(value);
			}
			return data;
		}

		/// <summary>
		/// Returns false and logs the message on any failure while the SQL is built or executed.
		/// </summary>
		public bool rsource_start()
		{
			try
			{
				// repParameters and getLinkSQL bind new values to the same command on every run,
				// so the previous run's values are removed first.
				foreach (Object p in boundParameters) st.Parameters.Remove(p);
				boundParameters.Clear();
				// A bare table name such as ORDERS becomes SELECT * FROM ORDERS; msSQL itself is
				// changed, so the prefix is added only once.
				if (msSQL.ToUpper().Trim().IndexOf("SELECT ")!=0) msSQL = "SELECT * FROM "+msSQL;
	
				// Markers are replaced before the filters are added, so markers inside mFilterSQL
				// stay as written. The link condition comes after the user filter.
				String sql = msSQL;
				if (allowParameters) sql=repParameters(sql);
				if (mFilterSQL.Trim().Length>0) sql=addFilter(sql,mFilterSQL);

				// The condition reads linkFrom's current row, so this source must be started after
				// the master has moved to the wanted row.
				String lf = getLinkSQL();
				if (lf.Trim().Length>0) sql=addFilter(sql,lf);
	
				Console.WriteLine("Executing: "+sql);
				openResultSet(sql);
			}
			catch (Exception e)
			{
				Console.WriteLine("Error running SQL:"+e.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// CloseConnection ties the connection to the reader, so rsource_end also closes it; the
		/// next run reopens it through the state check.
		/// </summary>
		internal void openResultSet(String sql)
		{
			if (st.Connection.State!=ConnectionState.Open) st.Connection.Open();
	
			st.CommandText=sql;
			rec = st.ExecuteReader(CommandBehavior.CloseConnection);
	
			// Each schema row describes one result column. DataType is normally a Type; a DbType
			// value is mapped to the matching CLR type, and any other DbType is treated as String.
			DataTable s = rec.GetSchemaTable();

			DataRowCollection r = s.Rows;
			ColumnNames = new String[r.Count];
			Values = new Object[r.Count];
			ColumnTypes = new Type[r.Count];
			int pos = 0;
			Cols = 0;
				
			foreach (DataRow row in r)
			{
				if (row["DataType"] is Type) ColumnTypes[pos] = (Type)row["DataType"];

				if (row["DataType"] is DbType) 
				{
					DbType ot = (DbType)row["DataType"];
					String str="";

					ColumnTypes[pos] = str.GetType();

					if (ot==DbType.Boolean)
					{
						bool i=true;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.Int32)
					{
						int i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.UInt32)
					{
						uint i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.Int64)
					{
						long i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.Byte)
					{
						byte i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.Int16)
					{
						short i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.UInt16)
					{
						ushort i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.Double)
					{
						double i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.Decimal)
					{
						decimal i=0;
						ColumnTypes[pos] = i.GetType();
					}

					if (ot==DbType.DateTime)
					{
						DateTime i=DateTime.Now;
						ColumnTypes[pos] = i.GetType();
					}
				}

				ColumnNames[pos] = (String)row["ColumnName"];
				pos ++;
				Cols++;
			}
		}	

		/// <summary>
		/// Returns false at the end of data or on a read error. Each column is read with a getter
		/// chosen by a substring of its type name, so UInt32 also takes the INT32 branch. Other
		/// types, such as Byte or String, fall back to GetValue. A DB null or a read error leaves
		/// the value null.
		/// </summary>
		public bool rsource_nextRecord()
		{
			bool b;
			try
			{
				b = rec.Read();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				b = false;
			}

			if (!b) 
			{
				return false;
			}
			
			for (int a = 0;a<Cols;a++)
			{
				Object o=null;
				
				try
				{
					if (ColumnTypes[a].Name.ToUpper().IndexOf("BOOLEAN")>=0)
					{
						if (!rec.IsDBNull(a))  o = rec.GetBoolean(a);
					}

					if ((ColumnTypes[a].Name.ToUpper().IndexOf("INT32")>=0)||(ColumnTypes[a].Name.ToUpper().IndexOf("UINT32")>=0))
					{
						if (!rec.IsDBNull(a)) o = rec.GetInt32(a);
					}

					if (ColumnTypes[a].Name.ToUpper().IndexOf("INT64")>=0)
					{
						if (!rec.IsDBNull(a)) o = rec.GetInt64(a);

					}

					if ((ColumnTypes[a].Name.ToUpper().IndexOf("INT16")>=0)||(ColumnTypes[a].Name.ToUpper().IndexOf("UINT16")>=0))
					{
						if (!rec.IsDBNull(a)) o = rec.GetInt16(a);
					}

					if (ColumnTypes[a].Name.ToUpper().IndexOf("DOUBLE")>=0)
					{
						if (!rec.IsDBNull(a)) o = rec.GetDouble(a);
					}

					if (ColumnTypes[a].Name.ToUpper().IndexOf("DECIMAL")>=0)
					{
						if (!rec.IsDBNull(a)) o = rec.GetDecimal(a);
					}

					if (ColumnTypes[a].Name.ToUpper().IndexOf("DATETIME")>=0)
					{
						if (!rec.IsDBNull(a)) o = rec.GetDateTime(a);
					}

					if (o==null)
					{
						if (!rec.IsDBNull(a)) o = rec.GetValue(a);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
					o = null;
				}
				Values[a] = o;
			}
			return true;
		}

		/// <summary>
		/// Closing the reader also closes its connection, because of CloseConnection; errors are
		/// only logged.
		/// </summary>
		public void rsource_end()
		{
			try
			{
				rec.Close();
				rec = null;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			rec = null;
		}

		/// <summary>
		/// Closes the connection held in con if it is open and clears the reference; errors are
		/// only logged.
		/// </summary>
		public void rsource_finalize()
		{
			try
			{
				if (con != null) if (con.State==ConnectionState.Open) con.Close();
				con = null;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
	}
}
