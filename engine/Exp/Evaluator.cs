/*
 * Evaluates report expressions in three stages that share instance fields. tokenize splits the
 * text into the parallel items/values arrays, next walks them one token at a time into
 * currentItem/currentValue, and parse_E/parse_F descend recursively, computing values through
 * runFunction as they go. Errors are not thrown but recorded in errorMessage, and the parsing
 * steps check it to unwind early with "". evaluate binds a Report and current area for field and
 * total lookups and clears them afterwards; check runs the same parse with onlyCheck set. Because
 * all parse state lives in fields, an instance handles one parse at a time.
 */
using System;

namespace SELTANIA.RReport.Exp
{
    /**
     * Evaluador de expresiones.
     */
    public class Evaluator
    {
	    /// <summary>
	    /// Token codes stored in items and compared against currentItem; each code also indexes
	    /// itemNames.
	    /// </summary>
	    private static int T_BRACKET_OPEN     = 0;
	    private static int T_BRACKET_CLOSE    = 1;
	    private static int T_OPERATOR         = 2;
	    private static int T_STRING           = 4;
	    private static int T_NUMBER           = 5;
	    private static int T_FUNCTION         = 6;
	    private static int T_FIELD            = 7;
	    private static int T_PARAM_SEPARATOR  = 8;
	    private static int T_END              = 9;

        /**
         * Se pueden definir las funciones de usuario utilizando esta interface.
         */
        public static IUserFunctions userFunctions=null;

	    /// <summary>
	    /// Display names indexed by token code for the "Processing stopped at" message; entry 3
	    /// matches no token code.
	    /// </summary>
	    private String[] itemNames = {
			    "(",")","Operator","\"","string","Number","Function","Field",
                ",","End of string"};

	    /**
	     * Indica el Ambito por defecto de las funciones de totalizacion.
	     */
	    public int totalFunctionsScope=RField.TOTAL_DEFAULT;

	    /// <summary>
	    /// When true, fields are not read and operators and functions are not executed, so only
	    /// syntax and argument counts are verified.
	    /// </summary>
	    private bool onlyCheck=false;
	    /// <summary>
	    /// Parallel arrays filled by tokenize: items[k] is the code of token k and values[k] its
	    /// text (left null for brackets and commas); counter is how many slots are used.
	    /// </summary>
	    private int[] items;
	    private String[] values;
	    private int counter = 0;

	    /// <summary>
	    /// The token under the cursor; currentPos starts at -1 so the first next() lands on token
	    /// 0.
	    /// </summary>
	    private int currentItem = 0;
	    private int currentPos = 0;
	    private String currentValue;

        /// <summary>
        /// Built-in names with their required argument counts, matched case-insensitively; names
        /// absent here, operators included, pass the count check unconditionally.
        /// </summary>
        private String[,] functionNames = {{"MID","3"},{"TRIM","1"},{"RTRIM","1"},
            {"LTRIM","1"},{"LEFT","2"},{"RIGHT","2"},{"SUM","1"},{"MAX","1"},
            {"MIN","1"},{"AVG","1"},{"ROUND","1"},{"COUNT","1"},{"TRUNC","1"}};
		    	    
	    
	    private String errorMessage = "";

	    /// <summary>
	    /// Set only while evaluate runs, for field and total lookups.
	    /// </summary>
	    private Report report = null;
	    private RArea currentArea = null;

        public Evaluator()
	    {
	    }

	    public String getErrorMessage()
	    {
		    return errorMessage;
	    }

        /// <summary>
        /// Returns a Double, a String or whatever a field or user function yields, or "" with
        /// getErrorMessage non-empty on failure.
        /// </summary>
        public Object evaluate(String s, Report rep, RArea a)
	    {
		    report = rep;
		    currentArea = a;
		    onlyCheck = false;
		    errorMessage="";
		    Object o = parse(s);
		    report=null;
		    currentArea=null;
		    return o;
	    }

        /// <summary>
        /// Needs no report: it returns true when parsing left no error message.
        /// </summary>
        public bool check(String s)
	    {
		    onlyCheck = true;
		    errorMessage="";
            parse(s);
		    return errorMessage.Length==0;
	    }


