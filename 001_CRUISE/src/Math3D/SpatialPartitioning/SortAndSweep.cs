/*
 * Finds overlaps among axis-aligned boxes. Add stores a start marker at each box's minimum and an
 * end marker at its maximum on every axis (three by default), Update moves those markers, and both
 * mark the axes dirty. Query and GetOverlaps first re-sort dirty axes by location, then sweep each
 * axis in turn and keep only results also kept on the previous axis, which intersects them across
 * axes. Objects are keyed by GetHashCode throughout, so Add throws for a second object with an
 * existing hash code.
 */
using System;
using System.Collections.Generic;

namespace CRUISE.Math3D.SpatialPartitioning
{
    public class SortAndSweep<T> : PartitionMethod<T>
    {
        /// <summary>
        /// Orders the pair by hash code so that (a, b) and (b, a) compare equal and hash alike;
        /// with equal hash codes the given order is kept.
        /// </summary>
        public class OverlapResult
        {
            public T Left;
            public T Right;

            public OverlapResult(T left, T right)
            {
                Left = left;
                Right = right;
                if (Left.GetHashCode() > Right.GetHashCode())
                {
                    Right = left;
                    Left = right;
                }
            }

            public override bool Equals(object obj)
            {
                OverlapResult result = obj as OverlapResult;
                if (result == null)
                    return false;

                return Left.Equals(result.Left) && Right.Equals(result.Right);
            }

            public override int GetHashCode()
            {
                // Example: Left hash 2 and Right hash 5 give 2 * 841 + 5 = 1687. Overflow wraps,
                // and different pairs can share a hash, which GetOverlaps resolves by probing.
                return Left.GetHashCode() * 29 * 29 + Right.GetHashCode();
            }
        }

        /// <summary>
        /// One end of a box on one axis; _Location is a field so Update can move the marker in
        /// place.
        /// </summary>
        private class SweepObject
        {
            public T _Data;
            public bool _Start;
            public float _Location;

            public SweepObject(T obj, float location, bool start)
            {
                _Data = obj;
                _Location = location;
                _Start = start;
            }
        }

        private class SweepSorter : IComparer<SweepObject>
        {
            #region IComparer<SweepObject> Members

            /// <summary>
            /// Sorts by location and, at equal locations, puts starts before ends
            /// (true.CompareTo(false) is 1, negated to -1). So if A ends at 2 and B starts at 2,
            /// B's start comes first while A is still active, and touching boxes are reported as
            /// overlapping.
            /// </summary>
            public int Compare(SweepObject x, SweepObject y)
            {
                int result = x._Location.CompareTo(y._Location);
                if (result != 0)
                    return result;

                result = x._Start.CompareTo(y._Start);
                return -result;
            }

            #endregion
        }

        private List<SweepObject>[] axis;
        /// <summary>
        /// Keyed by hash code; each list holds the object's markers as min0, max0, min1, max1 and
        /// so on, the order Update relies on.
        /// </summary>
        private Dictionary<int, List<SweepObject>> _AllObjects = new Dictionary<int, List<SweepObject>>();
        private bool _Dirty = false;

        public SortAndSweep()
        {
            CreateAxisis(3);
        }

        public SortAndSweep(int axiscount)
        {
            CreateAxisis(axiscount);
        }

        private void CreateAxisis(int count)
        {
            axis = new List<SweepObject>[count];
            for (int a = 0; a < axis.Length; a++)
            {
                axis[a] = new List<SweepObject>();
            }
        }

        /// <summary>
        /// bounds.Min and bounds.Max need at least as many entries as there are axes.
        /// </summary>
        public void Add(T obj, AABB bounds)
        {
            _Dirty = true;
            float[] min = bounds.Min;
            float[] max = bounds.Max;
            List<SweepObject> list = new List<SweepObject>();
            _AllObjects.Add(obj.GetHashCode(), list);
            for (int a = 0; a < axis.Length; a++)
            {
                SweepObject sweepObject = new SweepObject(obj, min[a], true);
                axis[a].Add(sweepObject);
                list.Add(sweepObject);

                sweepObject = new SweepObject(obj, max[a], false);
                axis[a].Add(sweepObject);
                list.Add(sweepObject);
            }
        }

