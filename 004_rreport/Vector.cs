/*
 * Exposes ArrayList members under alternate method names, each forwarding straight to the list's
 * indexer, Add, Count or Clear.
 */
using System.Collections;

namespace SELTANIA.RReport{
/// <summary>
/// Summary description for Vector.
/// </summary>
public class Vector : ArrayList{
    public object elementAt(int i){
	    return this[i];
    }
    public void setElementAt(object o, int i){
	    this[i]=o;
    }

    public void addElement(object o){
	    this.Add(o);
    }

    public int size(){
	    return this.Count;
    }

    public void removeAllElements(){
	    this.Clear();
    }

}
}
