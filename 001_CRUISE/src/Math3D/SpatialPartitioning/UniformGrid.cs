using System.Collections.Generic;

namespace CRUISE.Math3D.SpatialPartitioning {
    /// <summary> Divides space into uniformly sized chunks </summary>
    public class UniformGrid<T> : PartitionMethod<T> {
        /// <summary>
        /// Cells are created only when the first item is added, so empty cells stay null.
        /// </summary>
        private List<T>[,,] _Data;
        private AABB _Region;
        private Vector _CellSize;
        private Vector _CellCount;
        public UniformGrid(AABB region, int cellsize){
            this.Init(region, new Vector(cellsize,cellsize,cellsize));
        }

        public UniformGrid(AABB region, Vector cellsize) {
            this.Init(region, cellsize);
        }

        /// <summary>
        /// The region is snapped outward to whole cells before counting them, so each count is a
        /// whole number; for example 0 to 25 with size 10 becomes 0 to 30, giving 3 cells.
        /// </summary>
        private void Init(AABB region, Vector cellsize) {
            _Region = region;
            _CellSize = cellsize;
            this._Region = this.SnapToGrid(this._Region);
            _CellCount = this._Region.Size / _CellSize;
            _Data = new List<T>[(int)_CellCount.X, (int)_CellCount.Y, (int)_CellCount.Z];
        }

        private AABB SnapToGrid(AABB box) {
            box.Min = (box.Min / this._CellSize).Floor() * this._CellSize;
            box.Max = (box.Max / this._CellSize).Ceiling() * this._CellSize;
            return box;
        }

        public AABB Region {
            get { return _Region; }
        }

        public Vector CellSize {
            get { return _CellSize; }
        }

        public Vector CellCount {
            get { return _CellCount; }
        }

        /// <summary>
        /// A point on Region.Max maps one past the last cell.
        /// </summary>
        private int[] GetIndexFor(Vector point) {
            Vector retVector = (point - Region.Min) / _CellSize;
            return (int[])retVector;
        }

        /// <summary> Adds the item to the grid </summary>
        public void Add(T item, AABB region) {
            // An item spanning several cells is added to each one, so Query can return duplicates.
            foreach (int[] index in GetIndexes(region)) {
                List<T> list = this._Data[index[0], index[1], index[2]];
                if (list == null) {
                    list = new List<T>();
                    this._Data[index[0], index[1], index[2]] = list;
                }
                list.Add(item);
            }
        }

        /// <summary> Searches the grid in the region and returns items </summary>
        public List<T> Query(AABB region) {
            List<T> retList = new List<T>();
            foreach (int[] index in this.GetIndexes(region)) {
                List<T> list = this._Data[index[0], index[1], index[2]];
                if (list == null) continue;
                retList.AddRange(list);
            }
            return retList;
        }

        /// <summary> Returns indexes that are in the grid and encompassed by the given box </summary>
        private IEnumerable<int[]> GetIndexes(AABB region) {
            // The region is snapped so the loops step exactly cell by cell, and cut to the grid so
            // cells outside it are skipped.
            region = this.SnapToGrid(region);
            region.Min = region.Min.Max(_Region.Min);
            region.Max = region.Max.Min(_Region.Max);
            for (float x = region.Min.X; x < region.Max.X; x += this._CellSize.X) {
                for (float y = region.Min.Y; y < region.Max.Y; y += this._CellSize.Y) {
                    for (float z = region.Min.Z; z < region.Max.Z; z += this._CellSize.Z) {
                        yield return GetIndexFor(new Vector(x, y, z));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no item has been added to that cell.
        /// </summary>
        public List<T> this[float x, float y, float z] {
            get {
                int[] id = GetIndexFor(new Vector(x, y, z));
                return this._Data[id[0], id[1], id[2]];
            }
        }
    }
}