        protected Object parse(String s)
	    {
		    // One slot per character is enough, since every token consumes at least one character.
		    items = new int[s.Length];
		    values = new String[s.Length];
		    // The first character is skipped and never tokenized, so s must be at least one
		    // character long.
		    s=s.Substring(1);
		    tokenize(s);
		    currentPos = -1;
		    next();
		    Object o = parse_E();
		    // Leftover tokens mean the top-level expression stopped early; if the text after the
		    // first character is "1)", the ")" remains and the message reads "Processing stopped
		    // at )".
		    if (errorMessage.Length==0 && currentItem!=T_END)
		    {
			    errorMessage="Processing stopped at "+itemNames[currentItem];
			    if (currentValue!=null && currentValue.Length>0)
				    errorMessage+=": "+currentValue;
		    }
		    return o;
	    }

        /// <summary>
        /// Past the last token, currentItem becomes T_END and currentValue "".
        /// </summary>
        private void next()
	    {
		    currentPos++;
		    currentValue = "";
		    if (counter > currentPos)
		    {
			    currentItem = items[currentPos];
			    currentValue = values[currentPos];
		    } 
		    else
			    currentItem = T_END;
	    }

        /// <summary>
        /// Letters, digits and '.' continue a name or number, so "A.B" and "12.5" each stay one
        /// token.
        /// </summary>
        private bool isAlphanumeric(char c)
	    {
		    bool b=false;
		    if (c>='a' && c<='z') b=true;
		    if (c>='A' && c<='Z') b=true;
		    if (c>='0' && c<='9') b=true;
		    if (c=='.') b=true; 
		    return b;
	    }

        /// <summary>
        /// Scans character by character in one of three modes: inside [...] collecting a field
        /// name, inside "..." collecting a string, or default, where names and numbers build up in
        /// t and one-character symbols are emitted as soon as they are complete.
        /// </summary>
        private void tokenize(string s)
	    {
		    bool string_mode = false;
		    bool field_mode = false;
            bool last_quote = false;
		    counter=0;

		    char QUOTE='\\';

		    int x=0;
		    char c=' ';
		    String t = "";
            bool endoftext = x >= s.Length;

		    bool advance=false;
		    while (!endoftext)
		    {
			    // At the end of the text one extra pass runs with endoftext set, flushing any
			    // pending token before the return below.
			    endoftext = x >= s.Length;
			    if (!endoftext)
				    c = s[x];

			    advance=false;
			    if (field_mode)
			    {
				    // An unclosed field at the end of the text is still emitted.
				    if (!endoftext && c!=']')
					    t += c;
				    if (c==']' || endoftext)
				    {
					    field_mode=false;
					    values[counter]=t;
					    items[counter++]=T_FIELD;
					    t="";
				    }
				    advance=true;
			    }
			    else if (string_mode)
			    {
				    advance = true;
				    // A backslash makes the next character literal, so a quote after it does not
				    // end the string, and the backslash itself stays in the value: a\"b" yields
				    // a\"b.
				    bool last_quote_at_this_point = last_quote;
				    if (c !='\"' || last_quote)
					    if (!endoftext)
            		            t += c;
				    if (!last_quote && c == QUOTE)
					    last_quote = true;
				    if (last_quote_at_this_point)
					    last_quote = false;
				    if ((c == '\"' && !last_quote_at_this_point) || endoftext)
				    {
					    string_mode = false;
					    values[counter]=t;
					    items[counter++]=T_STRING;
					    t = "";
				    }
			    }
			    else
			    {
				    // A non-name character, or the end, completes the pending word: T_NUMBER if it
				    // starts with a digit, otherwise T_FUNCTION, which parse_E treats as a
				    // function call.
				    if ((!isAlphanumeric(c) || endoftext) && t.Length > 0)
				    {
					    if (t[0]>='0' && t[0] <='9')
					    {	
						    values[counter]=t;
						    items[counter++]=T_NUMBER;
					    }
					    else
					    {
						    values[counter]=t;
						    items[counter++]=T_FUNCTION;
					    }
					    t = "";
				    }

					// Whitespace is dropped; anything else joins t and is then matched against the
					// single-character tokens below.
					switch (c)
					{
						case ' ' :
							break;
						case '\n' :
							break;
						case '\r' :
							break;
						case '\t' :
							break;
						default :
	                        t += c;
							break;
					}
					advance=true;
				    
				    if (t.CompareTo("\"")==0)
				    {
					    string_mode = true;
					    t = "";
					    advance = true;
				    }

				    if (t.CompareTo(",")==0)
				    {
					    items[counter++]=T_PARAM_SEPARATOR;
					    t="";
					    advance=true;
				    }

				    if (t.CompareTo("[")==0)
				    {
					    field_mode = true;
					    t = "";
					    advance = true;
				    }

				    if (t.CompareTo("(")==0)
				    {
					    items[counter++]=T_BRACKET_OPEN;
					    t="";
					    advance=true;
				    }

				    if (t.CompareTo(")")==0)
				    {
					    items[counter++]=T_BRACKET_CLOSE;
					    t="";
					    advance=true;
				    }

				    if (t.Equals("&") || 
						    t.Equals("+") || 
						    t.Equals("-") || 
						    t.Equals("*") || 
						    t.Equals("/") || 
						    t.Equals("\\") || 
						    t.Equals("%") ||
							t.Equals("^"))
				    {
					    values[counter]=t.ToUpper();
					    items[counter++]=T_OPERATOR;
					    t="";
					    advance=true;
				    }
			    }

			    if (advance)
			    { 
				    x++;
				    // c is reset to a space so the end-of-text pass sees whitespace rather than
				    // the last character.
				    c=' ';
			    }

                if (endoftext)
				    return;
		    }
	    }

