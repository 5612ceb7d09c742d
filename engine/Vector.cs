/*
 * Thin ArrayList subclass offering elementAt, setElementAt, addElement, size and removeAllElements
 * over the inherited indexer, Add, Count and Clear.
 */
using System;
using System.Collections;

namespace SELTANIA.RReport
{
    public class Vector : ArrayList
    {
        public Object elementAt(int i) { return this[i]; }
        public void setElementAt(Object o,int i) { this[i]=o; }
        public void addElement(Object o) { Add(o); }
        public int size() { return Count; }
        public void removeAllElements() { Clear(); }
    }
}
