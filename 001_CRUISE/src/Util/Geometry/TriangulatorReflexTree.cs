/*
 * Bounding-box tree over reflex points that narrows down which points may lie near a query
 * rectangle. Points go in through AddReflex. EndLoad computes the node's bounds and, when more
 * points than the threshold were added, sorts them along the longer side, gives each half to a new
 * child and recurses, so only leaves keep points. GetPossibleOverlapPoints gathers the points of
 * every leaf whose bounds meet the query. RemoveReflex deletes a point by id from leaves whose
 * bounds contain it. Bounds start empty, so EndLoad must run before queries or removals.
 */
using System.Drawing;
using System.Collections.Generic;
using CRUISE.Math3D;
using Point = CRUISE.Math3D.Point;

namespace CRUISE.Util.Geometry
{
    public class TriangulatorReflexTree
    {
        /// <summary>
        /// A node splits when it holds more than this many points; children inherit it. With 16, 40
        /// points split into 20 and 20, then into four leaves of 10.
        /// </summary>
        private int _Threshold = 16;
        private RectangleF _AABB;

        private List<Point> _ReflexPoints = new List<Point>();
        /// <summary>
        /// Parallel to _ReflexPoints: the id at each index belongs to the point at the same index.
        /// </summary>
        private List<int> _IDs = new List<int>();

        private List<TriangulatorReflexTree> _Children = new List<TriangulatorReflexTree>();

        public TriangulatorReflexTree()
        {
        }

        public TriangulatorReflexTree(int threshold)
        {
            _Threshold = threshold;
        }

        /// <summary>
        /// Only appends; bounds and children change only in EndLoad.
        /// </summary>
        public void AddReflex(Point p, int id)
        {
            _ReflexPoints.Add(p);
            _IDs.Add(id);
        }

        /// <summary>
        /// p only selects subtrees and the id selects the entry. Both children are searched because
        /// their bounds can share an edge. Bounds are not shrunk after removal.
        /// </summary>
        public void RemoveReflex(Point p, int id)
        {
            // RectangleF.Top is the smaller Y, so this inclusive test matches the bounds that
            // BuildAABB grows.
            if (p.X >= _AABB.Left && p.X <= _AABB.Right && p.Y >= _AABB.Top && p.Y <= _AABB.Bottom)
            {
                if (_Children.Count > 0)
                {
                    _Children[0].RemoveReflex(p, id);
                    _Children[1].RemoveReflex(p, id);
                }
                else
                {
                    int i = _IDs.IndexOf(id);
                    if (i != -1)
                    {
                        _ReflexPoints.RemoveAt(i);
                        _IDs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Compares indices by the Y of the points they refer to, so sorting the index list lets
        /// points and ids be reordered together.
        /// </summary>
        private class YSorter : IComparer<int>
        {
            private List<Point> _Points;
            public YSorter(List<Point> points)
            {
                _Points = points;
            }

            public int Compare(int x, int y)
            {
                return _Points[x].Y.CompareTo(_Points[y].Y);
            }
        }

        private class XSorter : IComparer<int>
        {
            private List<Point> _Points;
            public XSorter(List<Point> points)
            {
                _Points = points;
            }

            public int Compare(int x, int y)
            {
                return _Points[x].X.CompareTo(_Points[y].X);
            }
        }

        /// <summary>
        /// Grows a zero-size rectangle from the first point, so an empty list throws. Example:
        /// (1,1) then (3,0) widens it by 2 and moves the top up by 1, giving X 1, Y 0, width 2,
        /// height 1.
        /// </summary>
        public static RectangleF BuildAABB(List<Point> points)
        {
            RectangleF bounds = new RectangleF();

            bounds = new RectangleF(points[0].X, points[0].Y, 0, 0);

            foreach (Point pt in points)
            {
                // Contains excludes the right and bottom edges, but a point lying exactly on them
                // fails neither comparison below, so nothing changes.
                if (!bounds.Contains((PointF)pt))
                {
                    if (pt.X < bounds.Left)
                    {
                        float diff = bounds.Left - pt.X;
                        bounds.Width += diff;
                        bounds.X -= diff;
                    }
                    else if (pt.X > bounds.Right)
                    {
                        float diff = pt.X - bounds.Right;
                        bounds.Width += diff;
                    }

                    if (pt.Y < bounds.Top)
                    {
                        float diff = bounds.Top - pt.Y;
                        bounds.Height += diff;
                        bounds.Y -= diff;
                    }
                    else if (pt.Y > bounds.Bottom)
                    {
                        float diff = pt.Y - bounds.Bottom;
                        bounds.Height += diff;
                    }
                }
            }

            return bounds;
        }

        public void EndLoad()
        {
            if (_ReflexPoints.Count > 0)
            {
                _AABB = BuildAABB(_ReflexPoints);

                if (_ReflexPoints.Count > _Threshold)
                {
                    List<int> newIndexes = new List<int>();
                    for (int a = 0; a < _ReflexPoints.Count; a++)
                    {
                        newIndexes.Add(a);
                    }

                    // Splits along the longer side; a square uses X.
                    if (_AABB.Width < _AABB.Height)
                    {
                        newIndexes.Sort(new YSorter(_ReflexPoints));
                    }
                    else
                    {
                        newIndexes.Sort(new XSorter(_ReflexPoints));
                    }

                    List<Point> newReflex = new List<Point>();
                    List<int> newIDs = new List<int>();

                    foreach (int id in newIndexes)
                    {
                        newReflex.Add(_ReflexPoints[id]);
                        newIDs.Add(_IDs[id]);
                    }

                    _ReflexPoints = newReflex;
                    _IDs = newIDs;

                    // The first child gets floor(n/2) points and the second the rest: 17 points
                    // split into 8 and 9.
                    int mid = _ReflexPoints.Count / 2;

                    int position = 0;
                    _Children.Add(new TriangulatorReflexTree(_Threshold));
                    _Children.Add(new TriangulatorReflexTree(_Threshold));

                    for (; position < mid; position++)
                    {
                        _Children[0].AddReflex(_ReflexPoints[position], _IDs[position]);
                    }
                    for (; position < _ReflexPoints.Count; position++)
                    {
                        _Children[1].AddReflex(_ReflexPoints[position], _IDs[position]);
                    }

                    // Interior nodes keep no points, so queries and removals reach points only
                    // through leaves.
                    _ReflexPoints.Clear();
                    _IDs.Clear();

                    _Children[0].EndLoad();
                    _Children[1].EndLoad();
                }
            }
        }

        public void GetPossibleOverlapPoints(RectangleF aabb, List<Point> result)
        {
            // Inclusive, as "meet" says: RectangleF.IntersectsWith misses bounds that only touch,
            // or that are a line, as when every reflex point lies on one straight edge.
            if (_AABB.Left <= aabb.Right && aabb.Left <= _AABB.Right && _AABB.Top <= aabb.Bottom && aabb.Top <= _AABB.Bottom)
            {
                if (_Children.Count == 0)
                {
                    // Adds the whole leaf, including points outside the query, so callers must
                    // still test each point.
                    result.AddRange(_ReflexPoints);
                }
                else
                {
                    _Children[0].GetPossibleOverlapPoints(aabb, result);
                    _Children[1].GetPossibleOverlapPoints(aabb, result);
                }
            }
        }
    }
}
