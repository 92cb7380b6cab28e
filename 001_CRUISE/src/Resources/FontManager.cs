/*
 * Loads fonts for the engine in two ways and hands each back as a Font of per-letter glyphs. A
 * ".font" file is an INI description of a texture atlas, turned into one textured quad per letter.
 * A TrueType file is parsed table by table into glyph outlines, which are flattened, triangulated
 * and stored as vertex buffers, and the result is written to a ".cache" file that later loads read
 * instead. FontLoader3d keeps the parsed tables in fields, so its table readers must run in the
 * fixed order LoadFont calls them, each seeking to its own table first.
 */
namespace CRUISE.Resources {
    using CRUISE.Math3D;
    using CRUISE.Rendering;
    using CRUISE.Rendering.Entities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using Tao.OpenGl;

    public class FontManager : ResourceManager<Font> {

        /// <summary>
        /// Picks the loader by file suffix only; a name ending in neither "ttf" nor "font" returns
        /// null. TrueType files prefer an existing ".cache" sibling over parsing the outlines
        /// again, and write that cache when they do parse them.
        /// </summary>
        protected override Font _Load(string filename) {
            Font f = null;
            if (filename.ToLower().EndsWith("ttf")) {
                // When the font cannot be found, LoadFont3d returns null and no cache is written.
                if (IO.FileSystem.FindFile(filename + ".cache") == null) {
                    f = LoadFont3d(filename);
                    if (f != null) {
                        SaveCache(f, filename);
                    }
                }
                else {
                    f = OpenCache(filename);
                }
            }
            if (filename.ToLower().EndsWith("font")) {
                f = LoadFont2d(filename);
            }
            return f;
        }

        private void SaveCache(Font f, string p) {
            string cachefile = p + ".cache";
            // The cache is created through the same file system entry that holds the font, under
            // the font's name plus ".cache".
            var ef = IO.FileSystem.FindFile(p);
            var stream = ef.Open(cachefile, FileMode.Create);
            f.SaveCache(stream);
            stream.Close();
        }

        private Font OpenCache(string p) {
            var stream = IO.FileSystem.EasyOpen(p + ".cache", FileMode.Open);
            var font = Font.LoadCache(stream);
            stream.Close();
            return font;
        }

        private Font LoadFont2d(string filename) {
            // Expects a FONT section with Texture and Size, and a FONTDATA section whose keys are
            // decimal character codes and whose values are "x:y:w:h" pixel rectangles in the
            // texture.
            var stream = IO.FileSystem.EasyOpen(filename, FileMode.Open);
            var file = new IO.IniFile();
            file.Load(stream);
            var texurename = file.Data["FONT"]["Texture"];
            var size = float.Parse(file.Data["FONT"]["Size"]);
            var data = file.Data["FONTDATA"];
            var tex = Engine.Instance.TextureManager.Load(texurename);
            var ret = new Font.FontGlyph[data.Count];
            float iw = tex.Width;
            float ih = tex.Height;
            int i = 0;
            // Glyphs are stored in the key order of the FONTDATA section.
            foreach (var x in data.Keys) {
                var y = data[x];
                ret[i] = new Font.FontGlyph();
                ret[i].Letter = (char)int.Parse(x);
                // Each quad is Size tall, keeps the rectangle's aspect and hangs down from the
                // origin; v is flipped because texture rows run from the top. With a 256 x 256
                // texture, Size 1 and "65=0:0:16:32", glyph 'A' is 0.5 wide, u runs from 0 to
                // 0.0625 and v from 1 down to 0.875.
                var u = y.Split(':');
                var xx = int.Parse(u[0]);
                var yy = int.Parse(u[1]);
                var w = int.Parse(u[2]);
                var h = int.Parse(u[3]);
                RenderMacro mac = new RenderMacro();
                mac.BeginMacro();
                Gl.glBegin(Gl.GL_QUADS);
                Gl.glTexCoord2f(xx / iw, 1 - yy / ih);
                Gl.glVertex3f(0, 0, 0);
                Gl.glTexCoord2f((xx + w) / iw, 1 - yy / ih);
                Gl.glVertex3f((w / (float)h) * size, 0, 0);
                Gl.glTexCoord2f((xx + w) / iw, 1 - (yy + h) / ih);
                Gl.glVertex3f((w / (float)h) * size, -size, 0);
                Gl.glTexCoord2f((xx) / iw, 1 - (yy + h) / ih);
                Gl.glVertex3f(0, -size, 0);
                Gl.glEnd();
                mac.EndMacro();
                ret[i].Entity = mac;
                mac.Textures.Add(tex);
                ret[i].Size = new Point((w / (float)h) * size, size);
                i++;
            }
            var retval = Font.Create(ret);
            retval.Texture = tex;
            return retval;
        }

        private Font LoadFont3d(string filename) {
            var file = IO.FileSystem.FindFile(filename);
            if (file == null) {
                return null;
            }
            var stream = file.Open(filename, FileMode.Open);
            // A new loader is made per file, since it holds the parsed tables in its fields.
            var font = new FontLoader3d().LoadFont(stream);
            stream.Close();
            return font;
        }

        /// <summary>
        /// Reads a TrueType file from a stream. Every integer in the file is big-endian, so each
        /// value read by the little-endian BinaryReader passes through reverse.
        /// </summary>
        public class FontLoader3d {
            private FontDesc desc;
            private BinaryReader r;
            private FontTable TableDirectory = new FontTable();

