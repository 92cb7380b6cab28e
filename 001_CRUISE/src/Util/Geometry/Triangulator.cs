using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CRUISE.Math3D;
namespace CRUISE.Util.Geometry
{
	/// <summary>
	/// A polygon triangulator.
	/// </summary>
	public class Triangulator
	{
		private List<List<Point>> _Edges;
		private TriangulatorEdgeTree[] nodes;
		private List<Point> triangles;
		private List<int> convex;
		private List<int> ears;
		private TriangulatorReflexTree tree;
		private List<Point> masterpoints;
		private List<int> ids;

		public List<Point> Triangulate(List<List<Point>> edges)
		{
			triangles = new List<Point>();
			_Edges = FixIntersections(edges);
			Load();
			for (int i = 0; i < nodes.Length; i++)
				if (nodes[i].Fill)
				{
					NewNode(i);
					while (ids.Count > 0)
					{
						Process();
					}
				}
			return triangles;
		}

		private void Load()
		{
			//Create a list of trees
			nodes = new TriangulatorEdgeTree[_Edges.Count];
			int i;

			for (i = 0; i < _Edges.Count; i++)
			{
				nodes[i] = new TriangulatorEdgeTree();
				nodes[i].Polygon = _Edges[i];
			}

			//Iterators
			int j;
			int k;

			//Build the list of parent/child relationships.
			for (j = 0; j < _Edges.Count; j++)
			{

				for (k = 0; k < _Edges.Count; k++)
					if (j != k)
					{
						if (Utility.PolyIsInsidePoly(_Edges[j], _Edges[k]))
						{
							nodes[j].Children.Add(nodes[k]);
							nodes[k].Parents.Add(nodes[j]);
						}
					}
			}
			/* Loop through each node resolving multiple parentage problems */
			List<TriangulatorEdgeTree> branch;
			int l;

			foreach (TriangulatorEdgeTree t in nodes)
			{
				branch = new List<TriangulatorEdgeTree>();
				if (t.Parents.Count > 1)
				{
					TriangulatorEdgeTree.BuildParentStack(t, branch);
					branch.Sort(t);
					for (l = 0; l < branch.Count - 1; ++l)
					{
						branch[l].Children.Remove(t);
					}
				}
			}

			//Get the root
			TriangulatorEdgeTree rootnode = new TriangulatorEdgeTree();

			//Attach all parent poly's to the root.
			foreach (TriangulatorEdgeTree t in nodes)
			{
				if (t.Parents.Count == 0)
				{
					rootnode.Children.Add(t);
				}
			}
			rootnode.CalculateFill(false, 0);
			foreach (TriangulatorEdgeTree t in nodes)
			{
				if (t.Fill)
				{
					t.Children.Sort(new NodeSorter());
				}
			}

			foreach (TriangulatorEdgeTree t in nodes)
			{
				if (t.Fill)
					t.Cut();
			}

		}

		public void NewNode(int curnode)
		{
			tree = new TriangulatorReflexTree();
			masterpoints = nodes[curnode].Polygon;
			ids = new List<int>();

			//Remove the same vectors.
			int x = 1; Point last = masterpoints[0];
			while (x < masterpoints.Count)
			{
				if (last.Equals(masterpoints[x]))
				{
					masterpoints.RemoveAt(x);
				}
				else
				{
					last = masterpoints[x]; ++x;
				}
			}

			//Remove same end/start
			if (masterpoints.Count > 0)
				if (masterpoints[0].Equals(masterpoints[masterpoints.Count - 1]))
					masterpoints.RemoveAt(masterpoints.Count - 1);

			// do not edit below this point.
			if (!Utility.IsClockwise(masterpoints))
			{
				masterpoints.Reverse();
			}

			for (int a = 0; a < masterpoints.Count; ++a)
			{
				ids.Add(a);
			}

			//Create the list for the points.
			convex = new List<int>();
			ears = new List<int>();

			//Analyze the angle for each of the ID's
			for (int a = 0; a < masterpoints.Count; ++a)
			{
				List<Point> triangle = LookupIds(GetTriangle(a, ids), masterpoints);

				float ang = GetAngle(triangle[0], triangle[1], triangle[2]);
				if (ang < 180.0f)
				{
					convex.Add(a);
				}
				else
				{
					tree.AddReflex(masterpoints[a], a);
				}
			}
			//Finish the tree
			tree.EndLoad();

			//Calculate if any of the points are an 'ear'		
			for (int x2 = 0; x2 < convex.Count; ++x2)
			{
				int cur = convex[x2];
				if (IsEar(LookupIds(GetTriangle(cur, ids), masterpoints), tree))
				{
					ears.Add(convex[x2]);
				}
			}

			Output("Ears", ears);
			Output("Conx", convex);
		}

		public void Process()
		{

			if (ids.Count > 3)
			{
				//Get an ear.
				if (ears.Count == 0)
				{
					ids.Clear();
					return;
				}
				int earindx = ears[0];
				ears.RemoveAt(0);
				List<int> triangle = GetTriangle(earindx, ids);

				//Add triangle to the triangles list.
				triangles.AddRange(LookupIds(triangle, masterpoints));

				ids.Remove(earindx); convex.Remove(earindx);

				triangle.RemoveAt(1);
				//Test left and right corners.
				foreach (int x in triangle)
				{
					List<Point> curtri = LookupIds(GetTriangle(x, ids), masterpoints);
					float ang = GetAngle(curtri[0], curtri[1], curtri[2]);
					if (!ears.Contains(x))
					{
						//It wasn't an ear, but may be one now.
						if (ang < 180.0f)
						{
							tree.RemoveReflex(curtri[1], x);
							// convex now
							convex.Add(x);
							if (IsEar(curtri, tree))
							{
								ears.Insert(0, x);
							}
						}
					}
					else
					{
						//If it is INSIDE, it stopped being an ear
						if (!IsEar(curtri, tree))
							ears.Remove(x);
					}

				}


				Output("Ears", ears);
				Output("Conx", convex);
			}
			else
			{
				triangles.AddRange(LookupIds(ids, masterpoints));

				ids.Clear();
			}

		}

