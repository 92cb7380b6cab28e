/*
 * Draws an SVG path. Parse turns the "d" attribute into a list of command letters, each with its
 * numbers, and _Render replays them in order as brush calls for moves, lines, curves, arcs and
 * closes. EndPath is called once, after the last command. Parse keeps its progress in the fields
 * state, buffer, cur and ops, which it shares with NewOp. It resets them at the start of each call
 * and returns a new array, so one call must finish before the next starts on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CRUISE.Math3D;
using CRUISE.Rendering.SVG.Attribs;

namespace CRUISE.Rendering.SVG.Shapes
{
    class Path : BasicShape
    {
        /// <summary>
        /// Static, so every Path shares these attribute groups; OtherAttribs returns this same
        /// array.
        /// </summary>
        private static AttribBase[] _Attribs = new AttribBase[]{
            new CRUISE.Rendering.SVG.Attribs.Core(),
            new CRUISE.Rendering.SVG.Attribs.Conditional(),
            new CRUISE.Rendering.SVG.Attribs.Style(),
            new CRUISE.Rendering.SVG.Attribs.Paint(),
            new CRUISE.Rendering.SVG.Attribs.Color(),
            new CRUISE.Rendering.SVG.Attribs.Opacity(),
            new CRUISE.Rendering.SVG.Attribs.Graphics(),
            new CRUISE.Rendering.SVG.Attribs.Marker(),
            new CRUISE.Rendering.SVG.Attribs.Clip(),
            new CRUISE.Rendering.SVG.Attribs.Mask(),
            new CRUISE.Rendering.SVG.Attribs.Filter(),
            new CRUISE.Rendering.SVG.Attribs.GraphicalEvents(),
            new CRUISE.Rendering.SVG.Attribs.Cursor(),
            new CRUISE.Rendering.SVG.Attribs.External()
    };

      public override AttribBase[] OtherAttribs
      {
        get { return _Attribs; }

      }

      public override string GetAttribList()
      {
        return "d,pathLength,transform";
      }

      /// <summary>
      /// Static counter, bumped once per render across all Path instances.
      /// </summary>
      static int count = 0;
      protected override void _Render(SVGBrush brush)
      {
        count++;
        // An empty "d" yields no ops, so only EndPath is called.
        PathOp[] po = Parse(brush.Attribs["d"]);
        foreach (PathOp op in po)
        {
          switch (op.Command)
          {
            // A path's first m is absolute, as no point comes before it; further coordinate pairs
            // after a move are lines, relative after m.
            case "M":
            case "m":
              // op != po[0] compares references, so only the path's very first op is taken as
              // absolute.
              brush.MoveTo(new Point(op.Params[0], op.Params[1]), op.Command == "m" && op != po[0]);
              for (int i = 2; i < op.Params.Count; i += 2)
              {
                brush.LineTo(op.Params[i], op.Params[i + 1], op.Command == "m");
              }
              break;
            case "L":
              for (int i = 0; i < op.Params.Count; i += 2)
              {
                brush.LineTo(op.Params[i], op.Params[i + 1], false);
              }
              break;
            case "l":
              for (int i = 0; i < op.Params.Count; i += 2)
              {
                brush.LineTo(op.Params[i], op.Params[i + 1], true);
              }
              break;
            case "C":
              // Each cubic takes six numbers (two control points and the end point), so "C 1 2 3 4
              // 5 6 7 8 9 10 11 12" draws two curves. A count that is not a multiple of six makes
              // the list indexer throw.
              for (int i = 0; i < op.Params.Count; i += 6)
              {
                brush.CubicCurve(op.Params[i], op.Params[i + 1], op.Params[i + 2], op.Params[i + 3], op.Params[i + 4], op.Params[i + 5], false);
              }
              break;
            case "c":
              for (int i = 0; i < op.Params.Count; i += 6)
              {
                brush.CubicCurve(op.Params[i], op.Params[i + 1], op.Params[i + 2], op.Params[i + 3], op.Params[i + 4], op.Params[i + 5], true);
              }
              break;
            case "Q":
              for (int i = 0; i < op.Params.Count; i += 4)
              {
                brush.QuadraticCurve(op.Params[i], op.Params[i + 1], op.Params[i + 2], op.Params[i + 3], false);
              }
              break;
            case "q":
              for (int i = 0; i < op.Params.Count; i += 4)
              {
                brush.QuadraticCurve(op.Params[i], op.Params[i + 1], op.Params[i + 2], op.Params[i + 3], true);
              }
              break;
            case "T":
              for (int i = 0; i < op.Params.Count; i += 2)
              {
                // This two-number overload gets only the end point.
                brush.QuadraticCurve(op.Params[i], op.Params[i + 1], false);
              }
              break;
            case "t":
              for (int i = 0; i < op.Params.Count; i += 2)
              {
                brush.QuadraticCurve(op.Params[i], op.Params[i + 1], true);
              }
              break;
            case "S":
              for (int i = 0; i < op.Params.Count; i += 4)
              {
                // The smooth cubic takes four numbers: one control point and the end point.
                brush.CubicCurve(op.Params[i], op.Params[i + 1], op.Params[i + 2], op.Params[i + 3], false);
              }
              break;
            case "s":
              for (int i = 0; i < op.Params.Count; i += 4)
              {
                brush.CubicCurve(op.Params[i], op.Params[i + 1], op.Params[i + 2], op.Params[i + 3], true);
              }
              break;
            case "H":
              for (int i = 0; i < op.Params.Count; i++)
              {
                // Reusing the current Y keeps the line horizontal. The relative form below passes
                // 0 as the vertical offset instead.
                brush.LineTo(op.Params[i], brush.Current.Y, false);
              }
              break;
            case "h":
              for (int i = 0; i < op.Params.Count; i++)
              {
                brush.LineTo(op.Params[i], 0, true);
              }
              break;
            case "V":
              for (int i = 0; i < op.Params.Count; i++)
              {
                brush.LineTo(brush.Current.X, op.Params[i], false);
              }
              break;
            case "v":
              for (int i = 0; i < op.Params.Count; i++)
              {
                brush.LineTo(0, op.Params[i], true);
              }
              break;
            // Arcs give the rotation in degrees, while the brush takes radians and an absolute
            // end point.
            case "A":
            case "a":
              // Each arc takes seven numbers: the two radii, the rotation, two flags cast to byte,
              // and the end point. A relative end of (5,5) from the current point (10,20) becomes
              // (15,25).
              for (int i = 0; i < op.Params.Count; i += 7)
              {
                Point end = new Point(op.Params[i + 5], op.Params[i + 6]);
                if (op.Command == "a")
                  end += brush.Current;
                brush.EllipticalArc(op.Params[i], op.Params[i + 1], op.Params[i + 2] * Angle.ToRad, (byte)op.Params[i + 3], (byte)op.Params[i + 4], end.X, end.Y);
              }
              break;
            case "Z":
            case "z":
              // Z takes no numbers, so any that follow it are never read.
              brush.ClosePath();
              break;
            default:
              // Unknown commands are skipped, and their numbers are skipped with them.
              Console.WriteLine("Path command '{0}' not handled yet", op.Command);
              break;
          }
        }
        brush.EndPath();
      }

      /// <summary>
      /// state is 0 until the first command letter and 1 afterwards; buffer holds the characters of
      /// the number being read.
      /// </summary>
      private int state = 0;
      private string buffer = "";
      private PathOp cur;
      private List<PathOp> ops = new List<PathOp>();
      /// <summary>
      /// Characters before the first command letter are dropped, numbers included.
      /// </summary>
      private PathOp[] Parse(string p) {
        state = 0;
        buffer = "";
        cur = null;
        ops.Clear();
        foreach(char c in p) {
          switch (state)
          {
            case 0:
              if (IsLetter(c)) NewOp(c);
              break;
            case 1:
              // Blanks and commas end a number, and so do a minus, except after an exponent's e,
              // and a second point, as these start the next number: "10-5", "0.5.5".
              if (char.IsWhiteSpace(c) || c == ',' || (c == '-' && !buffer.EndsWith("e")) || (c == '.' && buffer.Contains(".")))
              {
                if (buffer.Length > 0)
                {
                  // The invariant culture makes the point the decimal separator whatever the
                  // machine's locale.
                  cur.Params.Add(float.Parse(buffer, CultureInfo.InvariantCulture));
                  buffer = "";
                }
              }
              // An e right after a number's digits is its exponent, as in "1e-5".
              if ((c == 'e' || c == 'E') && buffer.Length > 0) buffer += 'e';
              else if (IsLetter(c)) NewOp(c);
              // A minus or point that just ended the previous number is kept here as the start of
              // the next one.
              if (IsDigit(c)) buffer += c;
              break;
          }
        }
        // The last number has no delimiter after it, so it is flushed here. buffer is only filled
        // once cur exists.
        if (buffer.Length > 0)
        {
          cur.Params.Add(float.Parse(buffer, CultureInfo.InvariantCulture));
        }
        return ops.ToArray();
      }

      /// <summary>
      /// A point and a minus count as number characters, so they start or extend the buffer.
      /// </summary>
      private bool IsDigit(char c)
      {
        if ('0' <= c && c <= '9') return true;
        if (c == '.') return true;
        if (c == '-') return true;
        return false;
      }
      private bool IsLetter(char c)
      {
        // Every letter is a command; Parse first keeps an "e" right after a number's digits as its
        // exponent.
        if ('a' <= c && c <= 'z') return true;
        if ('A' <= c && c <= 'Z') return true;
        return false;
      }

      /// <summary>
      /// Flushes the pending number into the previous op first, so "L10 20Z" gives L with [10, 20]
      /// and then Z with none.
      /// </summary>
      private void NewOp(char c) {
        if (cur != null && buffer.Length > 0) {
          cur.Params.Add(float.Parse(buffer, CultureInfo.InvariantCulture));
          buffer = ""; 
        }
        cur = new PathOp();
        cur.Command = c.ToString();
        state = 1;
        ops.Add(cur);
      }
      
      /// <summary>
      /// One command letter with its numbers, in the order they appear.
      /// </summary>
      class PathOp
      {
        public string Command;
        public List<float> Params = new List<float>();
      }
    }
}