            /// <summary>
            /// The step in t used when a quadratic curve is flattened, so smaller values give more
            /// line segments.
            /// </summary>
            private float _CurveDetail = 0.1f;

            private HHea hhea = new HHea();
            /// <summary>
            /// vhea has the same layout as hhea, so it reuses HHea, and its NumOfLongHorMetrics
            /// field holds the vertical metric count.
            /// </summary>
            private HHea vhea = new HHea();
            private MaxP maxp = new MaxP();
            private FontHeader Header = new FontHeader();
            /// <summary>
            /// Indexed by glyph number, sized by maxp and filled by loca, glyf, hmtx, vmtx and
            /// cmap.
            /// </summary>
            private Glyph[] Glyphs;

            public Font LoadFont(Stream s) {
                r = new BinaryReader(s);
                // Reads the 12-byte offset table, then one 16-byte directory entry per table: a
                // four-character tag, checksum, offset and length.
                desc.ScalerType = reverse(r.ReadUInt32());
                desc.NumTables = reverse(r.ReadUInt16());
                desc.SearchRange = reverse(r.ReadUInt16());
                desc.EntrySelector = reverse(r.ReadUInt16());
                desc.RangeShift = reverse(r.ReadUInt16());
                for (int i = 0; i < desc.NumTables; i++) {
                    var e = new FontTableEntry();
                    e.Tag = Encoding.Default.GetString(r.ReadBytes(4));
                    e.CheckSum = reverse(r.ReadUInt32());
                    e.Offset = reverse(r.ReadUInt32());
                    e.Length = reverse(r.ReadUInt32());
                    TableDirectory.Entries.Add(e);
                }
                // Order matters: head gives IndexToLocFormat and maxp gives the glyph count, both
                // needed by loca, whose offsets glyf uses. hhea and vhea precede their metric
                // tables, and cmap needs Glyphs to exist. Tables absent from the directory are
                // skipped, and tables not named here are never read.
                ProcessTableEntry("head");
                ProcessTableEntry("maxp");
                ProcessTableEntry("loca");
                ProcessTableEntry("glyf");
                ProcessTableEntry("hhea");
                ProcessTableEntry("vhea");
                ProcessTableEntry("hmtx");
                ProcessTableEntry("vmtx");
                ProcessTableEntry("cmap");

                return GenerateGlyphGeometry();
            }

            private Font GenerateGlyphGeometry() {
                List<Font.FontGlyph> fontglyphs = new List<Font.FontGlyph>();
                foreach (var g in Glyphs) {
                    var fg = new Font.FontGlyph();
                    fg.Entity = GenerateGlyphGeometry(g);
                    fg.Letter = g.Letter;
                    // Sizes are the advance and height metrics in font units divided by 100, the
                    // same scale AddPoint applies to the vertices, so an advance of 1229 gives a
                    // width of 12.29.
                    fg.Size = new Point(g.Width / 100f, g.Height / 100f);
                    fontglyphs.Add(fg);
                }
                // The outline data is dropped once every glyph has its geometry.
                Glyphs = null;
                return Font.Create(fontglyphs.ToArray());
            }

