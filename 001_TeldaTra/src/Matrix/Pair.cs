/*
 * Stores two untyped values as a pair; the default constructor leaves both null.
 */
using System.Windows.Forms;

namespace TeldaTra.Matrix
{
	public class Pair
	{
		// элементы
		private object ly;
		private object lz;
		
		
		// конструктор по умолчанию
		public Pair()
		{
			
		}
		
		//конструктор инициализации
		public Pair(object a, object b)
		{
			// Goes through private A and B, which read and write ly and lz behind First and
			// Second.
			A = a;
			B = b;
		}
		
		// методы
		private object A
		{
			get {return ly;}
			set {ly = value;}
		}
		private object B
		{
			get {return lz;}
			set {lz = value;}
		}
		
		// импорт
		public object First
		{
			get{return A;}
			set{A = value;}
		}
		public object Second
		{
			get{return B;}
			set{B = value;}
		}
	}
}
