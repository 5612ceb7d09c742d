/*
 * Evaluates report expressions built from arithmetic, concatenation, built-in and user functions,
 * and field references. evaluate and check both call parse, which drops the first character and
 * turns the rest into parallel token arrays. It then walks those tokens by precedence climbing and
 * computes the value while parsing: parse_E reads operands and operators, parse_F reads function
 * arguments, and runFunction does the work. Failures are not thrown; the first one is kept in
 * errorMessage, and every step returns "" once it is set. In check mode no field is read and
 * nothing is executed.
 */
using System;
using SELTANIA.RReport;

namespace SELTANIA.RReport.Exp{
/// <summary>
/// Summary description for Evaluator.
/// </summary>
public class Evaluator{
    /// <summary>
    /// Display names for token kinds, indexed by the T_ constants below, used in the "Processing
    /// stopped at" message; index 3 has no constant.
    /// </summary>
    string[] itemNames={"(",")","Operator","\"","string","Number","Function","Field",",","End of string"};
    private static int T_BRACKET_OPEN=0,T_BRACKET_CLOSE=1,T_OPERATOR=2,T_string=4,T_NUMBER=5,T_FUNCTION=6,T_FIELD=7,T_PARAM_SEPARATOR=8,T_END=9;
    /** Defines total functions scope
    */
    public int totalFunctionsScope=RField.TOTAL_DEFAULT;
    /// <summary>
    /// Set by check; while true, field values are not looked up and neither operators nor functions
    /// are executed.
    /// </summary>
    private bool onlyCheck=false;
	/// <summary>
	/// Token kinds and token texts in parallel, sized to the input length because every token takes
	/// at least one character; counter is how many are filled.
	/// </summary>
	private int[] items; 
	private string[] values;
	private int counter=0;
    private int currentItem=0;
    private int currentPos=0;
    private string currentValue;
	/// <summary>
	/// Built-in names with the exact parameter count checkParameters demands, stored as text; names
	/// not listed accept any count.
	/// </summary>
	private string[,] functionNames={{"MID","3"},{"TRIM","1"},{"RTRIM","1"},{"LTRIM","1"},
								{"LEFT","2"},{"RIGTH","2"},{"SUM","1"},{"MAX","1"},{"MIN","1"},{"AVG","1"},{"ROUND","1"},
								{"COUNT","1"},{"TRUNC","1"}};
    /// <summary>
    /// Used to execute functions
    /// </summary>
    public static IUserFunctions userFunctions=null;
	private string errorMessage="";
	/// <summary>
	/// report resolves area names and currentArea resolves bare field names and the group scope;
	/// both are set only while evaluate runs.
	/// </summary>
	private Report report=null;
	private RArea currentArea=null;
    /// <summary>
    /// Default class constructor.
    /// </summary>
    public Evaluator(){
        
    }

    public string getErrorMessage(){
        return errorMessage;
    }

    /** Evaluate expression, if an error occurs returns error description
    that can be retrieved with getErrorMessage()
    @param rep Report used to get report objects values
    @param a Area used to get objects values, for example if
    the expression contains a field name without parents
    the field is from area "a"
    */
    public object evaluate(string s, Report rep, RArea a){
		report=rep;
		currentArea=a;
        onlyCheck=false;
        errorMessage="";
        object o;
		o=parse(s);
		report=null;
		currentArea=null;
        return o;
    }

    /**
    check expression,  if an error occurs returns error description
    that can be retrieved with getErrorMessage()
    */
    public bool check(string s){
        onlyCheck=true;
        errorMessage="";
        parse(s);
        return (errorMessage.Length==0);
    }
            