            /// <summary>
            /// Rebuilds each contour from on-curve and off-curve points. Flag bit 0 marks an
            /// on-curve point. Curves are flattened into line segments and then triangulated.
            /// Glyphs with no contours, such as blanks, yield an empty buffer.
            /// </summary>
            private VertexBuffer<FontVertex> GenerateGlyphGeometry(Glyph g) {
                VertexBuffer<FontVertex> vb = new VertexBuffer<FontVertex>(DrawMode.Triangles);
                // pr runs across the glyph's flat point arrays, and each contour takes the points
                // up to and including its end index.
                int pr = 0;

                if (g.ContourEndpoints != null) {
                    // Holds each contour as point and flag pairs, before and after the midpoint
                    // step.
                    List<List<KeyValuePair<Point, byte>>> contours = new List<List<KeyValuePair<Point, byte>>>();

                    foreach (var i in g.ContourEndpoints) {
                        var contour = new List<KeyValuePair<Point, byte>>();
                        contours.Add(contour);
                        KeyValuePair<Point, byte> lastpoint = default(KeyValuePair<Point, byte>);
                        bool curve = false;

                        // When an off-curve point follows another off-curve point, their midpoint
                        // is first inserted as an on-curve point, so every curve piece becomes a
                        // plain quadratic segment: off-curve A then B become A, (A+B)/2, B. Here
                        // lastpoint only tracks off-curve points.
                        for (; pr <= i && pr < g.Points.Length && pr < g.Flags.Length; pr++) {
                            KeyValuePair<Point, byte> j = new KeyValuePair<Point, byte>(g.Points[pr], g.Flags[pr]);
                            if ((j.Value & 1) == 0) {
                                if (curve) {
                                    contour.Add(new KeyValuePair<Point, byte>((j.Key + lastpoint.Key) / 2.0f, (byte)(j.Value | 1)));
                                }
                                lastpoint = j;
                                curve = true;
                            }
                            else {
                                curve = false;
                            }
                            contour.Add(j);
                        }
                        // The contour is closed, so where it ends and begins with off-curve points
                        // the midpoint between its last and first points comes first.
                        if (curve && (contour[0].Value & 1) == 0) {
                            contour.Insert(0, new KeyValuePair<Point, byte>((contour[0].Key + lastpoint.Key) / 2.0f, (byte)(contour[0].Value | 1)));
                        }
                    }

                    // Holds each contour as a closed polyline of points, with its curves
                    // flattened.
                    var newcontours = new List<List<Point>>();

                    Dictionary<string, ushort> cache = new Dictionary<string, ushort>();
                    foreach (var contour in contours) {
                        List<Point> points = new List<Point>();
                        newcontours.Add(points);
                        // lastpoint starts as the contour's last element, so a contour that opens
                        // on a control point has a start point for its curve.
                        KeyValuePair<Point, byte> lastpoint = contour.LastOrDefault();
                        for (int i = 0; i < contour.Count; i++) {
                            if ((contour[i].Value & 1) == 1) {
                                points.Add(contour[i].Key);
                            }
                            else {
                                // Evaluates the quadratic Bezier B(t) = (1-t)²P0 + 2t(1-t)P1 +
                                // t²P2 from the previous on-curve point, through the control
                                // point, to the next point. The last control point of a contour
                                // wraps around to the contour's first point, and a first control
                                // point starts from the contour's last point.
                                var P0 = lastpoint.Key;
                                var P1 = contour[i].Key;
                                Point P2;
                                if ((i + 1) < contour.Count) {
                                    P2 = contour[i + 1].Key;
                                }
                                else {
                                    P2 = contour[0].Key;
                                }
                                // Samples are taken at t = _CurveDetail, 2 × _CurveDetail and so
                                // on while t stays at or below 1. Float steps may stop just short
                                // of 1, and the end point is then added from the contour itself.
                                for (float t = _CurveDetail; t <= 1; t += _CurveDetail) {
                                    var oneminust = 1 - t;
                                    var oneminustsquared = oneminust * oneminust;
                                    var tsquared = t * t;
                                    var p = P0 * oneminustsquared + P1 * (2 * t * oneminust) + P2 * tsquared;
                                    points.Add(p);
                                }
                                // i is moved onto the end point just added so that point is not
                                // added twice. Past the last point the curve has wrapped to the
                                // contour's start, and nothing more is added.
                                i++;
                                if (i < contour.Count) {
                                    points.Add(contour[i].Key);
                                }
                            }

                            if (i < contour.Count) {
                                lastpoint = contour[i];
                            }
                        }
                    }
                    if (g.Letter == 'O') {
                        SaveEdges(newcontours);
                    }
                    try {
                        Util.Geometry.Triangulator t = new Util.Geometry.Triangulator();
                        // A compound glyph's components may overlap, as an accent on its letter
                        // does, so each component's contours are triangulated on their own.
                        var triangles = new List<Point>();
                        int first = 0;
                        // Without ContourGroups the whole glyph is one group. The points returned
                        // are indexed in order, and the triangles draw mode reads them three at a
                        // time.
                        foreach (var count in g.ContourGroups ?? new int[] { newcontours.Count }) {
                            triangles.AddRange(t.Triangulate(newcontours.GetRange(first, count)));
                            first += count;
                        }
                        IndexBuffer ib = new IndexBuffer(DrawMode.Triangles);
                        foreach (var e in triangles) {
                            // The cache is shared by every group of the glyph, so a point that
                            // appears in several triangles or components becomes a single vertex.
                            AddPoint(vb, ib, e, cache);
                        }
                        vb.Indices.Add(ib);
                    }
                    catch {
                    }
                }
                // The glyph's outline arrays are released here once its buffer is built.
                g.ContourEndpoints = null;
                g.Flags = null;
                g.Points = null;
                return vb;
            }

            private void SaveEdges(List<List<Point>> edges) {
                var f = new System.IO.StreamWriter(Path.Combine(Path.GetTempPath(), "font.txt"));
                f.WriteLine(edges.Count);
                for (int counter = 0; counter < edges.Count; counter++) {
                    f.WriteLine(edges[counter].Count);
                    for (int counter2 = 0; counter2 < edges[counter].Count; counter2++) {
                        var point = edges[counter][counter2];
                        f.WriteLine("{0}:{1}", point.X, point.Y);
                    }
                }
                f.Close();
            }

            private void AddPoint(VertexBuffer<FontVertex> buffer, IndexBuffer idx, Point point, Dictionary<string, ushort> vertexindex) {
                AddPoint(buffer, idx, point, vertexindex, 0);
            }

            private void AddPoint(VertexBuffer<FontVertex> buffer, IndexBuffer idx, Point point, Dictionary<string, ushort> vertexindex, int depth) {
                ushort vindex = 0;
                // Vertices are keyed by the point's string form, so points with the same text
                // share one index. Positions are divided by 100, and z is depth × 5, which is 0
                // here as the shorter overload passes.
                if (vertexindex.ContainsKey(point.ToString())) {
                    vindex = vertexindex[point.ToString()];
                }
                else {
                    // Indices are ushort, so one glyph's buffer addresses up to 65536 distinct
                    // vertices.
                    vindex = (ushort)buffer.Count;
                    vertexindex[point.ToString()] = vindex;
                    buffer.Add(new FontVertex((point / 100), depth * 5));
                }
                idx.Add(vindex);
            }

