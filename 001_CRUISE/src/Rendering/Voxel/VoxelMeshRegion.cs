/*
 * Stores a cube of byte voxels, where 0 means empty, in a lazily allocated jagged array, and
 * offers point access, binary save and load, ray picking and enumeration of the filled cells.
 * Writes through the indexer and Load set the Changed flag and mark each written byte value in
 * MaterialsPresent, and nothing here clears either. Save and Load share one layout. Load relies on
 * the region having been built with the same size as the one that saved it.
 */
namespace CRUISE.Rendering.Voxel {
    using System.Collections.Generic;
    using System.IO;
    using CRUISE.Math3D;

    internal class VoxelMeshRegion {
        private bool _Changed = false;

        public bool Changed {
            get { return _Changed; }
            set { _Changed = value; }
        }

        /// <summary>
        /// One flag per byte value, set whenever that value is written or loaded. It is never
        /// cleared, so removed materials stay marked.
        /// </summary>
        private bool[] _MaterialsPresent = new bool[256];
        private int _Size;
        private int _LocX;
        private int _LocY;
        private int _LocZ;
        /// <summary>
        /// Indexed [x][y][z], each level _Size long. An x slice or y row stays null until something
        /// is written into it, and a null one reads as all zeros.
        /// </summary>
        private byte[][][] _Data;

        public VoxelMeshRegion(int x, int y, int z, int size) {
            _LocX = x;
            _LocY = y;
            _LocZ = z;
            _Size = size;
            _Data = new byte[size][][];
        }

        public int LocX {
            get { return _LocX; }
            set { _LocX = value; }
        }

        public int LocY {
            get { return _LocY; }
            set { _LocY = value; }
        }

        public int LocZ {
            get { return _LocZ; }
            set { _LocZ = value; }
        }

        public bool[] MaterialsPresent {
            get {
                return _MaterialsPresent;
            }
        }

        public byte this[int x, int y, int z] {
            get {
                // Reading never allocates: a missing slice or row yields 0.
                if (_Data[x] == null) {
                    return 0;
                }
                var xval = _Data[x];
                if (xval[y] == null) {
                    return 0;
                }
                var yval = xval[y];
                return yval[z];
            }
            set {
                // Writing allocates the slice and row on demand, even when the value is 0, and
                // marks that value present.
                if (_Data[x] == null) {
                    _Data[x] = new byte[_Size][];
                }
                var xval = _Data[x];
                if (xval[y] == null) {
                    xval[y] = new byte[_Size];
                }
                var yval = xval[y];
                yval[z] = value;
                _MaterialsPresent[value] = true;
                _Changed = true;
            }
        }

        public void Load(BinaryReader r) {
            // Layout per x: a bool for whether the slice exists, then for each y a bool and, if
            // true, exactly _Size raw bytes. Where an x flag is false the current slice is kept,
            // not cleared, and a true flag replaces it with a fresh one.
            for (int x = 0; x < _Size; x++) {
                if (r.ReadBoolean()) {
                    _Data[x] = new byte[_Size][];
                    for (int y = 0; y < _Size; y++) {
                        if (r.ReadBoolean()) {
                            _Data[x][y] = r.ReadBytes(_Size);
                            foreach (byte b in _Data[x][y])
                                _MaterialsPresent[b] = true;
                        }
                    }
                }
            }
            _Changed = true;
        }

        public void Save(BinaryWriter w) {
            // Writes the layout Load reads. For size 2 with only [1][0] = {3, 0} filled, the
            // output is false, true, true, 3, 0, false. The byte rows carry no length, so the
            // reader must know _Size.
            for (int x = 0; x < _Size; x++) {
                if (_Data[x] == null) {
                    w.Write(false);
                }
                else {
                    w.Write(true);
                    for (int y = 0; y < _Size; y++) {
                        if (_Data[x][y] == null) {
                            w.Write(false);
                        }
                        else {
                            w.Write(true);
                            w.Write(_Data[x][y]);
                        }
                    }
                }
            }
        }

        internal bool Intersects(Ray localray, ref Vector localloc, ref Vector voxel) {
            // The ray and results are in the same space as LocX/Y/Z. The region's whole box is
            // tested first so a miss skips the scan. bestloc starts as that entry point, so if no
            // filled voxel is hit localloc is left there and voxel keeps its incoming value.
            Vector LocM = new Vector(LocX, LocY, LocZ);

            AABB box = new AABB(LocM, LocM + new Vector(_Size, _Size, _Size));
            if (localray.Intersects(box, ref localloc)) {
                float minvalue = float.MaxValue;
                Vector bestloc = localloc;
                Vector bestvoxel = voxel;

                for (int x = 0; x < _Size; x++) {
                    if (_Data[x] != null) {
                        var xval = _Data[x];
                        for (int y = 0; y < _Size; y++) {
                            if (xval[y] != null) {
                                var yval = xval[y];
                                for (int z = 0; z < _Size; z++) {
                                    // Each non-zero cell is tested as its own unit box, and the
                                    // hit nearest the ray origin, by squared distance, wins.
                                    if (yval[z] != 0) {
                                        box.Min = LocM + new Vector(x, y, z);
                                        box.Max = box.Min + new Vector(1, 1, 1);
                                        if (localray.Intersects(box, ref localloc)) {
                                            var value = (localray.Origin - localloc).LengthSquared;
                                            if (value < minvalue) {
                                                minvalue = value;
                                                bestloc = localloc;
                                                bestvoxel = box.Min;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                voxel = bestvoxel;
                localloc = bestloc;
                // minvalue is still float.MaxValue only when no filled voxel was hit.
                return minvalue != float.MaxValue;
            }
            return false;
        }

        /// <summary>
        /// Lazily yields (material, x, y, z) for each non-zero cell in x, then y, then z order,
        /// with coordinates local to the region.
        /// </summary>
        public IEnumerable<Quadruple<int>> GetVoxels() {
            for (int x = 0; x < _Size; x++) {
                if (_Data[x] != null) {
                    var datay = _Data[x];
                    for (int y = 0; y < _Size; y++) {
                        if (datay[y] != null) {
                            var dataz = datay[y];
                            for (int z = 0; z < _Size; z++) {
                                if (dataz[z] != 0) {
                                    yield return new Quadruple<int>(dataz[z], x, y, z);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
