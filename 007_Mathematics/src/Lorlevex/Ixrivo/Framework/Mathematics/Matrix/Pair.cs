/*
 * Stores two object values, which can be read and set through First and Second over the private
 * properties A and B.
 */
namespace Lorlevex.Ixrivo.Framework.Mathematics.Matrix
{
    public class Pair
    {
        /// <summary>
        /// Both values stay null until First or Second is set.
        /// </summary>
        public Pair() { }
        public Pair(object a, object b) { A = a; B = b; }        
        private object A {get; set;}
        private object B {get; set;}
        public object First { get { return A; } set { A = value; } }        
        public object Second { get { return B; } set { B = value; } }
    }
}
