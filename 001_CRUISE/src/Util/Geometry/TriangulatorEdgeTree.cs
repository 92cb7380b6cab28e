/*
 * Holds one polygon of a tree of nested outlines used for triangulation: each node has its
 * polygon, the child polygons nested inside it and the parent polygons around it. CalculateFill
 * marks alternate depths as filled and unfilled. Cut joins a node's direct children into its own
 * polygon through bridge edges, giving one outline that ear clipping can handle. BuildParentStack
 * and the two comparers order nodes from outer to inner, or by their smallest Y.
 */
using System;
using System.Collections.Generic;
using CRUISE.Math3D;

namespace CRUISE.Util.Geometry
{
    public class TriangulatorEdgeTree : IComparer<TriangulatorEdgeTree>
    {
        public override string ToString()
        {
            return string.Format("<Tree Count:{0}>", Polygon.Count);
        }

        private List<TriangulatorEdgeTree> _Children = new List<TriangulatorEdgeTree>();
        private List<TriangulatorEdgeTree> _Parents = new List<TriangulatorEdgeTree>();

        /// <summary>
        /// Orders trees by the smallest Y among their points. The value is computed once per tree
        /// and cached, so one sorter instance does not see later changes to a polygon; an empty
        /// polygon counts as float.MaxValue.
        /// </summary>
        private class NodeSorter : IComparer<TriangulatorEdgeTree>
        {
            Dictionary<TriangulatorEdgeTree, float> leftmost = new Dictionary<TriangulatorEdgeTree, float>();

            #region IComparer<TriangulatorEdgeTree> Members

            public int Compare(TriangulatorEdgeTree x, TriangulatorEdgeTree y)
            {
                CalcLeftmost(x);
                CalcLeftmost(y);
                return leftmost[x].CompareTo(leftmost[y]);
            }

            private void CalcLeftmost(TriangulatorEdgeTree y)
            {
                if (!leftmost.ContainsKey(y))
                {
                    float left = float.MaxValue;
                    foreach (Point p in y.Polygon)
                    {
                        if (p.Y < left)
                            left = p.Y;
                    }
                    leftmost[y] = left;
                }
            }

            #endregion
        }

        private List<Point> _Polygon;
        public List<Point> Polygon
        {
            get { return _Polygon; }
            set { _Polygon = value; }
        }

        public List<TriangulatorEdgeTree> Children
        {
            get { return _Children;; }
            set { _Children = value; }
        }

        public List<TriangulatorEdgeTree> Parents
        {
            get { return _Parents; }
            set { _Parents = value; }
        }

        bool _Fill;
        public bool Fill
        {
            get { return _Fill; }
            set { _Fill = value; }
        }

        int _Depth;
        public int Depth
        {
            get { return _Depth; }
            set { _Depth = value; }
        }

        /// <summary>
        /// Example: CalculateFill(true, 0) on an outline holding a hole that holds an island marks
        /// the outline true at depth 0, the hole false at depth 1 and the island true at depth 2.
        /// </summary>
        public void CalculateFill(bool thisfill, int depth)
        {
            _Depth = depth;
            _Fill = thisfill;
            foreach (TriangulatorEdgeTree t in Children)
                t.CalculateFill(!thisfill, depth + 1);
        }

        /// <summary>
        /// Only the Polygon reference is copied, so the clone shares the same list and Cut on
        /// either one changes both; children and parents are not copied.
        /// </summary>
        public TriangulatorEdgeTree Clone()
        {
            TriangulatorEdgeTree t = new TriangulatorEdgeTree();
            t.Polygon = Polygon;
            return t;
        }

        /// <summary>
        /// Destructive operation that cuts this polygon along all its children to make it all one big polygon so ear clipping to happen
        /// </summary>
        public void Cut()
        {
            if (CRUISE.Math3D.Utility.IsClockwise(Polygon))
                Polygon.Reverse();

            foreach (TriangulatorEdgeTree child in Children)
            {
                // Each child is made to wind opposite to this polygon, so the merged outline goes
                // around the hole the other way.
                if(CRUISE.Math3D.Utility.IsClockwise(child.Polygon) == CRUISE.Math3D.Utility.IsClockwise(Polygon))
                    child.Polygon.Reverse();

                int stcut = 0;
                float shortest = float.MaxValue;
                int fromcut = 0;
                // Compares every child vertex with every outer vertex to find the closest pair
                // whose cut enters the polygon's inside. Pairs at zero distance are skipped, and
                // on a tie the later pair wins because of <=. If no pair qualifies, both indexes
                // stay 0.
                for (int i = 0; i < child.Polygon.Count; i++)
                {
                    for (int j = 0; j < Polygon.Count; j++)
                    {
                        float d = Polygon[j].DistanceSquared(child.Polygon[i]);
                        if (d <= shortest && d > 0 && OpensTowards(j, child.Polygon[i]))
                        {
                            fromcut = j;
                            shortest = d;
                            stcut = i;
                        }
                    }
                }
                // Example: outer A,B,C,D with fromcut 1 (B) and child p,q,r with stcut 1 (q)
                // becomes A,B,q,r,p,C,D. The next two inserts make it A,B,q,r,p,q,B,C,D, a closed
                // detour from B to q, around the child and back to B.
                for (int i = 0; i < child.Polygon.Count; i++)
                {
                    Polygon.Insert(i + fromcut + 1, child.Polygon[(i + stcut) % child.Polygon.Count]);
                }
                Polygon.Insert(child.Polygon.Count + fromcut + 1, Polygon[fromcut]);
                Polygon.Insert(child.Polygon.Count + fromcut + 1, child.Polygon[stcut]);
            }
        }

        /// <summary>
        /// Whether the corner at Polygon[j] opens towards p, so that a cut from it to p goes into the polygon's inside.
        /// Of the two copies of a point that an earlier cut left, only the one on p's side does.
        /// </summary>
        private bool OpensTowards(int j, Point p)
        {
            Point at = Polygon[j];
            Point prev = Polygon[(j + Polygon.Count - 1) % Polygon.Count] - at;
            Point next = Polygon[(j + 1) % Polygon.Count] - at;
            Point to = p - at;
            // When next.Cross(prev) is positive the corner is treated as convex, and p must pass
            // both side tests; otherwise the corner is reflex and passing either test is enough.
            bool afternext = next.Cross(to) > 0, beforeprev = to.Cross(prev) > 0;
            return next.Cross(prev) > 0 ? afternext && beforeprev : afternext || beforeprev;
        }

        /// <summary>
        /// Collects every ancestor reachable through Parents, depth first. The Contains check skips
        /// an ancestor already added, so a shared ancestor appears once and a cycle cannot recurse
        /// forever.
        /// </summary>
        public static void BuildParentStack(TriangulatorEdgeTree t, List<TriangulatorEdgeTree> parents)
        {
            foreach (TriangulatorEdgeTree n in t.Parents)
            {
                if (!parents.Contains(n))
                {
                    parents.Add(n);
                    BuildParentStack(n, parents);
                }
            }
        }

        #region IComparer<TriangulatorEdgeTree> Members

        /// <summary>
        /// Puts a direct parent before its child; it looks only one level up, and unrelated trees
        /// compare as equal.
        /// </summary>
        public int Compare(TriangulatorEdgeTree x, TriangulatorEdgeTree y)
        {
            if (x == y)
                return 0;
            if (y.Parents.Contains(x))
                return -1;
            if (x.Parents.Contains(y))
                return 1;
            return 0;
        }

        #endregion
    }
}
