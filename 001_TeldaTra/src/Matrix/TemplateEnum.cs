/*
 * Walks every element of a multi-dimensional array of doubles in row-major order, with the last
 * index changing fastest, and exposes each one as an IEnumerator<double>. A flat counter decides
 * when the walk ends. The index vector, kept in step with that counter by changeIndex and helpChI,
 * picks the element that Current reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TeldaTra.Matrix
{
    class TemplateEnum : System.Collections.Generic.IEnumerator<double>
    {
        public System.Array _Template;
        public int[] _indices { get; set; }
        /// <summary>
        /// -1 marks that MoveNext has not run yet, so the first call stays on the first element
        /// instead of advancing; for an empty array that first call returns false.
        /// </summary>
        int startIndex = -1;
        int endIndex;
        int index;

        public TemplateEnum(Array temp)
        {
            _Template = temp;
            _indices = new int[temp.Rank];
        }

        #region IEnumerator<double> Members

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            if (startIndex == -1)
            {
                startIndex = 0;
                return (index < _Template.Length);
            }
            else
            {
                index++;
                changeIndex();
                return (index < _Template.Length);
            }
        }

        public void Reset()
        {
            startIndex = -1;
        }

        public double Current
        {
            get
            {
                try
                {
                    // Unboxing needs the array's element type to be exactly double.
                    return (double)_Template.GetValue(_indices);
                }
                catch (System.IndexOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion

        internal void changeIndex()
        {
            int lastI = _indices.Length - 1;
            helpChI(lastI);
        }

        internal void helpChI(int lastI)
        {
            // Odometer-style carry. For a 2x3 array, [0,2] becomes [0,3], which exceeds 2, so that
            // index resets to 0 and the carry turns [0,0] into [1,0]. Past the last element the
            // indices wrap to all zeros while the counter reaches Length.
            _indices[lastI]++;
            if (_indices[lastI] > _Template.GetLength(lastI) - 1)
            {
                _indices[lastI] = 0;
                lastI--;
                if (lastI >= 0)
                    helpChI(lastI);
            }
        }
    }
}
