/*
 * Holds the object instances made for one repetition of an area, tagged with repetitionId.
 * getObjectInstance searches them in insertion order and returns the first whose report object has
 * the given name, or null.
 */
using System;

namespace SELTANIA.RReport
{
	public class RAreaInstance {
		
		private Vector list = new Vector();
		public long repetitionId = 0;
		
		public RAreaInstance(long repId){
		    this.repetitionId = repId;
		}
		
		public void addObjectInstance(RObjectInstance obj){
		  list.addElement(obj);
		}
		
		public RObjectInstance getObjectInstance(String name){
		      for(int i = 0; i < list.size(); i++){
		          RObjectInstance obj =(RObjectInstance) list.elementAt(i);
		          if( obj.getRObject().name.CompareTo(name) == 0) return obj;
		      }
		      return null;
		}
			
	}
}
