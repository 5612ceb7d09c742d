/*
 * Feeds report rows from a database query. rsource_start builds the final SQL in a fixed order: it
 * prefixes a bare table name with SELECT * FROM, resolves [%name] markers, then appends the filter
 * and the link conditions, and opens a reader on the command. rsource_nextRecord copies each row
 * into Values, which rsource_getData searches by column name. rsource_end closes the reader and
 * rsource_finalize closes the connection. Parameters created during a start are remembered and
 * removed at the next start, so the same source can be run many times.
 */
using System;
using System.Text;
using System.Data;

namespace SELTANIA.RReport
{
	public  class RDatabaseSource : RSource {

		internal int Cols=0;
		internal Type[] ColumnTypes;
		internal string[] ColumnNames;
		/// <summary>
		/// Current row, one slot per entry in ColumnNames; it is overwritten only after a whole row
		/// has been read.
		/// </summary>
		internal object[] Values;
		private IDataReader rec;
		internal string msSQL;
		private IDbCommand st;
		private IDbConnection con;
		internal string mFilterSQL="";
		internal RSource linkFrom;
		internal string []fromFields;
		internal string[] toFields;
		internal  Vector subTables=new Vector();

		/// <summary>
		/// Parameter names and values are kept in parallel fixed arrays of 50, and setParameter
		/// does no bound check, so a 51st distinct name throws IndexOutOfRangeException.
		/// </summary>
		internal  string[] parames = new string[50];
		internal  string[] paramsV = new string[50];
		internal  int paramCount = 0;
		public    bool promptForParameters=false;
		public    bool allowParameters = true;
		/// <summary>
		/// Parameters this source added to st, kept so that rsource_start removes exactly those and
		/// leaves any parameter the caller attached.
		/// </summary>
		private System.Collections.ArrayList boundParameters=new System.Collections.ArrayList();

		public RDatabaseSource(string sql, IDbConnection c, string conString){
			// Opens a separate connection of the same provider type as c, built with its
			// parameterless constructor, so c itself is not used.
			con=(IDbConnection)Activator.CreateInstance(c.GetType());
			con.ConnectionString=conString;
			con.Open();
			st=con.CreateCommand();
			st.CommandText=sql;
			msSQL=sql;
		}
		public RDatabaseSource(IDbConnection c, IDbCommand pst){
			con=c;
			st=pst;
			msSQL=pst.CommandText;
		}
		/// <summary>
		/// An existing name (exact, case-sensitive match) gets the new value; any other name is
		/// appended.
		/// </summary>
		public void setParameter(string param, string value){
			for (int c = 0; c < paramCount; c++){
				if (parames[c].CompareTo(param) == 0){
					paramsV[c] = value;
					return;
				}
			}
			parames[paramCount] = param;
			paramsV[paramCount] = value;
			paramCount++;
		}
		private string getParameterValue(string param){
			for (int c = 0; c < paramCount; c++){
				if (parames[c].CompareTo(param) == 0) return paramsV[c];
			}
			return null;
		}
		public void setDBCommand(IDbCommand oc){
			st=oc;
		}
		public void setSQL(string s){
			msSQL=s;
		}



		private string repParameters(string s){
			int pf=s.IndexOf("[%");
			int ps=s.IndexOf("]");
			while (pf>=0 && ps>=0 && ps>pf){
				string param=s.Substring(pf+2, ps-pf-2);
				string pv = this.getParameterValue(param);
				// A missing value is asked for only when promptForParameters is true; a cancelled
				// dialog leaves the marker in place.
				if (pv==null) {
					if (this.promptForParameters){
						ParamInput pi=new ParamInput(param);
						pi.ShowDialog();
						if (!pi.cancelled){
							pv=pi.result;
						}
						pi=null;
					}
				}
				int resume=ps+1;
				if (pv!=null){
					// a parameter of the command, with the quotes that enclose the name; inside a longer text, the text's own quoting
					int from=pf, to=ps+1;
					string mark=pv.Replace("'","''");
					// An odd number of quotes before the marker means it sits inside a string
					// literal.
					bool inText=s.Substring(0,pf).Split('\'').Length%2==0;
					// A marker that fills a whole literal is replaced, quotes included, by a bound
					// parameter.
					if (inText && to<s.Length && s[pf-1]=='\'' && s[to]=='\''){ from--; to++; inText=false; }
					if (!inText) mark=addParameter(pv);
					s=s.Substring(0,from)+mark+s.Substring(to);
					// Scanning resumes after the inserted text, so a value that itself contains [%
					// is never expanded.
					resume=from+mark.Length;
				}

				pf=s.IndexOf("[%",resume);
				ps=s.IndexOf("]",resume);
			}
			return s;
		}
		// binds the value to the command and returns its place in the SQL text
		private string addParameter(object value){
			IDbDataParameter p=st.CreateParameter();
			p.ParameterName="p"+st.Parameters.Count;
			p.Value=value==null ? DBNull.Value : value;
			st.Parameters.Add(p);
			boundParameters.Add(p);
			// ODBC and OLE DB use positional ? markers; command types whose name starts with
			// Oracle use :name, all others @name.
			if (st is System.Data.Odbc.OdbcCommand || st is System.Data.OleDb.OleDbCommand) return "?";
			return (st.GetType().Name.StartsWith("Oracle") ? ":" : "@")+p.ParameterName;
		}
		public RSource getLinkSource(){
			return linkFrom;
		}
		public void setLinkSource(RSource l){
			linkFrom=l;
		}
		public string[] getFromFields(){
			return fromFields;
		}
		public string[] getToFields(){
			return toFields;
		}
		public void setFromFields(string[]s){
			fromFields=s;
		}
		public void setToFields(string[] s){
			toFields=s;
		}