            private void ProcessTableEntry(string id) {
                // Runs the reader for every directory entry with the given tag; an absent tag does
                // nothing.
                foreach (var e in TableDirectory.Entries) {
                    if (e.Tag == id) {
                        ProcessTableEntry(e);
                    }
                }
            }

            private void ProcessTableEntry(FontTableEntry e) {
                // Each reader starts at its table's offset from the start of the file, whatever
                // position the previous reader left behind.
                r.BaseStream.Seek(e.Offset, System.IO.SeekOrigin.Begin);
                switch (e.Tag) {
                    case "glyf":
                        LoadGlyphs(e);
                        break;

                    case "head":
                        LoadHead();
                        break;

                    case "loca":
                        LoadLocA();
                        break;

                    case "maxp":
                        LoadMaxP();
                        break;

                    case "cmap":
                        LoadCMap();
                        break;

                    case "hmtx":
                        LoadHtmx();
                        break;

                    case "hhea":
                        LoadMetrics(hhea);
                        break;

                    case "vhea":
                        LoadMetrics(vhea);
                        break;

                    case "vmtx":
                        LoadVmtx();
                        break;

                    default:
                        Console.WriteLine("Skipping font header " + e.Tag);
                        break;
                }
            }

        /// <summary>
        /// Reads only the advance from each long metric pair and discards the second field. The
        /// count is vhea's, read into its NumOfLongHorMetrics; every glyph after them keeps the
        /// last advance, as in hmtx.
        /// </summary>
        private void LoadVmtx() {
            ushort height = 0;
            for (int i = 0; i < Glyphs.Length; i++) {
                if (i < vhea.NumOfLongHorMetrics) {
                    height = reverse(r.ReadUInt16());
                    r.ReadUInt16();
                }
                // vmtx runs after hmtx, so these heights replace the Ascent - Descent value that
                // hmtx gave.
                Glyphs[i].Height = height;
            }
        }

        private void LoadMetrics(HHea hhea) {
            // Reads the fields in file order: the version is 32 bits and the rest are 16 bits
            // each, the last being the count of long metric pairs.
            hhea.Version = reverse(r.ReadUInt32());
            hhea.Ascent = reverse(r.ReadInt16());
            hhea.Descent = reverse(r.ReadInt16());
            hhea.LineGap = reverse(r.ReadInt16());
            hhea.AdvanceWidthMax = reverse(r.ReadUInt16());
            hhea.MinLeftSizeBearing = reverse(r.ReadInt16());
            hhea.MinRightSideBearing = reverse(r.ReadInt16());
            hhea.XMaxExtent = reverse(r.ReadInt16());
            hhea.CaretSlopeRise = reverse(r.ReadInt16());
            hhea.CaretSlopeRun = reverse(r.ReadInt16());
            hhea.CaretOffset = reverse(r.ReadInt16());
            hhea.Reserved1 = reverse(r.ReadInt16());
            hhea.Reserved2 = reverse(r.ReadInt16());
            hhea.Reserved3 = reverse(r.ReadInt16());
            hhea.Reserved4 = reverse(r.ReadInt16());
            hhea.MetricDataFormat = reverse(r.ReadInt16());
            hhea.NumOfLongHorMetrics = reverse(r.ReadUInt16());
        }

        /// <summary>
        /// Reads the advance from each of hhea's NumOfLongHorMetrics pairs; every glyph after
        /// them keeps the last advance, as in a monospaced font.
        /// </summary>
        private void LoadHtmx() {
            ushort width = 0;
            for (int i = 0; i < Glyphs.Length; i++) {
                if (i < hhea.NumOfLongHorMetrics) {
                    width = reverse(r.ReadUInt16());
                    r.ReadUInt16();
                }
                Glyphs[i].Width = width;
                // Descent is usually negative, so with Ascent 1900 and Descent -500 each glyph is
                // 2400 units tall, or 24 after the division by 100.
                Glyphs[i].Height = (ushort)(hhea.Ascent - hhea.Descent);
            }
        }

        /// <summary>
        /// Only the first encoding subtable is used, with its offset measured from the cmap start.
        /// Formats 0 and 4 map letters; formats 2, 6, 8, 10 and 12 are accepted but map none, so
        /// glyphs keep the default char.
        /// </summary>
        private void LoadCMap() {
            // Offsets in the encoding records count from the start of the cmap table, saved here
            // as pos.
            var pos = r.BaseStream.Position;
            var version = reverse(r.ReadUInt16());
            var numtables = reverse(r.ReadUInt16());
            var tablepos = r.BaseStream.Position;
            r.BaseStream.Seek(tablepos, System.IO.SeekOrigin.Begin);
            var PlatformID = reverse(r.ReadUInt16());
            var Encoding = reverse(r.ReadUInt16());
            var eoffset = reverse(r.ReadUInt32());
            r.BaseStream.Seek(pos + eoffset, System.IO.SeekOrigin.Begin);
            // The format word is read here, so LoadCmap0 and LoadCmap4 start at the field after
            // it.
            var format = reverse(r.ReadUInt16());
            switch (format) {
                case 0:
                    LoadCmap0(r);
                    break;

                case 2:
                    break;

                case 4:
                    LoadCmap4(r);
                    break;

                case 6:
                    break;

                case 8:
                    break;

                case 10:
                    break;

                case 12:
                    break;

                default:
                    throw new Exception("No loaders for font cmap format " + format);
            }
        }

