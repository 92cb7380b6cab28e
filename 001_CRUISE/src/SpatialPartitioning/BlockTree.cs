/*
 * Builds a binary tree of objects keyed by axis-aligned boxes. Add walks down from the root,
 * choosing at each branch the child nearer the new box. Where it reaches an empty spot it puts a
 * new one-object leaf; where it reaches an old leaf it pairs that leaf with the new one under a
 * new branch. Branch boxes grow on the way back up, so each encloses its subtree. The Split
 * helpers halve a box along its longest axis.
 */
using System;
using System.Collections.Generic;
using CRUISE.Math3D;

namespace CRUISE.SpatialPartitioning
{
	public class BlockTree<T>
	{
		public BlockTree(Single Resolution)
		{
			this._Resolution = Resolution;
		}

		private Single _Resolution;
		private Node _Root;


		public void Add(T obj, AABB box)
		{
			this._Root = Add(this._Root,obj,box);
		}


		
		/// <summary>
		/// Returns the subtree that takes node's place, so every caller stores the result back.
		/// </summary>
		private Node Add(Node node, T obj, AABB box)
		{
			if(node == null)
			{
				Leaf leaf = new Leaf();
				leaf.Data.Add(obj);
				leaf.BoundingBox = box;

				return leaf;
			}
			// A leaf reached here is never filled further; it becomes the left child of a new
			// branch.
			if(node is Leaf)
			{
				Branch b = new Branch();
				b.BoundingBox = node.BoundingBox;
				b.BoundingBox.GrowToInclude(box);
				b.Left = node;
				Leaf leaf = new Leaf();
				leaf.BoundingBox = box;
				leaf.Data.Add(obj);
				b.Right = leaf;

				return b;
			}
			Branch branch = node as Branch;
			
			// Order of choice: a child with negative distance, left first; then the smaller
			// distance; on an exact tie, the child whose center is nearer, right if still tied.
			// E.g. distances 4 and 9 send the box left.
			Single distl = box.DistanceSquared(branch.Left.BoundingBox);
			Single distr = box.DistanceSquared(branch.Right.BoundingBox);
			if(distl < 0)
			{
				branch.Left = Add(branch.Left,obj,box);
			}
			else if(distr < 0)
			{
				branch.Right = Add(branch.Right,obj,box);
			}
			else if(distl < distr)
			{
				branch.Left = Add(branch.Left,obj,box);
			}
			else if(distr < distl)
			{
				branch.Right = Add(branch.Right,obj,box);
			}
			else
			{
				//exact center, so do it for halves.
				Vector fromL = box.Center - branch.Left.BoundingBox.Center;
				if(fromL.LengthSquared < (box.Center - branch.Right.BoundingBox.Center).LengthSquared)
				{
					branch.Left = Add(branch.Left,obj,box);
				}
				else
				{
					branch.Right = Add(branch.Right,obj,box);
				}
				this.left = !this.left;
			}
			branch.BoundingBox.GrowToInclude(box);
			return branch;
		}

		private void Split(Node node, AABB gridbounds)
		{
			if(node == null)
			{
				node = new Leaf();
				node.BoundingBox = gridbounds;
				return;
			}
			Branch b = new Branch();
			b.BoundingBox = node.BoundingBox;
			b.BoundingBox.GrowToInclude(gridbounds);

			AABB leftbox, rightbox;
			Split(b.BoundingBox, out leftbox, out rightbox);
			b.Left = node;
			b.Right = new Leaf();
			b.Right.BoundingBox = gridbounds;

			node = b;
		}

		/// <summary>
		/// Later axis checks overwrite earlier ones, so a cube is split on Z. The mask halfvals has
		/// 1 on the split axis, so the right box starts where the floored left box ends on that
		/// axis only; e.g. a left max of 2.5 floors to 2 and the right box starts at 2.
		/// </summary>
		private void Split(AABB box, out AABB left, out AABB right)
		{
			Single maxdim = Math.Max(box.Size.X,Math.Max(box.Size.Y,box.Size.Z));
			Vector half = Vector.Zero;
			if(maxdim == box.Size.X)
				half = new Vector(0.5f,1,1);
			if(maxdim == box.Size.Y)
				half = new Vector(1,0.5f,1);
			if(maxdim == box.Size.Z)
				half = new Vector(1,1,0.5f);
			float[] halfvals = (float[])half;
			for(int i = 0; i < 3; i++)
			{
				if(halfvals[i] == 0.5F)
					halfvals[i] = 1;
				else
					halfvals[i] = 0;
			}

			Vector leftsize = box.Size * half;
			left = new AABB(box.Min,box.Min + leftsize);
			left.Max = left.Max.Floor();
			
			right = new AABB(box.Min + (left.Size * (Vector)halfvals), box.Max);
		}

		private void Split(Branch branch)
		{
			Single maxdim = Math.Max(branch.BoundingBox.Size.X,Math.Max(branch.BoundingBox.Size.Y,branch.BoundingBox.Size.Z));
			Vector half = Vector.Zero;
			if(maxdim == branch.BoundingBox.Size.X)
				half = new Vector(0.5f,1,1);
			if(maxdim == branch.BoundingBox.Size.Y)
				half = new Vector(1,0.5f,1);
			if(maxdim == branch.BoundingBox.Size.Z)
				half = new Vector(1,1,0.5f);
			float[] halfvals = (float[])half;
			for(int i = 0; i < 3; i++)
			{
				if(halfvals[i] == 0.5F)
					halfvals[i] = 1;
				else
					halfvals[i] = 0;
			}

			Vector leftsize = branch.BoundingBox.Size * half;
			AABB left = new AABB(branch.BoundingBox.Min,branch.BoundingBox.Min + leftsize);
			left.Max = left.Max.Floor();
			
			AABB right = new AABB(branch.BoundingBox.Min + (left.Size * (Vector)halfvals), branch.BoundingBox.Max);
			
			// A half larger than 1 on any axis becomes an empty branch, otherwise a leaf; e.g.
			// size (1,1,1) makes a leaf.
			if(left.Size.X > 1 || left.Size.Y > 1 || left.Size.Z > 1)
			{
				Branch l = new Branch();
				branch.Left = l;
				l.BoundingBox = left;
			}
			else
			{
				Leaf l = new Leaf();
				branch.Left = l;
				l.BoundingBox = left;
			}

			if(right.Size.X > 1 || right.Size.Y > 1 || right.Size.Z > 1)
			{
				Branch r = new Branch();
				branch.Right = r;
				r.BoundingBox = right;
			}
			else
			{
				Leaf r = new Leaf();
				branch.Right = r;
				r.BoundingBox = right;
			}
		}
		private Boolean left;

		public abstract class Node
		{
			public AABB BoundingBox;
			public abstract Int32 Count { get; }
			public override string ToString()
			{
				return this.BoundingBox.ToString();
			}
		}
		public class Leaf : Node
		{
			public override Int32 Count { get { return Data.Count; } }
			public List<T> Data = new List<T>();
		}
		private class Branch : Node
		{
			public Node Left;
			public Node Right;
			/// <summary>
			/// Counts objects in the leaves below; a missing child counts as zero.
			/// </summary>
			public override Int32 Count { get { return (this.Left == null ? 0 : this.Left.Count) + (this.Right == null ? 0 : this.Right.Count); }}
		}
	}
}