		public string getFilter(){
			return mFilterSQL;
		}
		public void setFilter(string s){
			mFilterSQL=s;
		}

		/// <summary>
		/// Matches case-insensitively on the full name and then on the part after the first dot, so
		/// ORDERS.ID also finds a column named ID. The first column that matches either way wins,
		/// and null means no match.
		/// </summary>
		public object rsource_getData(string FieldName) {
			string f1=FieldName;
			int dp=FieldName.IndexOf(".");
			if (dp>0) f1=FieldName.Substring(dp+1);
			for (int i=0; i<Cols; i++){
				if (ColumnNames[i].ToUpper().Equals(FieldName.ToUpper())) return Values[i];
				if (ColumnNames[i].ToUpper().Equals(f1.ToUpper())) return Values[i];
			}
			return null;
		}
		/// <summary>
		/// Example: SELECT * FROM T WHERE A=1 ORDER BY B with filter C=2 gives SELECT * FROM T
		/// WHERE A=1  AND C=2 ORDER BY B. The cut is made at whichever of ORDER BY and GROUP BY
		/// comes first.
		/// </summary>
		private string addFilter(string pSQL, string filter){
			// find ORDER BY and GROUP BY clauses
			string tailClauses="";
			string s=pSQL;
			int obp=s.ToUpper().IndexOf("ORDER BY");
			int gbp=s.ToUpper().IndexOf("GROUP BY");
			int p=obp;
			if (obp<=0) p=gbp;
			if (gbp>0 && gbp<obp) p=gbp;
			if (p>0){
				tailClauses=s.Substring(p);
				s=s.Substring(0,p);
			}
			if (s.ToUpper().IndexOf("WHERE")>0){
				return s+" AND "+filter+" "+tailClauses;
			}else{
				return s+" WHERE "+filter+" "+tailClauses;
			}
		}
		/// <summary>
		/// Builds equality conditions that tie this query to the linked source's current row. It
		/// pairs fromFields and toFields by position, stops at the shorter array, and returns empty
		/// unless both arrays and linkFrom are set. Example: fromFields {ID}, toFields {ORDER_ID}
		/// and a current ID of 42 give ORDER_ID=42.
		/// </summary>
		private string getLinkSQL(){
			if (fromFields==null) return "";
			if (toFields==null) return "";
			if (linkFrom==null) return "";
			string tsql="";
			for (int lp=0; lp<fromFields.GetLength(0); lp++){
				if (toFields.GetLength(0)<=lp) break;
				if (lp>0) tsql=tsql+" AND ";
				tsql = tsql + toFields[lp] + "=";
				object o=linkFrom.rsource_getData(fromFields[lp]);
				if (o is string) tsql = tsql + "'" + ((string)o).Replace("'", "''") + "'";
				if (o is double) tsql = tsql + ((double)o).ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (o is decimal) tsql = tsql + ((decimal)o).ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (o is int) tsql = tsql + (int)o;
				if (o is short) tsql = tsql + (short)o;
				if (o is long) tsql = tsql + (long)o;
				// Booleans are written as -1 and 0.
				if (o is bool){
					if ((bool)o==true) tsql=tsql + "-1";
					else tsql=tsql + "0";
				}
				// Any other type, null included, is bound as a parameter, with null sent as
				// DBNull.
				if (!(o is string || o is double || o is decimal || o is int || o is short || o is long || o is bool))
					tsql=tsql + addParameter(o);
			}
			return tsql;
		}