            /// <summary>
            /// Format 0 maps each character code i below 256 to a one-byte glyph index. An index at
            /// or beyond the glyph count is reported and skipped.
            /// </summary>
            private void LoadCmap0(BinaryReader r) {
                var length = reverse(r.ReadUInt16());
                reverse(r.ReadUInt16());
                // length is the subtable's size in bytes, its 6-byte header included.
                var glyph = r.ReadBytes(256);
                // Codes that map to the same glyph overwrite each other, so the glyph keeps the
                // highest code. Unmapped codes point at glyph 0, which therefore also gets a
                // letter here, unlike in format 4.
                for (int i = 0; i < glyph.Length; i++) {
                    try {
                        Glyphs[glyph[i]].Letter = (char)i;
                    }
                    catch {
                        Console.WriteLine("Warning : Stripped a glyph from font");
                    }
                }
            }

            /// <summary>
            /// Format 4 maps codes in segments StartCode..EndCode. A segment whose IdRangeOffset is
            /// 0 adds IdDelta to the code (modulo 65536); any other takes the index from the glyph
            /// index array, IdRangeOffset bytes on from the segment's own IdRangeOffset entry, and
            /// adds IdDelta to it unless it is 0. Glyph 0 is the missing glyph and gets no letter.
            /// </summary>
            private void LoadCmap4(BinaryReader r) {
                // Skips length and language. Twice the segment count and three binary search
                // fields follow, then the arrays, with a reserved word after the end codes.
                r.ReadBytes(4);
                var segcount = reverse(r.ReadUInt16()) / 2;
                r.ReadBytes(6);
                Func<ushort[]> array = () => {
                    var a = new ushort[segcount];
                    for (int i = 0; i < a.Length; i++) {
                        a[i] = reverse(r.ReadUInt16());
                    }
                    return a;
                };
                var ends = array();
                r.ReadUInt16();
                var starts = array();
                var deltas = array();
                var rangepos = r.BaseStream.Position;
                var ranges = array();
                for (int i = 0; i < segcount; i++) {
                    // c is an int, so a segment ending at 0xFFFF still ends the loop.
                    for (int c = starts[i]; c <= ends[i]; c++) {
                        int glyph;
                        if (ranges[i] == 0) {
                            // Adding a ushort delta modulo 65536 works as subtraction: code 65
                            // with delta 0xFFE3 gives (65 + 65507) & 0xFFFF = 36.
                            glyph = (c + deltas[i]) & 0xFFFF;
                        }
                        else {
                            // With segcount 2 and ranges[1] = 4, the entry at rangepos + 2 plus 4
                            // bytes is rangepos + 6, the second word of the glyph index array that
                            // follows the two IdRangeOffset words. Code starts[1] + 3 is read
                            // three words later, at rangepos + 12.
                            r.BaseStream.Seek(rangepos + 2 * i + ranges[i] + 2 * (c - starts[i]), SeekOrigin.Begin);
                            glyph = reverse(r.ReadUInt16());
                            if (glyph != 0) {
                                glyph = (glyph + deltas[i]) & 0xFFFF;
                            }
                        }
                        if (glyph != 0 && glyph < Glyphs.Length) {
                            // A later code that maps to the same glyph replaces the letter.
                            Glyphs[glyph].Letter = (char)c;
                        }
                    }
                }
            }

            private void LoadMaxP() {
                maxp.Version = reverse(r.ReadUInt32());
                // NumGlyphs sets the size of Glyphs in LoadLocA.
                maxp.NumGlyphs = reverse(r.ReadUInt16());
                maxp.MaxPoints = reverse(r.ReadUInt16());
                maxp.MaxContours = reverse(r.ReadUInt16());
                maxp.MaxComponentPoints = reverse(r.ReadUInt16());
                maxp.MaxComponentContours = reverse(r.ReadUInt16());
                maxp.MaxZones = reverse(r.ReadUInt16());
                maxp.MaxTwilightPoints = reverse(r.ReadUInt16());
                maxp.MaxStorage = reverse(r.ReadUInt16());
                maxp.MaxFunctionDefs = reverse(r.ReadUInt16());
                maxp.MaxInstructionDefs = reverse(r.ReadUInt16());
                maxp.MaxStackElements = reverse(r.ReadUInt16());
                maxp.MaxSizeOfInstructions = reverse(r.ReadUInt16());
                maxp.MaxComponentElements = reverse(r.ReadUInt16());
                maxp.MaxComponentDepth = reverse(r.ReadUInt16());
            }

            private void LoadHead() {
                // Of these fields LoadLocA reads IndexToLocFormat: 0 selects 16-bit offsets and
                // any other value selects 32-bit ones.
                Header.Version = reverse(r.ReadUInt32());
                Header.Revision = reverse(r.ReadUInt32());
                Header.CheckSumAdjustment = reverse(r.ReadUInt32());
                Header.MagicNumber = reverse(r.ReadUInt32());
                Header.Flags = reverse(r.ReadUInt16());
                Header.UnitsPerEm = reverse(r.ReadUInt16());
                Header.Created = r.ReadInt64();
                Header.Modified = r.ReadInt64();
                Header.xMin = reverse(r.ReadUInt16());
                Header.yMin = reverse(r.ReadUInt16());
                Header.xMax = reverse(r.ReadUInt16());
                Header.yMax = reverse(r.ReadUInt16());
                Header.MacStyle = reverse(r.ReadUInt16());
                Header.LowestRecPPEM = reverse(r.ReadUInt16());
                Header.FontDirectionHint = reverse(r.ReadInt16());
                Header.IndexToLocFormat = reverse(r.ReadInt16());
                Header.GlyphDataFormat = reverse(r.ReadInt16());
            }