	protected object parse(string s){
		items=new int[s.Length];
		values=new string[s.Length];
		// The first character is always dropped, so s must hold at least one character.
		s=s.Substring(1);
		tokenize(s);
		// Start before the first token so next() loads token 0.
		currentPos=-1;
		next();
		object val=parse_E();
		if(errorMessage.Length==0){
		    // parse_E stops without an error at a ')' or ',' it cannot consume, as in "1)2", so
		    // the leftover token is reported here.
		    if(currentItem!=T_END){
                errorMessage="Processing stopped at "+itemNames[currentItem];
                if(currentValue!=null)
                    if(currentValue.Length>0)
                        errorMessage+=": "+currentValue;
            }
		}
		return val;
	}
	private void next(){
		currentPos++;
		currentValue="";
		// Past the last token currentItem becomes T_END, the stop condition of every parser loop.
		if(counter>currentPos){
			currentItem=items[currentPos];
            currentValue=values[currentPos];
        }else currentItem=T_END;
	}
	private bool isAlphanumeric(char c){
		bool res=false;
		if(c>='a' && c<='z') res=true;
		if(c>='A' && c<='Z') res=true;
		if(c>='0' && c<='9') res=true;
		if(c=='.') res=true;
		return res;
	}
	/// <summary>
	/// Scans one character at a time, advancing i only when a character is used, so a character
	/// that ends a pending word is read again on the next pass. Words starting with a digit become
	/// numbers, and other words become function names. Quoted text becomes a string token and
	/// bracketed text a field token; both close at end of input if unterminated.
	/// </summary>
	private void tokenize(string s){
		bool inString=false;
		bool inField=false;
		bool escaped=false;
		counter=0;
		char QUOTE_CHAR='\\';
	    int i=0;
		char actual=' ';
		string lastToken="";
		bool eof=(i>=s.Length);
		bool add;
		while(!eof){
            add=false;
			eof=(i>=s.Length);
			if(!eof)actual=s[i];
			add=false;
			// Everything up to ']' is the field name, dots included, so "[area.field]" is one
			// token.
			if(inField){
				if(!eof && actual!=']') lastToken+=actual;
				if(actual==']' || eof){
                    inField=false;
					values[counter]=lastToken;
					items[counter++]=T_FIELD;
                    lastToken="";
				}
				add=true;
			}else if(inString){
				add=true;
				// A backslash makes the next character literal, so an escaped quote does not close
				// the string; the backslash itself is kept in the value.
				bool lastIsEscape=escaped;
				if((actual!='\"' || escaped) && !eof) lastToken+=actual;
				if(!escaped && actual==QUOTE_CHAR) escaped=true;
				if(lastIsEscape) escaped=false;
				if((actual=='\"' && !lastIsEscape) || eof){
					inString=false;
					values[counter]=lastToken;
					items[counter++]=T_string;
					lastToken="";
				}
			}else{
				// A word ends at the first character that is not a letter, digit or dot: in
				// "12+x", '+' ends "12", which becomes a number, and '+' is then read again as an
				// operator.
				if((!isAlphanumeric(actual) || eof) && lastToken.Length>0){
					if(lastToken[0]>='0' && lastToken[0]<='9'){
						values[counter]=lastToken;
						items[counter++]=T_NUMBER;
					}else{
						values[counter]=lastToken;
						items[counter++]=T_FUNCTION;
						}
					lastToken="";
                }else{
					switch(actual){
                        case ' ':
                        case '\n':
                        case '\r':
                        case '\t':
                            break;
                        default:
                            lastToken+=actual;
                            break;
					}
					add=true;
					}
				// These checks only see a lone character, because any pending word was emitted
				// before the next character could be added.
				if(lastToken.CompareTo("\"")==0){
					inString=true;
					lastToken="";
					add=true;
				}
				if(lastToken.CompareTo(",")==0){
					items[counter++]=T_PARAM_SEPARATOR;
					lastToken="";
					add=true;
				}
				if(lastToken.CompareTo("[")==0){
					inField=true;
					lastToken="";
					add=true;
				}
				if(lastToken.CompareTo("(")==0){
					items[counter++]=T_BRACKET_OPEN;
					lastToken="";
					add=true;
				}
				if(lastToken.CompareTo(")")==0){
					items[counter++]=T_BRACKET_CLOSE;
					lastToken="";
					add=true;
				}
				if(lastToken.Equals("&") || lastToken.Equals("+") || lastToken.Equals("-") || lastToken.Equals("*") || lastToken.Equals("/")
					|| lastToken.Equals("\\") || 
					lastToken.Equals("%") || lastToken.Equals("^")){
					values[counter]=lastToken.ToUpper();
					items[counter++]=T_OPERATOR;
					lastToken="";
					add=true;
				}
			}
			// Not advancing when add is false is what makes the word-ending character be processed
			// twice.
			if(add){
                i++;
                actual=' ';
            }
			// At end of input the branches above have already flushed any open word, string or
			// field.
			if(eof)return;
		}
	}
	/// <summary>
	/// Called with the function name already consumed; it reads "(", then comma-separated full
	/// expressions up to ")", leaving ")" for the caller's next(). LEFT("ab"&amp;"cd",1+1) thus
	/// passes "abcd" and 2 and gives "ab". The count is checked before running, so MAX() fails even
	/// in check mode.
	/// </summary>
	protected object parse_F(string fName){
		int c=0;
		Vector almacen=new Vector();
		if(currentItem!=T_BRACKET_OPEN) {
			errorMessage="Missing ( after function name";
			return "";
		}
		next();
		while(currentItem!=T_BRACKET_CLOSE && currentItem!=T_END){
			c++;
			object val=parse_E();
			if(errorMessage.Length>0) return "";
			almacen.addElement(val);
			if(currentItem!=T_BRACKET_CLOSE && currentItem!=T_END){
				if(currentItem!=T_PARAM_SEPARATOR) {
					errorMessage="Missing , after parameter";
					return "";
				}
			}
			// A trailing comma before ')' is accepted, since the loop then ends without another
			// argument.
			if(currentItem==T_PARAM_SEPARATOR) next();
		}
		if(currentItem!=T_BRACKET_CLOSE){
			errorMessage="Missing ) after parameters";
			return "";
		}
		checkParameters(fName,c);
		if(errorMessage.Length>0) return "";
        if(onlyCheck) return "";
		object[] o=new object[almacen.size()];
		for(int ci=0;ci<almacen.size();ci++) o[ci]=almacen.elementAt(ci);
		return runFunction(fName,o);
	}
	/// <summary>
	/// Matches case-insensitively and stops at the first match; unknown names and operator symbols
	/// leave errorMessage untouched.
	/// </summary>
	private void checkParameters(string s, int c){
		for(int i=0;i<functionNames.GetLength(0);i++)
			if(functionNames[i,0].CompareTo(s.ToUpper())==0){
				if(c!= Convert.ToInt32(functionNames[i,1]))
					errorMessage="Function "+s+" expects "+
					functionNames[i,1]+" parameters";
			return;
			}
	}
	protected object parse_E(){
		return parse_E(0);
	}
	// the operators that bind tighter come first; those of one priority run from left to right
	private int priority(string oper){
		if(oper.Equals("^")) return 3;
		if("*/\\%".IndexOf(oper)>=0) return 2;
		if(oper.Equals("+") || oper.Equals("-")) return 1;
		// Only & is left for 0, so "a"&1+2 gives "a3", the sum being built first.
		return 0;
	}
	/// <summary>
	/// After one operand it keeps absorbing operators of at least minPriority and parses each right
	/// side with a minimum one higher, so equal levels group to the left. For "1+2*3" the '*' binds
	/// inside the right side of '+', giving 1+6=7; in "8-2-1" the inner call refuses the second
	/// '-', giving (8-2)-1=5.
	/// </summary>
	protected object parse_E(int minPriority){
		// Parse primary value or function
		object val="";
		if(currentItem==T_BRACKET_OPEN){
			next();
			val=parse_E();
			if(errorMessage.Length>0) return "";
			if(currentItem!=T_BRACKET_CLOSE){
				errorMessage="Missing )";
				return "";
			}
		}else if(currentItem==T_string){
			val=currentValue;
		}else if(currentItem==T_NUMBER){
			val=currentValue;
			double number;
			// Number literals use the invariant culture, so '.' is the decimal point; text that
			// fails to parse, such as "1.2.3", stays a string.
			if(System.Double.TryParse(currentValue,System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out number)) val=number;
		}else if(currentItem==T_FIELD){
            if(onlyCheck) val="";
            else val=getFieldValue(currentValue);
		}else if(currentItem==T_FUNCTION){
			string fName=currentValue;
			next();
			val=parse_F(fName);
			if(errorMessage.Length>0) return "";
		}
		// Moves past the operand; for brackets and functions this consumes the closing ')'.
		next();
		while(currentItem==T_OPERATOR && priority(currentValue)>=minPriority){
			string oper=currentValue;
			next();
			// An operator at the very end, as in "1+", is an error here.
			if(currentItem==T_END){
				errorMessage="Unexpected end of expression";
				return "";
			}
			object val2=parse_E(priority(oper)+1);
			if(errorMessage.Length>0) return "";
			if(onlyCheck) continue;
			object[] parameters=new object[2];
			parameters[0]=val;
			parameters[1]=val2;
			val=runFunction(oper,parameters);
		}
		if(currentItem==T_END) return val;
		if(currentItem==T_BRACKET_CLOSE) return val;
		if(currentItem==T_PARAM_SEPARATOR) return val;
		// Two operands without an operator between them, as in "1 2" or "1(2)", stop here.
		if(currentItem!=T_OPERATOR){
			errorMessage="Missing operator";
			return "";
		}
		// Reached when the next operator is below minPriority; an outer call at a lower level
		// takes it.
		return val;
	}
	private string tostring(object o){
		if(o is string) return (string)o;
		else return o.ToString();
	}
	private int toInteger(object o){
		double d=(double)toDouble(o);
		return (int)d;
	}
	/// <summary>
	/// Strings are parsed with the current culture, unlike literals; a failing string is logged and
	/// counts as 0, so "abc"+1 gives 1.
	/// </summary>
	private double toDouble(object o){
		if(o is double) return (double)o;
        try{
		    if(o is string) return System.Double.Parse(((string)o));
        }catch(Exception e){
            Console.WriteLine("Evaluator, error converting to double ("+
                o+") "+e.Message);
            return 0;
        }
        if(o is int) return (int)o;
        return System.Double.Parse(o.ToString());
	}