		public bool rsource_start() {
			try {
				// Drops the parameters bound by the previous start, so names begin again at p0.
				foreach (object p in boundParameters) st.Parameters.Remove(p);
				boundParameters.Clear();
				// A text that does not start with SELECT is taken as a table name; msSQL keeps the
				// prefix for later starts.
				if (msSQL.ToUpper().Trim().IndexOf("SELECT ")!=0)
					msSQL="SELECT * FROM "+msSQL;
				string sql=msSQL;
				// Markers are resolved before the filter and link conditions are added, so those
				// texts are never scanned for [% markers.
				if (allowParameters)
					sql = this.repParameters(sql);//replace [%param] for parameter input
				if (mFilterSQL.Trim().Length>0) 
					sql=addFilter(sql,mFilterSQL);
				string tsql=getLinkSQL();
				if (tsql.Trim().Length>0)
					sql=addFilter(sql, tsql);
				System.Console.WriteLine("Executing: "+sql);
				openResultSet(sql);
			} catch (Exception e) {
				System.Console.WriteLine("Error running SQL:"+e.Message);
				return false;
			}
			return true;
		}

		internal void openResultSet(string sql){
			// CommandBehavior.CloseConnection closed the connection together with the previous
			// reader, so a later start must reopen it.
			if (st.Connection.State!=ConnectionState.Open) 
				st.Connection.Open();
			st.CommandText=sql;
			rec=st.ExecuteReader(CommandBehavior.CloseConnection);
			
			DataTable tableDef=rec.GetSchemaTable();
			DataRowCollection drc=tableDef.Rows;
			ColumnNames=new string[drc.Count];
			Values=new object[drc.Count];
			ColumnTypes=new Type[drc.Count];

			int cnt=0;
			Cols=0;
			// The schema's DataType is normally a Type; when it is a DbType it is mapped to a CLR
			// type, with string for any kind not listed.
			foreach(DataRow row in drc){
				if (row["DataType"] is Type) ColumnTypes[cnt]=(Type)row["DataType"];
			    if (row["DataType"] is DbType){
					DbType ct=(DbType)row["DataType"];
					string temp="";
					ColumnTypes[cnt]=temp.GetType();
					if (ct==DbType.Boolean){bool print=new bool();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.Int32){int print=new int();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.UInt32){uint print=new uint();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.Int64){long print=new long();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.Byte){byte print=new byte();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.Int16){short print=new short();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.UInt16){ushort print=new ushort();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.Double){double print=new double();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.Decimal){decimal print=new decimal();ColumnTypes[cnt]=print.GetType();}
					if (ct==DbType.DateTime){DateTime print=DateTime.Now;ColumnTypes[cnt]=print.GetType();}
				}
				ColumnNames[cnt]=(string)row["ColumnName"];
				cnt++;
				Cols++;
			}
		}

		/// <summary>
		/// Returns false at the end of the rows or when Read throws, leaving Values unchanged.
		/// </summary>
		public bool rsource_nextRecord() {
			object[] o=new object[Cols];
			bool b;
			try{
				b=rec.Read();
			}catch (Exception e){
				System.Console.WriteLine(e.Message);
				b=false;
			}
			if (!b){
				return false;
			}
			for (int i=0; i<Cols; i++){
				o[i]=null;
				try{
					// Picks the typed getter by a substring of the type name, so UInt32 also
					// matches INT32 and is read with GetInt32, and other types use GetValue. SQL
					// NULL and any read error leave the column null.
					if (ColumnTypes[i].Name.ToUpper().IndexOf("BOOLEAN")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetBoolean(i);
					}
					if (ColumnTypes[i].Name.ToUpper().IndexOf("INT32")>=0 || ColumnTypes[i].Name.ToUpper().IndexOf("UINT32")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetInt32(i);
					}
					if (ColumnTypes[i].Name.ToUpper().IndexOf("INT64")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetInt64(i);
					}
					if (ColumnTypes[i].Name.ToUpper().IndexOf("INT16")>=0 || ColumnTypes[i].Name.ToUpper().IndexOf("UINT16")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetInt16(i);
					}
					if (ColumnTypes[i].Name.ToUpper().IndexOf("DOUBLE")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetDouble(i);
					}
					if (ColumnTypes[i].Name.ToUpper().IndexOf("DECIMAL")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetDecimal(i);
					}
					if (ColumnTypes[i].Name.ToUpper().IndexOf("DATETIME")>=0){
						if (!rec.IsDBNull(i)) o[i]=rec.GetDateTime(i);
					}
					if (o[i]==null){
						if (!rec.IsDBNull(i)) o[i]=rec.GetValue(i);
					}
					}catch(Exception e){
						System.Console.WriteLine(e.Message);
						o[i]=null;
					}
				}
			for (int i=0; i<Cols; i++){
				Values[i]=o[i];
			}
			return true;
		}

		/// <summary>
		/// Closing the reader also closes the connection, because it was opened with
		/// CommandBehavior.CloseConnection.
		/// </summary>
		public void rsource_end() {
			try{
				rec.Close();
				rec=null;
			}catch (Exception e){
				System.Console.WriteLine(e.Message);
			}
			rec=null;
		}

		public void rsource_finalize() {
			try{
				if (con!=null){
					if (con.State==ConnectionState.Open) con.Close();
				}
				con=null;
			}catch (Exception e){System.Console.WriteLine(e.Message);}
		}
	}
}