            private void LoadLocA() {
                // loca holds one offset more than the glyph count. Each glyph's length is the next
                // offset minus its own, and the extra last offset closes the final glyph. A length
                // of 0 marks a glyph with no outline.
                Glyphs = new Glyph[maxp.NumGlyphs];
                Glyph g = null;
                for (int i = 0; i < maxp.NumGlyphs; i++) {
                    Glyphs[i] = new Glyph();
                    if (Header.IndexToLocFormat == 0) {
                        Glyphs[i].FileOffset = reverse(r.ReadUInt16());
                    }
                    else {
                        Glyphs[i].FileOffset = reverse(r.ReadUInt32());
                    }
                    if (g != null) {
                        g.FileLength = Glyphs[i].FileOffset - g.FileOffset;
                    }
                    g = Glyphs[i];
                }
                // 16-bit entries store half the byte offset, so offsets and lengths are doubled
                // once the differences are taken: stored offsets 0, 10, 10 give glyph 0 bytes 0 to
                // 19 and glyph 1 none.
                if (Header.IndexToLocFormat == 0) {
                    g.FileLength = reverse(r.ReadUInt16()) - g.FileOffset;
                    foreach (var j in Glyphs) {
                        j.FileOffset *= 2;
                        j.FileLength *= 2;
                    }
                }
                else {
                    g.FileLength = reverse(r.ReadUInt32()) - g.FileOffset;
                }
            }

            private void LoadGlyphs(FontTableEntry e) {
                foreach (var glyph in Glyphs) {
                    // An empty glyph, such as the space, has no bytes and so no outline.
                    if (glyph.FileLength == 0) {
                        continue;
                    }
                    // Glyph offsets count from the start of the glyf table.
                    r.BaseStream.Seek(glyph.FileOffset + e.Offset, SeekOrigin.Begin);
                    LoadGlyph(glyph);
                }
                // Compound glyphs are joined once every glyph is read, since a component can come
                // after the compound that uses it.
                foreach (var glyph in Glyphs) {
                    ComposeGlyph(glyph);
                }
            }

            private void LoadGlyph(Glyph g) {
                // Reads the contour count, then skips the bounding box (four int16 values). Zero
                // means an empty glyph. -1 marks a compound glyph, built from other glyphs.
                var numContours = reverse(r.ReadInt16());
                reverse(r.ReadInt16());
                reverse(r.ReadInt16());
                reverse(r.ReadInt16());
                reverse(r.ReadInt16());
                if (numContours == 0) {
                    return;
                }
                if (numContours == -1) {
                    LoadCompoundGlyph(g);
                    return;
                }
                // Each entry is the index of a contour's last point.
                ushort[] contourEnds = new ushort[numContours];
                for (int i = 0; i < numContours; i++) {
                    contourEnds[i] = reverse(r.ReadUInt16());
                }
                var instructions = reverse(r.ReadUInt16());
                r.ReadBytes(instructions);
                // The point count is the last contour's end index plus one. The instruction bytes
                // before the flags are skipped.
                int numpoints = contourEnds[contourEnds.Length - 1] + 1;
                var flags = new byte[numpoints];
                for (int i = 0; i < flags.Length; i++) {
                    byte flag = r.ReadByte();
                    flags[i] = flag;
                    // Flag bit 3 means the next byte repeats this flag that many more times. The
                    // bound stops a repeat from running past the point count.
                    if ((flag & 8) != 0) {
                        var repeat = r.ReadByte();
                        for (int j = 0; j < repeat && i + 1 < flags.Length; j++) {
                            i++;
                            flags[i] = flag;
                        }
                    }
                }
                short[] xcoords = new short[flags.Length];
                short[] ycoords = new short[flags.Length];

                #region Load X Coordinates

                int j2 = 0;
                short lastpoint = 0;
                foreach (var flag in flags) {
                    // Bit 1 marks a one-byte x delta, positive when bit 4 is set. Without bit 1, a
                    // set bit 4 means x is unchanged and a clear bit 4 means a signed 16-bit
                    // delta. Each delta is added to the previous x: a delta of 100, then a byte 20
                    // with bit 4 clear, give 100 and 80.
                    if ((flag & 2) == 0) {
                        if ((flag & 16) == 0) {
                            xcoords[j2] = reverse(r.ReadInt16());
                        }
                    }
                    else {
                        xcoords[j2] = r.ReadByte();
                        if ((flag & 16) == 0) {
                            xcoords[j2] = (short)-xcoords[j2];
                        }
                    }
                    xcoords[j2] += lastpoint;
                    lastpoint = xcoords[j2];
                    j2++;
                }

                #endregion Load X Coordinates

                #region Load Y Coordinates

                j2 = 0;
                lastpoint = 0;
                foreach (var flag in flags) {
                    // Same scheme for y, with bit 2 for the one-byte form and bit 5 for its sign
                    // or for an unchanged y.
                    if ((flag & 4) == 0) {
                        if ((flag & 32) == 0) {
                            ycoords[j2] = reverse(r.ReadInt16());
                        }
                    }
                    else {
                        ycoords[j2] = r.ReadByte();
                        if ((flag & 32) == 0) {
                            ycoords[j2] = (short)-ycoords[j2];
                        }
                    }
                    ycoords[j2] += lastpoint;
                    lastpoint = ycoords[j2];
                    j2++;
                }

                #endregion Load Y Coordinates

                // Points stay in font units; scaling by 1/100 happens when vertices are added.
                g.Flags = flags;
                g.Points = new Point[flags.Length];
                g.ContourEndpoints = contourEnds;
                for (int i = 0; i < flags.Length; i++) {
                    g.Points[i] = new Point(xcoords[i], ycoords[i]);
                }
            }