	private object runFunction(string name, object[] parameters) {
		checkParameters(name,parameters.GetLength(0));
        if(errorMessage.Length>0) return "";
		if(name.ToUpper().Equals("MID")){
			try{
				// Convert.ToInt32 rounds a double to the nearest integer, halves to even, while
				// LEFT truncates through toInteger; start is zero-based as in Substring.
				int start=System.Convert.ToInt32(parameters[1]);
				int length=System.Convert.ToInt32(parameters[2]);
				return tostring(parameters[0]).Substring(start,length);
			}catch(Exception e){
				errorMessage=e.Message;
				return parameters[0];
                }
		}
		if(name.ToUpper().Equals("TRIM")){
			// Trim removes all white space at both ends; RTRIM and LTRIM remove only the space
			// character.
			return tostring(parameters[0]).Trim();
		}
		if(name.ToUpper().Equals("RTRIM")){
			return rtrim(tostring(parameters[0]));
		}
		if(name.ToUpper().Equals("LTRIM")){
			return ltrim(tostring(parameters[0]));
		}
		if(name.ToUpper().Equals("LEFT")){
			try{
				int length=toInteger(parameters[1]);
                return tostring(parameters[0]).Substring(0,length);
			}catch(Exception e){
				errorMessage=e.Message;
				return parameters[0];
			}
		}
		if(name.ToUpper().Equals("RIGHT")){
			try{
				int length=toInteger(parameters[1]);
				string s=tostring(parameters[0]);
				return s.Substring(s.Length-length);
			}catch(Exception e){
				errorMessage=e.Message;
				return tostring(parameters[0]);
			}
		}
		if(name.ToUpper().Equals("+") || name.ToUpper().Equals("-") || name.ToUpper().Equals("*") ||
			name.ToUpper().Equals("/") || name.ToUpper().Equals("%") ||
			name.ToUpper().Equals("^") || name.ToUpper().Equals("\\")){
			try{
				double v1=toDouble(parameters[0]);
				double v2=toDouble(parameters[1]);
				if(name.ToUpper().Equals("+")) return (double)(v1+v2);
				if(name.ToUpper().Equals("-")) return (double)(v1-v2);
				if(name.ToUpper().Equals("*")) return (double)(v1*v2);
				if(name.ToUpper().Equals("/")) return (double)(v1/v2);
				if(name.ToUpper().Equals("%")) return (double)(v1%v2);
				// \ is floor division: 7\2 gives 3 and -7\2 gives -4.
				if(name.ToUpper().Equals("\\")) return (double)System.Math.Floor(v1/v2);
				if(name.ToUpper().Equals("^")) return (double)System.Math.Pow(v1,v2);
			}catch(Exception e){
				errorMessage=e.Message;
				return (double)toDouble(parameters[0]);
                }
		}
		if(name.ToUpper().Equals("&")){
			// Numbers join through ToString, so 1&2 gives "12".
			string result = (tostring(parameters[0]) + tostring(parameters[1]));
			return result;
		}
		if(name.ToUpper().Equals("ROUND")){
			try{
				double d=toDouble(parameters[0]);
				// Math.Round rounds halves to even: 2.5 gives 2 and 3.5 gives 4.
				return (double)System.Math.Round(d);
			}catch(Exception e){
				errorMessage=e.Message;
				return (double)toDouble(parameters[0]);
			}
		}
        
