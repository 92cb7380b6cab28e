/*
 * Exercises the spatial partition structures through the shared PartitionMethod interface and
 * through their own members. The first test adds two small cubes to an octree, a uniform grid and
 * a sort-and-sweep list, checks that each query returns only overlapping items, and then probes
 * grid cells and out-of-range boxes. The second checks the pairs SortAndSweep reports before and
 * after an Update. The third reads the private root of a BlockTree by reflection to confirm it
 * counts and bounds every added box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CRUISE.Math3D;
using CRUISE.Math3D.SpatialPartitioning;
using CRUISE.SpatialPartitioning;
using Xunit;

namespace CRUISE.Tests
{
    public class SpatialTests
    {
        private static AABB Cube(float min, float max)
        {
            return new AABB(new Vector(min, min, min), new Vector(max, max, max));
        }

        [Fact]
        public void PartitionsFindWhatOverlapsTheQuery()
        {
            // Over a span of 10 with an argument of 4, the grid is expected to have 3 cells per
            // axis, as checked below.
            PartitionMethod<string>[] methods = { new OctTree<string>(Cube(0, 8), 2), new UniformGrid<string>(Cube(0, 10), 4), new SortAndSweep<string>() };
            foreach (PartitionMethod<string> method in methods)
            {
                method.Add("a", Cube(1, 1.5f));
                method.Add("b", Cube(6, 7));
                List<string> found = method.Query(Cube(0, 3));
                Assert.Contains("a", found);
                Assert.DoesNotContain("b", found);
                // Distinct is applied because a structure may return an item once for each cell or
                // node it occupies.
                Assert.Equal(new[] { "b" }, method.Query(Cube(5.5f, 6.5f)).Distinct());
            }

            UniformGrid<string> grid = (UniformGrid<string>)methods[1];
            Assert.Equal(new Vector(3, 3, 3), grid.CellCount);
            Assert.Equal(new[] { "b" }, grid[5, 5, 5]);
            // A cell where nothing was added gives null, not an empty list.
            Assert.Null(grid[9, 9, 9]);
            // Boxes reaching past the grid keep to the cells inside it.
            grid.Add("c", Cube(11, 14));
            // c lies wholly beyond the 0..10 grid and is still found, because its box was placed
            // in the edge cells.
            Assert.Equal(new[] { "c" }, grid.Query(Cube(10.5f, 20)).Distinct());
            // The query from -5 to 1 reaches the first cell and finds a, whose box starts at 1; a
            // fits in one cell, so no Distinct is needed.
            Assert.Equal(new[] { "a" }, grid.Query(Cube(-5, 1)));
        }

        [Fact]
        public void SortAndSweepReportsOverlappingPairsAfterUpdates()
        {
            SortAndSweep<string> sweep = new SortAndSweep<string>();
            sweep.Add("a", Cube(0, 2));
            sweep.Add("b", Cube(1, 3));
            sweep.Add("c", Cube(5, 6));
            IList<SortAndSweep<string>.OverlapResult> overlaps = sweep.GetOverlaps();
            // Only a (0..2) and b (1..3) overlap; c at 5..6 touches neither.
            Assert.Single(overlaps);
            Assert.Equal(new SortAndSweep<string>.OverlapResult("b", "a"), overlaps[0]);

            // Moving c to 2.5..4 makes it overlap b (1..3) but not a (0..2), which gives two
            // pairs.
            sweep.Update("c", Cube(2.5f, 4));
            Assert.Equal(2, sweep.GetOverlaps().Count);
            Assert.Contains(new SortAndSweep<string>.OverlapResult("b", "c"), sweep.GetOverlaps());
            // Results are sorted so the check does not depend on query order.
            Assert.Equal(new[] { "b", "c" }, sweep.Query(Cube(2.5f, 3.5f)).OrderBy(s => s));
        }

        [Fact]
        public void BlockTreeHoldsEveryBoxUnderItsRoot()
        {
            BlockTree<int> tree = new BlockTree<int>(1);
            // The first box also starts at the origin, so starting the union from this zero-size
            // cube adds no extra volume.
            AABB all = Cube(0, 0);
            for (int i = 0; i < 6; i++)
            {
                // Min x runs through i*3 mod 7 (0, 3, 6, 2, 5, 1) while y climbs by one, so each
                // box of height 2 overlaps its neighbours along y.
                AABB box = new AABB(new Vector(i * 3 % 7, i, 0), new Vector(i * 3 % 7 + 1, i + 2, 1));
                tree.Add(i, box);
                all.GrowToInclude(box);
            }
            BlockTree<int>.Node root = (BlockTree<int>.Node)typeof(BlockTree<int>).GetField("_Root", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree);
            // The root must count all six items, and its box must equal the union built up in the
            // loop.
            Assert.Equal(6, root.Count);
            Assert.Equal(all, root.BoundingBox);
        }
    }
}