		private static List<Point> LookupIds(List<int> list, List<Point> masterpoints)
		{
			List<Point> ps = new List<Point>();
			foreach (int i in list)
			{
				ps.Add(masterpoints[i]);
			}
			return ps;
		}

		private static void Output(string label, List<int> ears)
		{

		}

		/// <summary>
		/// Calculates if a point is an ear based on the objects in the polygon line tree.
		/// </summary>
		private static bool IsEar(List<Point> triangle, TriangulatorReflexTree tree)
		{
			//Get leafs on the right.
			List<Point> test = new List<Point>();
			tree.GetPossibleOverlapPoints(TriangulatorReflexTree.BuildAABB(triangle), test);

			//Check if the triangle overlaps with any of the values.
			foreach (Point v in test)
			{
				if (Utility.PointInPoly2d(triangle, v, false) || IsOnSide(triangle, v))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Whether v lies on a side of the triangle without being one of its corners. The
		/// crossing test above counts such a point as inside on some sides only, and a reflex
		/// point on a straight run of the outline, as in an H, must block the ear too.
		/// </summary>
		private static bool IsOnSide(List<Point> triangle, Point v)
		{
			if (triangle.Contains(v))
				return false;
			for (int i = 0; i < 3; i++)
			{
				Point a = triangle[i];
				Point b = triangle[(i + 1) % 3];
				if ((b.X - a.X) * (v.Y - a.Y) == (b.Y - a.Y) * (v.X - a.X)
					&& Math.Min(a.X, b.X) <= v.X && v.X <= Math.Max(a.X, b.X)
					&& Math.Min(a.Y, b.Y) <= v.Y && v.Y <= Math.Max(a.Y, b.Y))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Request a triangle centered at i.
		/// </summary>
		private static List<int> GetTriangle(int i, List<int> points)
		{
			//Get the current index
			i = points.IndexOf(i);

			List<int> o = new List<int>();
			o.Add(points[(i - 1 + points.Count) % points.Count]);
			o.Add(points[i]);
			o.Add(points[(i + 1) % points.Count]);
			return o;
		}

		/// <summary>
		/// Calculates the angle based on the current position.
		/// </summary>

		private static float GetAngle(Point last, Point cur, Point next)
		{
			last -= cur;
			next -= cur;
			return last.AngleTo(next).Degrees;
		}


		private List<List<Point>> FixIntersections(List<List<Point>> edges)
		{
			int i, j;

			for (i = 0; i < edges.Count; i++)
			{
				List<Point> edge1 = edges[i];
				for (j = i + 1; j < edges.Count; j++)
				{
					List<Point> edge2 = edges[j];
					bool intersects = false;
					Point p = new Point();

					int k, l;
					for (k = 0; k < edge1.Count && !intersects; k++)
					{
						LineSegment seg1 = new LineSegment(edge1[k], edge1[(k + 1) % edge1.Count]);
						for (l = 0; l < edge2.Count && !intersects; l++)
						{
							LineSegment seg2 = new LineSegment(edge2[l], edge2[(l + 1) % edge2.Count]);
							p = (Point)seg1.Collides(seg2);
							intersects = !(p.X.Equals(float.NaN));
						}
					}
					if (intersects)
					{
						//at this point, we need to swallow the second edge in the first.
						//first, we'll need to determine orientation on both to make sure
						//there is no loop.

						//Insert the current point within the first edge now.
						edge1.Insert(k, p);
						if (Utility.IsClockwise(edge1) == Utility.IsClockwise(edge2))
							edge2.Reverse();
						edge1.InsertRange(k, edge2);
						edge1.Insert(k, p);

						//Remove the second edge and start over.
						edges.RemoveAt(j);
						--i;
						break;
					}
				}
			}

			for (i = 0; i < edges.Count; i++)
			{
				List<Point> intPoints = new List<Point>();
				List<Point> edge = edges[i];
				bool intersects = false;
				Point p = new Point();
				int k, l;
				for (k = 0; k < edge.Count && !intersects; k++)
				{
					LineSegment seg1 = new LineSegment(edge[k], edge[(k + 1) % edge.Count]);
					for (l = (k + 1); l < edge.Count && !intersects; l++)
					{
						LineSegment seg2 = new LineSegment(edge[l], edge[(l + 1) % edge.Count]);
						p = (Point)seg1.Collides(seg2);
						if (!p.X.Equals(float.NaN) && !intPoints.Contains(p))
						{
							edge.Insert(l + 1, p);
							edge.Reverse(k + 1, l - k);
							edge.Insert(k + 1, p);
							intPoints.Add(p);
						}
					}
				}
			}
			return edges;
		}
	}

	internal class NodeSorter : IComparer<TriangulatorEdgeTree>
	{
		private Dictionary<TriangulatorEdgeTree, float> rightmost = new Dictionary<TriangulatorEdgeTree, float>();

		public int Compare(TriangulatorEdgeTree x, TriangulatorEdgeTree y)
		{
			//Find rightmost point.
			CalcRightmost(x);
			CalcRightmost(y);
			return rightmost[x].CompareTo(rightmost[y]);
		}

		private void CalcRightmost(TriangulatorEdgeTree y)
		{
			if (!rightmost.ContainsKey(y))
			{
				float rm = float.MinValue;
				foreach (Point p in y.Polygon)
					if (p.X > rm)
						rm = p.X;
				rightmost[y] = rm;
			}
		}
	}
}