		/********************************* 
		for executing group functions it is recommeded
		that evaluator would be created every time, previous
		calculation of functions could remain without change
		in a new calculation. If you do evaluator=new Evaluator()
		before executing the fucntion it will work ok
		**********************************/
		if(name.ToUpper().Equals("COUNT") || 
			name.ToUpper().Equals("SUM") ||
			name.ToUpper().Equals("AVG") ||
			name.ToUpper().Equals("MAX") ||
			name.ToUpper().Equals("MIN")){
			// The argument is already evaluated; its text is used as the field name, optionally
			// prefixed by an area name and a dot.
			return executeGroupFunction(name,tostring(parameters[0]));
		}
		if(name.ToUpper().Equals("TRUNC")){
			try{
				double d=toDouble(parameters[0]);
				// Floor, so TRUNC(-1.5) gives -2.
				return (double)System.Math.Floor(d);
			}catch(Exception e){
				errorMessage=e.Message;
				return (double)toDouble(parameters[0]);
			}
		}
        // Without a handler, or when it returns null, an unmatched name yields "" with no error.
        if(userFunctions!=null){
            object val=userFunctions.executeFunction(name,parameters);
            if(val!=null) return val;
        }
        return "";
	}
	/// <summary>
	/// Splits at the first dot: "area.field" finds the area through the report, and a bare name
	/// uses the current area. The value comes from the area's current instance when it holds that
	/// object; otherwise it is the area item's runtime value, falling back to its default. With no
	/// instance or no match the result is "".
	/// </summary>
	private object getFieldValue(string f){
		string fName="";
		string areaName="";
		RArea area=null;
		int pos=f.IndexOf(".");
		if(pos>=0){
			areaName=f.Substring(0,pos);
			fName=f.Substring(pos+1);
			area=report.getAreaByName(areaName);
			}
		else {
			fName=f;
			area=currentArea;
		}
		if(area!=null && area.getInstance()!=null){
			RObjectInstance a=area.getInstance().getObjectInstance(fName);
            object value=null;
			if(a!=null){
                value=a.getValue();
			}else{
				RObject o=area.getItemByName(fName);
				if(o!=null){
                    value=o.getruntimeValue();
                    if(value==null)
                        value=o.getdefaultValue();
				}
			}
			if(value!=null)
                return value;
		}
		return "";
    }
	/// <summary>
	/// Aggregates a field over instances chosen by totalFunctionsScope: the current area's group
	/// detail, or the named area's page or report instances, which need an area prefix. Instances
	/// lacking the field or holding null are skipped, so for values 4, null and 10, SUM gives 14,
	/// COUNT 2, AVG 7, MAX 10 and MIN 4. When no instance set is found, the string "0" is returned
	/// instead of a double.
	/// </summary>
	private object executeGroupFunction(string functionName, string f){
		string fName="";
		string areaName="";
		int pos=f.IndexOf(".");
		if(pos>=0){
			areaName=f.Substring(0,pos);
			fName=f.Substring(pos+1);
		}else fName=f;
		double total=0;
		int count=0;
		Vector instances=null;
		//determine scope if is not defined explicitly, using area of function expression
		if(totalFunctionsScope==RField.TOTAL_DEFAULT && currentArea.getAreaType()==RArea.AREA_GROUP_FOOTER)
            totalFunctionsScope=RField.TOTAL_GROUP;
        if(totalFunctionsScope==RField.TOTAL_DEFAULT && currentArea.getAreaType()==RArea.AREA_PAGE_FOOTER)
            totalFunctionsScope=RField.TOTAL_PAGE;
        if(totalFunctionsScope==RField.TOTAL_DEFAULT && currentArea.getAreaType()==RArea.AREA_REPORT_FOOTER)
            totalFunctionsScope=RField.TOTAL_REPORT;
            
