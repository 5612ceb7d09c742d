/*
 * Helpers for report text: joining and splitting one- and two-level lists, replacing substrings,
 * and converting doubles to and from text. stringToArray2D builds on convertList, splitting rows
 * first and then cells.
 */
using System;
using System.Globalization;

namespace SELTANIA.RReport{
/// <summary>
/// Summary description for Util.
/// </summary>
public class Util{
    public Util(){
        
    }
	
    /// <summary>
    /// Rows are joined by separator1 and cells by separator2: {{a,b},{c,d}} with ";" and "," gives
    /// "a,b;c,d".
    /// </summary>
    public static string array2DTostring(string[,] a, string separator1,string separator2){
        string s="";
	    for(int i=0;i<a.GetLength(0);i++){
		    if(i>0)s+=separator1;
		    for(int j=0;j<a.GetLength(1);j++){
			    if(j>0)s+=separator2;
                s+=a[i,j];
            }
        }
    return s;
    }

    /**
    Splits a string into an array of strings
    */
    public static string[] convertList(string items, string separator) {
        int length = 1;

        /* Calculate size of array of items */
        int index = items.IndexOf(separator);
        while (index >= 0) {
            length++;
            index = items.IndexOf(separator,index+1);
        }
        string[] output = new string[length];

        /* Split list of items */
        int count = 0;
        index = items.IndexOf(separator);
        while (index >= 0) {
            output[count++] = items.Substring(0,index);
            items = items.Substring(index+separator.Length);
            index = items.IndexOf(separator);
        }

        /* Get last item */
        if ( items.CompareTo("")!=0 ) output[count++] = items;

        /* Delete empty items */
        if (count == 0) return null;
        string[] newOutput = new string[count];
        for (int i=0; i<count; i++) {
            newOutput[i] = output[i];
        }
        return newOutput;
    }

    public string replaceStr(string S,string a,string b){
        string s=S;
        int pos=s.IndexOf(a);
        // The search resumes after the inserted text, so "aXa" with a replaced by aa gives
        // "aaXaa"; an empty pattern leaves the text unchanged.
        while(pos>=0 && a.Length>0){
            s=s.Substring(0,pos)+b+s.Substring(pos+a.Length);
            pos=s.IndexOf(a,pos+b.Length);
        }
        return s;
    }

    /// <summary>
    /// Always writes '.' as the decimal point, whatever the culture.
    /// </summary>
    public static string ToString(double s){
        return s.ToString(NumberFormatInfo.InvariantInfo);
    }
    /// <summary>
    /// Accepts ',' or '.' as the decimal point by rewriting it to the current culture's separator:
    /// under a ',' culture "1.5" becomes "1,5" and parses as 1.5.
    /// </summary>
    public static double ToDouble(string s){
        string sep= CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if(sep.Equals(",")){
            s=s.Replace('.',',');
            return Convert.ToDouble(s);
        }else if(sep.Equals(".")){
            s=s.Replace(',','.');
            return Convert.ToDouble(s);
        }
        return Convert.ToDouble(s,NumberFormatInfo.InvariantInfo);
    }
    
	/// <summary>
	/// Every row gets the width of the longest one, and shorter rows keep null cells, so "a,b;c"
	/// gives {{a,b},{c,null}}.
	/// </summary>
	public static string[,] stringToArray2D(string s,string separator1, string separator2){
	string[,] res=null;
	string[] row=convertList(s,separator1);
	if(row==null) return res;
	int nrow=row.GetLength(0);
	int width=0;
	for(int i=0;i<nrow;i++){
		string[] cells=convertList(row[i],separator2);
		if(cells!=null) width=Math.Max(width,cells.GetLength(0));
	}
	res=new string[nrow,width];
	for(int i=0;i<nrow;i++){
	    string S=row[i];
		string[] col=convertList(S,separator2);
		if(col==null) col=new string[]{""};
		for(int j=0,jj=0;jj<col.GetLength(0);j++,jj++){
		    string ss=col[jj];
			if(j<res.GetLength(1))res[i,j]=ss;
			}
	}
	return res;
	}
}
}