            /// <summary>
            /// Reads a compound glyph's components: flags and glyph index, the x/y offset as words
            /// (flag bit 0) or signed bytes, then one scale (bit 3), an x and a y scale (bit 6) or
            /// a 2 x 2 transform (bit 7) in 2.14 fixed point, repeating while MORE_COMPONENTS (bit
            /// 5) is set.
            /// </summary>
            private void LoadCompoundGlyph(Glyph g) {
                g.Components = new List<GlyphComponent>();
                ushort flags;
                do {
                    var c = new GlyphComponent();
                    flags = reverse(r.ReadUInt16());
                    // Index names the component glyph in Glyphs. The offset is read in either
                    // form, but only the 16-bit form is reversed, since single bytes need no swap.
                    c.Index = reverse(r.ReadUInt16());
                    if ((flags & 1) != 0) {
                        c.X = reverse(r.ReadInt16());
                        c.Y = reverse(r.ReadInt16());
                    }
                    else {
                        c.X = r.ReadSByte();
                        c.Y = r.ReadSByte();
                    }
                    // The transform starts as identity, so a component with none of bits 3, 6 or 7
                    // set is only shifted. A 2.14 value of 8192 becomes 0.5.
                    c.Scale = new float[] { 1, 0, 0, 1 };
                    if ((flags & 8) != 0) {
                        c.Scale[0] = c.Scale[3] = reverse(r.ReadInt16()) / 16384f;
                    }
                    else if ((flags & 64) != 0) {
                        c.Scale[0] = reverse(r.ReadInt16()) / 16384f;
                        c.Scale[3] = reverse(r.ReadInt16()) / 16384f;
                    }
                    else if ((flags & 128) != 0) {
                        for (int i = 0; i < 4; i++) {
                            c.Scale[i] = reverse(r.ReadInt16()) / 16384f;
                        }
                    }
                    g.Components.Add(c);
                } while ((flags & 32) != 0);
            }

            /// <summary>
            /// Gives a compound glyph its components' outlines as one glyph: each point (x, y)
            /// moves to (a x + c y + X, b x + d y + Y), and the contour ends shift past the points
            /// already added, and ContourGroups records each component's contour count. A
            /// component that is itself compound is joined first.
            /// </summary>
            private void ComposeGlyph(Glyph g) {
                var components = g.Components;
                if (components == null) {
                    return;
                }
                // Components is cleared before the parts are visited, so a glyph used by several
                // compounds is joined only once. A glyph that reaches itself again through its
                // parts finds nothing left to do.
                g.Components = null;
                var points = new List<Point>();
                var flags = new List<byte>();
                var ends = new List<ushort>();
                var groups = new List<int>();
                foreach (var c in components) {
                    var part = Glyphs[c.Index];
                    ComposeGlyph(part);
                    if (part.Points == null) {
                        continue;
                    }
                    foreach (var end in part.ContourEndpoints) {
                        // Contour ends are shifted by the points already gathered: if the first
                        // part ends its contours at 5 and 11, its 12 points move the second part's
                        // end 7 to 19.
                        ends.Add((ushort)(end + points.Count));
                    }
                    foreach (var p in part.Points) {
                        // With Scale {1, 0, 0, 1} and offset (500, 0), a point (10, 20) lands at
                        // (510, 20).
                        points.Add(new Point(c.Scale[0] * p.X + c.Scale[2] * p.Y + c.X, c.Scale[1] * p.X + c.Scale[3] * p.Y + c.Y));
                    }
                    flags.AddRange(part.Flags);
                    // A part that is itself compound passes on its own groups, so each simple
                    // glyph's contours stay in a group of their own.
                    groups.AddRange(part.ContourGroups ?? new int[] { part.ContourEndpoints.Length });
                }
                // If no part had an outline, the glyph stays empty, with null Points.
                if (ends.Count > 0) {
                    g.Points = points.ToArray();
                    g.Flags = flags.ToArray();
                    g.ContourEndpoints = ends.ToArray();
                    g.ContourGroups = groups.ToArray();
                }
            }

            private uint reverse(uint i) {
                // Swaps byte order: bytes 00 01 read little-endian as 0x0100 and come back as 1.
                return ((i & 0x000000FF) << 24) + ((i & 0x0000FF00) << 8) + ((i & 0x00FF0000) >> 8) + ((i & 0xFF000000) >> 24);
            }

