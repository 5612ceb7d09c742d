/*
 * Collects the object instances produced for one repetition of an area, identified by
 * repetitionId, and finds them by the name of their report object.
 */
using System;
using java.util;

namespace SELTANIA.RReport
{

    public class RAreaInstance
    {
        Vector list=new Vector();
        public long repetitionId=0;
        public RAreaInstance(long repId)
        {
           repetitionId =repId;
        }

        public void addObjectInstance(RObjectInstance obj)
        {
           list.addElement(obj);
        }

        public RObjectInstance getObjectInstance(String name)
        {
            // Returns the first instance whose object name matches exactly, or null.
            for (int k=0;k<list.size();k++)
           {
              RObjectInstance x= (RObjectInstance) list.elementAt(k);
              if (x.getRObject().name.CompareTo(name)==0)
                 return x;
           }
           return null;
        }
    }
}
