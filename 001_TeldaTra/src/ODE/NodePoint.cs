/*
 * Stores a point X with its list of values F, which starts empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace TeldaTra.ODE
{
	public class NodePoint
	{
		private List<double> _f;
		private double _x;
		
		public NodePoint()
		{
			_f = new List<double>();
		}		
		
		public double X {get {return _x;} set {_x = value;}}
		/// <summary>
		/// An out-of-range index throws, and this indexer cannot append, so F must be filled first.
		/// </summary>
		public double this[int index] {get {return _f.ElementAt(index);} set{_f[index] = value;}}
		public List<double> F {get {return _f;} set {_f = value;}}		
	}
}