        /// <summary>
        /// Called with the cursor just after the function name; parses comma-separated arguments up
        /// to ')' and leaves the cursor on ')' for parse_E to consume.
        /// </summary>
        protected Object parse_F(String fName)
	    {
		    int params_length=0;
		    Vector v = new Vector();
		    if (currentItem!=T_BRACKET_OPEN)
		    {
			    errorMessage="Missing ( after function name";	
			    return "";
		    }
		    next();
		    while (currentItem != T_BRACKET_CLOSE && currentItem!=T_END)
		    {
			    params_length++;
			    Object o = parse_E();
			    if (errorMessage.Length>0)
				    return "";
			    v.addElement(o);

			    if (currentItem != T_BRACKET_CLOSE && currentItem!=T_END && currentItem!=T_PARAM_SEPARATOR)
			    {
				    errorMessage="Missing , after parameter";
				    return "";
			    }
			    if (currentItem==T_PARAM_SEPARATOR)
				    next();
		    }

		    if (currentItem!=T_BRACKET_CLOSE)
		    {
			    errorMessage="Missing ) after parameters";
			    return "";
		    }

		    checkParameters(fName,params_length);
		    if (errorMessage.Length>0)
			    return "";

		    if (onlyCheck)
			    return "";
		    
		    Object [] op=new Object[v.size()];
		    for (int i=0;i<v.size();i++)
			    op[i]=v.elementAt(i);
		    return runFunction(fName,op);
	    }

        /// <summary>
        /// A wrong count sets errorMessage; an unknown name sets nothing.
        /// </summary>
        private void checkParameters(String s, int c)
	    {
		    for (int f = 0; f < functionNames.GetLength(0); f++)
		    {
			    if (functionNames[f, 0].CompareTo(s.ToUpper()) == 0)
			    {
				    if (c != Convert.ToInt32(functionNames[f, 1]))
					    errorMessage = "Function " + s + " expects " + functionNames[f, 1] + " parameters";
				    break;
			    }
            }
        }

        protected Object parse_E()
	    {
		    return parse_E(0);
	    }

	    // the operators that bind tighter come first; those of one priority run from left to right
	    private int priority(String oper)
	    {
		    if (oper.Equals("^"))
			    return 3;
		    if ("*/\\%".IndexOf(oper) >= 0)
			    return 2;
		    if (oper.Equals("+") || oper.Equals("-"))
			    return 1;
		    return 0;
	    }