            private Int32 reverse(Int32 i) {
                long k = ((i & 0x000000FF) << 24) + ((i & 0x0000FF00) << 8) + ((i & 0x00FF0000) >> 8) + ((i & 0xFF000000) >> 24);
                return (int)k;
            }

            private UInt16 reverse(UInt16 i) {
                return (UInt16)(((i & 0x00FF) << 8) + ((i & 0xFF00) >> 8));
            }

            private Int16 reverse(Int16 i) {
                return (Int16)(((i & 0x00FF) << 8) + ((i & 0xFF00) >> 8));
            }

            public void Copy(ref object o) {
                int size = Marshal.SizeOf(o.GetType());
                Copy(size, ref o);
            }

            public void Copy(int size, ref object o) {
                GCHandle pinned = GCHandle.Alloc(o, GCHandleType.Pinned);
                try {
                    byte[] buffer = new byte[size];
                    r.Read(buffer, 0, size);
                    Marshal.Copy(buffer, 0, pinned.AddrOfPinnedObject(), size);
                }
                finally {
                    pinned.Free();
                }
            }

            /// <summary>
            /// Holds the fields of hhea or vhea in file order. hmtx uses Ascent, Descent and
            /// NumOfLongHorMetrics of hhea, and vmtx uses NumOfLongHorMetrics of vhea.
            /// </summary>
            private class HHea {
                public UInt32 Version;
                public Int16 Ascent;
                public Int16 Descent;
                public Int16 LineGap;
                public UInt16 AdvanceWidthMax;
                public Int16 MinLeftSizeBearing;
                public Int16 MinRightSideBearing;
                public Int16 XMaxExtent;
                public Int16 CaretSlopeRise;
                public Int16 CaretSlopeRun;
                public Int16 CaretOffset;
                public Int16 Reserved1;
                public Int16 Reserved2;
                public Int16 Reserved3;
                public Int16 Reserved4;
                public Int16 MetricDataFormat;
                public UInt16 NumOfLongHorMetrics;
            }
        }
    }

    /// <summary>
    /// Holds the directory entries in file order.
    /// </summary>
    internal class FontTable {
        public List<FontTableEntry> Entries = new List<FontTableEntry>();
    }

    internal class FontHeader {
        public UInt32 Version;
        public UInt32 Revision;
        public UInt32 CheckSumAdjustment;
        public UInt32 MagicNumber;
        public UInt16 Flags;
        public UInt16 UnitsPerEm;
        public Int64 Created;
        public Int64 Modified;
        public UInt16 xMin;
        public UInt16 yMin;
        public UInt16 xMax;
        public UInt16 yMax;
        public UInt16 MacStyle;
        public UInt16 LowestRecPPEM;
        public Int16 FontDirectionHint;
        public Int16 IndexToLocFormat;
        public Int16 GlyphDataFormat;
    }

    internal class MaxP {
        public UInt32 Version;
        public UInt16 NumGlyphs;
        public UInt16 MaxPoints;
        public UInt16 MaxContours;
        public UInt16 MaxComponentPoints;
        public UInt16 MaxComponentContours;
        public UInt16 MaxZones;
        public UInt16 MaxTwilightPoints;
        public UInt16 MaxStorage;
        public UInt16 MaxFunctionDefs;
        public UInt16 MaxInstructionDefs;
        public UInt16 MaxStackElements;
        public UInt16 MaxSizeOfInstructions;
        public UInt16 MaxComponentElements;
        public UInt16 MaxComponentDepth;
    }

    internal class Glyph {
        /// <summary>
        /// Byte position and size of the glyph within the glyf table, set by loca.
        /// </summary>
        public uint FileOffset;
        public uint FileLength;
        /// <summary>
        /// Points, Flags and ContourEndpoints hold one outline in font units, with flag bit 0 set
        /// for on-curve points. They are nulled after the geometry is built.
        /// </summary>
        public Point[] Points;
        public byte[] Flags;
        public ushort[] ContourEndpoints;
        /// <summary>
        /// Stays '\0' for glyphs that no cmap entry names.
        /// </summary>
        public char Letter;
        public ushort Width;
        public ushort Height;
        /// <summary>
        /// Set only for compound glyphs, and cleared once they are joined.
        /// </summary>
        public List<GlyphComponent> Components;
        /// <summary>
        /// For a compound glyph, how many of its contours each component gave, in order.
        /// </summary>
        public int[] ContourGroups;
    }

    /// <summary>
    /// One part of a compound glyph: the glyph it draws, its offset, and its 2 x 2 transform
    /// a, b, c, d.
    /// </summary>
    internal class GlyphComponent {
        public ushort Index;
        public float X;
        public float Y;
        /// <summary>
        /// Entries 0 and 3 are the x and y scales used by the one-scale and two-scale forms.
        /// </summary>
        public float[] Scale;
    }

    struct FontVertex {
        [VertexMemberAttrib(VertexMemberType.Position)]
        public Vector Position;
        public FontVertex(Point p) {
            Position = new Vector(p.X, p.Y, 0);
        }
        /// <summary>
        /// z places the vertex off the glyph plane; AddPoint passes depth times 5.
        /// </summary>
        public FontVertex(Point p, float z) {
            Position = new Vector(p.X, p.Y, z);
        }
    }
}
