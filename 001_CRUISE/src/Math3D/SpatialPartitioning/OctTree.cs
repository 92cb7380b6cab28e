/*
 * Spatial index that files each object under every smallest cell its box touches. Add walks down
 * from the root, which covers the constructor's bounds. It splits a node into eight octants the
 * first time an object reaches it while the node's squared diagonal still exceeds the squared
 * resolution. Query walks the same cells and gathers the objects of each intersecting leaf.
 */
using System.Collections.Generic;

namespace CRUISE.Math3D.SpatialPartitioning
{
    /// <summary>
    /// Very basic octtree
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OctTree<T> : PartitionMethod<T>
    {
        OctreeNode _Root;
        float _ResolutionSquared;
        public OctTree(AABB bounds, float resolution)
        {
            _Root = new OctreeNode(bounds);
            // Kept squared so nodes can compare it with Size, which is also squared, without
            // taking a square root.
            _ResolutionSquared = resolution * resolution;
        }

        public void Add(T obj, AABB bounds)
        {
            _Root.Add(obj, bounds, _ResolutionSquared);
        }

        public List<T> Query(AABB bounds)
        {
            List<T> results = new List<T>();
            _Root.Query(bounds, results);
            return results;
        }

        class OctreeNode
        {
            /// <summary>
            /// For a cube of edge 8, Size is 8*8*3 = 192; with resolution 2 (squared 4), cubes of
            /// edge 4 and 2 still split (48 and 12), and only edge-1 cubes (3) hold objects.
            /// </summary>
            float Size; // Square resolution

            OctreeNode[] _Children;
            AABB _Bounds;
            LinkedList<T> _Objects = new LinkedList<T>();

            public OctreeNode(AABB bounds)
            {
                _Bounds = bounds;
                Size = _Bounds.Size.LengthSquared;
            }

            public void Add(T obj, AABB bounds, float resolutionsquared)
            {
                // A box outside this node's bounds is not stored here, so a box outside the root
                // is not stored at all.
                if (bounds.Intersects(_Bounds))
                {
                    if (Size > resolutionsquared)
                    {
                        if (_Children == null)
                        {
                            Split();
                        }
                        foreach (OctreeNode child in _Children)
                        {
                            child.Add(obj, bounds, resolutionsquared);
                        }
                    }
                    else
                    {
                        // Objects are kept only in nodes too small to split, and those never get
                        // children, so a node holds either children or objects.
                        _Objects.AddFirst(obj);
                    }
                }
            }

            void Split()
            {
                _Children = new OctreeNode[8];
                Vector min = _Bounds.Min;
                Vector max = _Bounds.Max;
                Vector center = _Bounds.Center;

                // The 0/1 flags passed to Swizzle follow the bits of the child index, X in bit 0,
                // Y in bit 1 and Z in bit 2, so the eight calls cover each combination once.
                _Children[0] = new OctreeNode(new AABB(
                    min.Swizzle(center, 0, 0, 0),
                    center.Swizzle(max, 0, 0, 0)));
                _Children[1] = new OctreeNode(new AABB(
                    min.Swizzle(center, 1, 0, 0),
                    center.Swizzle(max, 1, 0, 0)));
                _Children[2] = new OctreeNode(new AABB(
                    min.Swizzle(center, 0, 1, 0),
                    center.Swizzle(max, 0, 1, 0)));
                _Children[3] = new OctreeNode(new AABB(
                    min.Swizzle(center, 1, 1, 0),
                    center.Swizzle(max, 1, 1, 0)));
                _Children[4] = new OctreeNode(new AABB(
                    min.Swizzle(center, 0, 0, 1),
                    center.Swizzle(max, 0, 0, 1)));
                _Children[5] = new OctreeNode(new AABB(
                    min.Swizzle(center, 1, 0, 1),
                    center.Swizzle(max, 1, 0, 1)));
                _Children[6] = new OctreeNode(new AABB(
                    min.Swizzle(center, 0, 1, 1),
                    center.Swizzle(max, 0, 1, 1)));
                _Children[7] = new OctreeNode(new AABB(
                    min.Swizzle(center, 1, 1, 1),
                    center.Swizzle(max, 1, 1, 1)));
            }

            public void Query(AABB bounds, List<T> results)
            {
                if (bounds.Intersects(_Bounds))
                {
                    if (_Children != null)
                    {
                        foreach(OctreeNode child in _Children)
                        {
                            child.Query(bounds, results);
                        }
                    }
                    else
                    {
                        // An object that spans several leaves is added once per leaf, so results
                        // can hold it more than once.
                        results.AddRange(_Objects);
                    }
                }
            }
        }
    }
}
