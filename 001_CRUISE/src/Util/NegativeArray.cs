using System;
using System.Collections.Generic;
using System.Collections;

namespace CRUISE.Util
{
    /// <summary>
    /// Indexable by any int, negatives included, with storage grown to span the lowest to highest
    /// index set. Reads outside that span return default(T). Enumeration runs from the lowest index
    /// upward, including slots never set.
    /// </summary>
    public class NegativeArray<T>: IEnumerable
    {
        /// <summary>
        /// Starts with one slot, for index 0. Example: a first set at index 7 grows it to 8 slots.
        /// </summary>
        T[] _Data = new T[1];
        int _Min;
        int _Max;

        public T this[int index]
        {
            get
            {
                int i = index - _Min;
                if (i < 0 || i >= _Data.Length)
                    return default(T);
                return _Data[i];
            }
            set
            {
                int i = index - _Min;
                if (i < 0 || i >= _Data.Length) //This is if we need to grow the data array - e.g. on the first call
                {
                    int a = 0; //Amount to grow it
                    int b = 0; // Amount to shift index by
                    if (i < 0) // Need to grow on the left hand side of the array
                    {
                        // Example: length 3 and min 0, then setting index -2 grows by 2, shifts
                        // old items right by 2, sets min to -2 and stores at slot 0.
                        b = i * -1;
                        a -= i;
                        _Min = index;
                        i += b;
                    }
                    else
                    {
                        // Example: length 3 and min 0, then setting index 5 grows to 6 slots and
                        // stores at slot 5.
                        a += i+1 - _Data.Length;
                        _Max += i -_Data.Length;
                    }
                    T[] newdata = new T[a + _Data.Length];
                    _Data.CopyTo(newdata, b);
                    _Data = newdata;
                }

                _Data[i] = value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _Data.GetEnumerator();
        }
    }
}