        /// <summary>
        /// Precedence climbing: read one operand, then fold in operators whose priority is at least
        /// minPriority, parsing each right side one level higher. For 1+2*3: operand 1, then '+'
        /// (1) calls parse_E(2), which takes 2*3=6 before returning, giving 7.
        /// </summary>
        protected Object parse_E(int minPriority)
	    {
		    Object parm1="";
		    if (currentItem == T_BRACKET_OPEN)
		    {
			    next();
			    parm1 = parse_E();
			    if (errorMessage.Length>0)
				    return "";
			    if (currentItem != T_BRACKET_CLOSE)
			    {
				    errorMessage="Missing )";
				    return "";
			    }
		    } 
		    else if (currentItem == T_STRING)
		    {
			    parm1 = currentValue;
		    } 
		    else if (currentItem == T_NUMBER)
		    {
			    // A number stays as text if it does not parse in the invariant culture.
			    parm1 = currentValue;
			    double number;
			    if (Double.TryParse(currentValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
				    parm1 = number;
		    } 
		    else if (currentItem == T_FIELD)
		    {
			    if (onlyCheck)
				    parm1="";
			    else
				    parm1 = getFieldValue(currentValue);
		    } 
		    else if (currentItem == T_FUNCTION)
		    {
			    String fName = currentValue;
			    next();
			    parm1 = parse_F(fName);
			    if (errorMessage.Length > 0)
				    return "";
		    }

		    // Steps past the operand just read; any other token type leaves parm1 as "" and is
		    // skipped here.
		    next();

		    while (currentItem == T_OPERATOR && priority(currentValue) >= minPriority)
		    {
			    String pOper = currentValue;
			    next();
			    if (currentItem == T_END)
			    {
				    errorMessage = "Unexpected end of expression";
				    return "";
			    }

			    Object parm2 = parse_E(priority(pOper) + 1);
			    if (errorMessage.Length > 0)
				    return "";

			    if (onlyCheck)
				    continue;

                Object[] op=new Object[2];
			    op[0]=parm1;
			    op[1]=parm2;
                parm1=runFunction(pOper,op);
		    }

		    // ')', ',' and the end close this level for the caller; a lower-priority operator is
		    // returned to the outer loop.
		    if (currentItem == T_END)
			    return parm1;

		    if (currentItem == T_BRACKET_CLOSE)
			    return parm1;

            if (currentItem == T_PARAM_SEPARATOR)
			    return parm1;

            if (currentItem != T_OPERATOR)
		    {
			    errorMessage="Missing operator";
			    return "";
		    }
		    return parm1;
	    }

	    private String tostring(Object o)
	    {
		    if (o is String)
			    return (String) o;
		    return o.ToString();
	    }

	    /// <summary>
	    /// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
	    /// </summary>
	    private int toInteger(Object o)
	    {
		    return (int)toDouble(o);
	    }
        
	    /// <summary>
	    /// Strings are parsed in the current culture, unlike number tokens; a failed string
	    /// conversion is logged and gives 0.
	    /// </summary>
	    private double toDouble(Object o)
	    {
		    if (o is Double)
			    return (Double) o;

		    try
		    {
			    if (o is String)
				    return Convert.ToDouble((String) o);
		    }
		    catch (Exception e)
		    {
			    Console.WriteLine("Evaluator, error converting to double (" + o + ") " + e.Message);
			    return 0;
		    }

		    if (o is int)
			    return (int) o;

            return Convert.ToDouble(o.ToString());
	    }

	    /// <summary>
	    /// Dispatches by case-insensitive name: string functions, arithmetic operators, '&amp;'
	    /// concatenation, totals, then user functions. A failing built-in sets errorMessage and
	    /// returns its first argument.
	    /// </summary>
	    private Object runFunction(String name, Object[] parameters)
	    {
		    checkParameters(name,parameters.GetLength(0));
		    if (errorMessage.Length>0)
			    return "";

		    if (name.ToUpper().Equals("MID"))
		    {
			    try
			    {
				    // Convert.ToInt32 rounds a Double to the nearest integer; start is 0-based and
				    // the second value is a length, so MID("abcdef",1,3) gives "bcd".
				    int start = Convert.ToInt32(parameters[1]);
				    int end = Convert.ToInt32(parameters[2]);
                    return tostring(parameters[0]).Substring(start, end);
			    }
			    catch (Exception e)
			    {
				    errorMessage = e.Message;
				    return parameters[0];
			    }
		    }

            // TRIM strips all whitespace, while RTRIM and LTRIM below strip only spaces.
            if (name.ToUpper().Equals("TRIM"))
			    return tostring(parameters[0]).Trim();

    		if (name.ToUpper().Equals("RTRIM"))
			    return rtrim(tostring(parameters[0]));

		    if (name.ToUpper().Equals("LTRIM"))
			    return ltrim(tostring(parameters[0]));

            if (name.ToUpper().Equals("LEFT"))
		    {
			    try
			    {
				    int l = toInteger(parameters[1]);
                    return tostring(parameters[0]).Substring(0, l);
			    }
			    catch (Exception e)
			    {
				    errorMessage = e.Message;
				    return parameters[0];
			    }
		    }

		    if (name.ToUpper().Equals("RIGHT"))
		    {
			    try
			    {
				    int l = toInteger(parameters[1]);
				    String s = tostring(parameters[0]);
                    // RIGHT("abcdef",2) takes Substring(4), giving "ef".
                    return s.Substring(s.Length - l);
                }
                catch (Exception e)
			    {
				    errorMessage = e.Message;
				    return tostring(parameters[0]);
			    }
		    }

		    if (name.ToUpper().Equals("+") || 
				    name.ToUpper().Equals("-") || 
				    name.ToUpper().Equals("*") || 
				    name.ToUpper().Equals("/") || 
				    name.ToUpper().Equals("%") || 
					name.ToUpper().Equals("^") || 
				    name.ToUpper().Equals("\\"))
		    {
			    try
			    {
				    // Double division by zero yields infinity or NaN, not an exception.
				    double p1 = toDouble(parameters[0]);
				    double p2 = toDouble(parameters[1]);
				    if (name.ToUpper().Equals("+"))
					    return (p1 + p2);
				    if (name.ToUpper().Equals("-"))
					    return (p1 - p2);
				    if (name.ToUpper().Equals("*"))
					    return (p1 * p2);
				    if (name.ToUpper().Equals("/"))
					    return (p1 / p2);
				    if (name.ToUpper().Equals("%"))
					    return (p1 % p2);
				    // Floored division: 7\2 gives 3.
				    if (name.ToUpper().Equals("\\"))
					    return Math.Floor(p1/p2);
                    if (name.ToUpper().Equals("^"))
                        return Math.Pow(p1, p2);
                }
			    catch (Exception e)
			    {
				    errorMessage = e.Message;
				    return toDouble(parameters[0]);
			    }
		    }

		    if (name.ToUpper().Equals("&"))
			    return tostring(parameters[0]) + tostring(parameters[1]);

		    if (name.ToUpper().Equals("ROUND"))
		    {
			    try
			    {
				    Double l = toDouble(parameters[0]);
				    // Math.Round with no mode rounds halves to the even neighbour: 2.5 gives 2 and
				    // 3.5 gives 4.
				    return Math.Round(l);
			    }
			    catch (Exception e)
			    {
				    errorMessage = e.Message;
				    return toDouble(parameters[0]);
			    }
		    }

		    // The argument's text names the field to total, as "area.field" or "field".
		    if (name.ToUpper().Equals("COUNT") || 
				    name.ToUpper().Equals("SUM") || 
				    name.ToUpper().Equals("AVG") || 
				    name.ToUpper().Equals("MAX") || 
				    name.ToUpper().Equals("MIN"))
			    return executeGroupFunction(name, tostring(parameters[0]));

		    if (name.ToUpper().Equals("TRUNC"))
		    {
			    try
			    {
				    double d = toDouble(parameters[0]);
				    // Math.Floor rounds toward negative infinity.
				    return Math.Floor(d);
			    }
			    catch (Exception e)
			    {
				    errorMessage = e.Message;
				    return toDouble(parameters[0]);
			    }
		    }

            // Reached only when no built-in matched; a null from the user functions becomes "".
            if (userFunctions!=null)
            {
                Object r = userFunctions.executeFunction(name, parameters);
                if (r!=null)
                    return r;
            }
            return "";

	    }

        /// <summary>
        /// Splits at the first '.': the prefix names an area, otherwise currentArea is used. The
        /// row's object instance value wins; without one it falls back to the design object's
        /// runtime value, then its default value, and "" when nothing is found.
        /// </summary>
        private Object getFieldValue(String f)
	    {
		    String s = "";
		    String t = "";
		    RArea a = null;

		    int i = f.IndexOf(".");
		    if (i >= 0)
		    {
			    t = f.Substring(0, i);
			    s = f.Substring(i + 1);
			    a = report.getAreaByName(t);
		    } 
		    else
		    {
			    s = f;
			    a = currentArea;
		    }

		    if (a != null && a.getInstance()!=null)
		    {
                RObjectInstance m=a.getInstance().getObjectInstance(s);
			    Object r=null;
			    if (m==null)
			    {
				    RObject o=a.getItemByName(s);
				    if (o!=null)
				    { 
					    r=o.getruntimeValue();
					    if (r==null)
						    r=o.getdefaultValue();
				    }
			    } 
			    else
				    r=m.getValue();

			    if (r!=null)
				    return r;
		    }

		    return "";
	    }

	    /// <summary>
	    /// Totals a field over area instances chosen by scope and returns a Double, or the string
	    /// "0" when no instances can be found.
	    /// </summary>
	    private Object executeGroupFunction(String functionName, String f)
	    {
		    String s = "";
		    String t = "";

		    int i = f.IndexOf(".");
		    if (i >= 0)
		    {
			    t = f.Substring(0, i);
			    s = f.Substring(i + 1);
		    } 
		    else
			    s = f;

		    Double ret=0.0;
		    int count=0;
		    Vector v = null;

            // A default scope is resolved from the footer type of currentArea and written back
            // into totalFunctionsScope, so later calls on this instance keep it.
            if (totalFunctionsScope == RField.TOTAL_DEFAULT &&
                    currentArea.getAreaType() == RArea.AREA_GROUP_FOOTER)
			    totalFunctionsScope = RField.TOTAL_GROUP;

            if (totalFunctionsScope == RField.TOTAL_DEFAULT &&
                    currentArea.getAreaType() == RArea.AREA_PAGE_FOOTER)
			    totalFunctionsScope = RField.TOTAL_PAGE;

            if (totalFunctionsScope == RField.TOTAL_DEFAULT &&
                    currentArea.getAreaType() == RArea.AREA_REPORT_FOOTER)
			    totalFunctionsScope = RField.TOTAL_REPORT;


		    // Group scope ignores any area prefix and uses the instances of the detail area that
		    // the report links to currentArea.
		    if (totalFunctionsScope == RField.TOTAL_GROUP)
		    {
			    RArea ar = report.getGroupDetail(currentArea);
			    if (ar==null)
                    return "0";
			    v = ar.getGroupOfInstances();
		    }

            // Page and report scopes require an area prefix.
            if (totalFunctionsScope == RField.TOTAL_PAGE)
		    {
			    if (t.Length == 0)
				    return "0";
			    RArea ar = report.getAreaByName(t);
			    if (ar == null)
				    return "0";
			    v = ar.getPageInstances();
		    }

            if (totalFunctionsScope == RField.TOTAL_REPORT)
		    {
			    if (t.Length == 0)
				    return "0";
			    RArea ar = report.getAreaByName(t);
			    if (ar == null)
				    return "0";
			    v = ar.getReportInstances();
		    }

            if (v==null)
                return "0";

		    for (i = 0; i < v.size(); i++)
		    {
			    RAreaInstance ri = (RAreaInstance) v.elementAt(i);
			    RObjectInstance o = ri.getObjectInstance(s);
			    Object value = null;
			    if (o != null)
				    value = o.getValue();
			    // Null values are skipped and not counted, so AVG over 2, 4 and a null gives 6/2 =
			    // 3.
			    if (value != null)
			    {
				    double n = 0;
				    try
				    {
					    n =toDouble(value);
				    }
				    catch (Exception ex)
				    {
					    errorMessage = ex.Message;
				    }

				    if (functionName.ToUpper().CompareTo("SUM") == 0)
					    ret += n;
				    if (functionName.ToUpper().CompareTo("COUNT") == 0)
					    ret += 1;

				    if (functionName.ToUpper().CompareTo("AVG") == 0)
				    {
					    ret += n;
				    }

				    if (functionName.ToUpper().CompareTo("MAX") == 0)
				    {
					    // MAX and MIN start from the first counted value, not from 0.
					    if (count == 0)
						    ret = n;
					    if (ret < n)
						    ret = n;
				    }

				    if (functionName.ToUpper().CompareTo("MIN") == 0)
				    {
					    if (count == 0)
						    ret = n;
					    if (ret > n)
						    ret = n;
				    }
				    count++;
			    }
		    }
		    if (functionName.ToUpper().CompareTo("AVG") == 0 && count > 0)
			    ret /= count;
		    return ret;
	    }

	    /// <summary>
	    /// Strips trailing spaces only; a string of all spaces gives "".
	    /// </summary>
	    private String rtrim(String s)
	    {
		    int i = 0;
		    for (i = s.Length - 1; i >= 0; i--)
			    if (s[i] != ' ')
				    break;
		    if (i < 0)
			    return "";
		    return s.Substring(0, i + 1);
	    }

    	/// <summary>
    	/// Strips leading spaces only; a string of all spaces gives "".
    	/// </summary>
    	private String ltrim(String s)
	    {
		    int i = 0;
		    for (i = 0; i < s.Length; i++)
			    if (s[i] != ' ')
				    break;
            if (i >= s.Length)
                return "";
            return s.Substring(i);
        }
    }
}