        /// <summary>
        /// Each axis sweep returns objects with a marker inside [min, max] on that axis; an object
        /// survives only if it was found on every axis.
        /// </summary>
        public List<T> Query(AABB bounds)
        {
            Sort();

            SortedList<int, T> result = new SortedList<int, T>();

            float[] min = bounds.Min;
            float[] max = bounds.Max;

            for (int a = 0; a < axis.Length; a++)
            {
                List<T> tempResult = Sweep(axis[a], min[a], max[a]);
                SortedList<int, T> tempList = result;
                result = new SortedList<int, T>();

                foreach (T candidate in tempResult)
                {
                    int hashcode = candidate.GetHashCode();
                    // On axis 0 every candidate is kept; on later axes only those kept on the
                    // previous axis. For example, {A, B} on x and {B, C} on y leave {B}.
                    if (a == 0 || tempList.ContainsKey(hashcode))
                        result.Add(hashcode, candidate);
                }
            }

            return new List<T>(result.Values);
        }

        public IList<OverlapResult> GetOverlaps()
        {
            SortedList<int, OverlapResult> result = new SortedList<int, OverlapResult>();
            Sort();

            for (int a = 0; a < axis.Length; a++)
            {
                List<OverlapResult> tempresult = Sweep(axis[a]);
                SortedList<int, OverlapResult> templist = result;
                result = new SortedList<int, OverlapResult>();

                foreach (OverlapResult candidate in tempresult)
                {
                    int hashcode = candidate.GetHashCode();
                    // After axis 0, a pair survives only if an equal pair was kept on the previous
                    // axis, looked for along the keys that probing gave pairs of this hash.
                    int probe = hashcode;
                    while (a != 0 && templist.ContainsKey(probe) && !templist[probe].Equals(candidate))
                        probe++;
                    if (!templist.ContainsKey(probe) && a != 0)
                        continue;

                    // Pairs with colliding hashes go to the next free key, so two pairs hashing to
                    // 1687 are stored under 1687 and 1688.
                    while (result.ContainsKey(hashcode))
                        hashcode++;
                    result.Add(hashcode, candidate);
                }
            }

            return result.Values;
        }

        /// <summary>
        /// The range is inclusive at both ends. Both markers of an object can fall inside it, so
        /// results are de-duplicated by hash code.
        /// </summary>
        private List<T> Sweep(IList<SweepObject> list, float min, float max)
        {
            SortedList<int, T> result = new SortedList<int, T>();

            foreach (SweepObject obj in list)
            {
                if (obj._Location >= min && obj._Location <= max)
                {
                    int hashcode = obj._Data.GetHashCode();
                    if (!result.ContainsKey(hashcode))
                        result.Add(hashcode, obj._Data);
                }
            }

            return new List<T>(result.Values);
        }

        /// <summary>
        /// Needs the list sorted. Each start marker is paired with every object still active, then
        /// joins the active set; an end marker removes the first equal entry.
        /// </summary>
        private List<OverlapResult> Sweep(List<SweepObject> list)
        {
            List<OverlapResult> result = new List<OverlapResult>();

            List<T> activeList = new List<T>();
            foreach (SweepObject data in list)
            {
                if (data._Start)
                {
                    foreach (T obj in activeList)
                    {
                        result.Add(new OverlapResult(obj, data._Data));
                    }
                    activeList.Add(data._Data);
                }
                else
                {
                    activeList.Remove(data._Data);
                }
            }

            return result;
        }

        /// <summary>
        /// Re-sorts only after Add or Update have changed markers since the last sort.
        /// </summary>
        public void Sort()
        {
            if (_Dirty)
            {
                _Dirty = false;

                SweepSorter _Sorter = new SweepSorter();
                for (int a = 0; a < axis.Length; a++)
                {
                    axis[a].Sort(_Sorter);
                }
            }
        }

        /// <summary>
        /// Objects never added are ignored. IndexOf finds the marker by reference, since
        /// SweepObject does not override Equals, so each call is a linear search of the axis.
        /// </summary>
        public void Update(T obj, AABB bounds)
        {
            int hash = obj.GetHashCode();
            if (!_AllObjects.ContainsKey(hash)) return;

            List<SweepObject> list = _AllObjects[hash];

            float[] min = bounds.Min;
            float[] max = bounds.Max;

            int listPos = 0;
            for (int a = 0; a < axis.Length; a++)
            {
                int index = axis[a].IndexOf(list[listPos++]);
                axis[a][index]._Location = min[a];

                index = axis[a].IndexOf(list[listPos++]);
                axis[a][index]._Location = max[a];
            }

            _Dirty = true;
        }
    }
}