        //select instances depending scope
		if(totalFunctionsScope==RField.TOTAL_GROUP){
			// Group scope ignores any area prefix.
			RArea area=report.getGroupDetail(currentArea);
			if(area==null) return "0";
			instances=area.getGroupOfInstances();
		}
		if(totalFunctionsScope==RField.TOTAL_PAGE){
            if(areaName.Length==0)return "0";
			RArea area=report.getAreaByName(areaName);
			if(area==null) return "0";
			instances=area.getPageInstances();
		}
		if(totalFunctionsScope==RField.TOTAL_REPORT){
            if(areaName.Length==0)return "0";
			RArea area=report.getAreaByName(areaName);
			if(area==null) return "0";
			instances=area.getReportInstances();
		}
		if(instances==null) return "0";
		//multiple instances go through processing
		for(int i=0;i<instances.size();i++){
			RAreaInstance ai=(RAreaInstance)instances.elementAt(i);
			//process field
			RObjectInstance ar=ai.getObjectInstance(fName);
			object val=null;
			if(ar!=null) val=ar.getValue();
			if(val!=null){
				double p=0;
				try{
					p=toDouble(val);
				}catch(Exception e){
					errorMessage=e.Message;
				}
			if(functionName.ToUpper().CompareTo("SUM")==0) {
				total+=p;
				}
			if(functionName.ToUpper().CompareTo("COUNT")==0) {
				total++;
				}
			if(functionName.ToUpper().CompareTo("AVG")==0) {
				total+=p;
				}
			if(functionName.ToUpper().CompareTo("MAX")==0) {
				// count is still 0 for the first value taken, so MAX and MIN start from it rather
				// than from 0.
				if(count==0) total=p;
				if(total<p) total=p;
				}
			if(functionName.ToUpper().CompareTo("MIN")==0) {
				if(count==0) total=p;
				if(total>p) total=p;
				}
			count++;
        }
		}
		if(functionName.ToUpper().CompareTo("AVG")==0 && count>0) total/=count;
		return (double)total;
    }
	/// <summary>
	/// Only ' ' is removed; a string of spaces alone becomes empty.
	/// </summary>
	private string rtrim(string s){
		int pos=0;
		pos=s.Length-1;
		while(pos>=0){
			if(s[pos]!=' ') break;
			pos--;
		}
		if(pos<0) return "";
		return s.Substring(0,pos+1);
	}
	private string ltrim(string s){
		int pos=0;
		pos=0;
		while(pos<s.Length){
			if(s[pos]!=' ') break;
			pos++;
		}
		if(pos>=s.Length) return "";
		return s.Substring(pos);
	}
}
}
