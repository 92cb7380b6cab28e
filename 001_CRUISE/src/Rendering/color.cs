/*
 * Represents an RGBA color with float channels, usually 0 to 1, and converts it to and from hex
 * strings, named web colors, float arrays and System.Drawing.Color. A static constructor fills two
 * tables from the named color list, one from name to color and one from color back to name.
 * ToWebColor uses the second table before falling back to hex. Equality compares all four channels
 * exactly, and the hash agrees with it so colors can key that reverse table.
 */
using System;
using System.Collections.Generic;

namespace CRUISE.Rendering
{
	public struct Color
	{
		/// <summary>
		/// Sentinel with every channel at -1, outside the 0 to 1 range that parsed and named colors
		/// use; compare against it with ==.
		/// </summary>
		private static Color _Null = new Color(-1f, -1f, -1f, -1f);
				
		public static Color Null
		{
			get
			{
				return _Null;
			}
		}

		/// <summary>
		/// Sums the channel hashes; equal colors always get equal hashes, which the color-keyed
		/// reverse table relies on.
		/// </summary>
		public override int GetHashCode()
		{
			return R.GetHashCode() + G.GetHashCode() + B.GetHashCode() + A.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Color))
			{
				return false;
			}
			Color c = (Color)obj;

			// Exact float comparison, so a channel off by rounding makes two colors unequal.
			return this.R == c.R && this.G == c.G && this.B == c.B && this.A == c.A;
		}

		private float _R;
		private float _G;
		private float _B;
		private float _A;

		public float R
		{
			get
			{
				return _R;
			}

			set
			{
				_R = value;
			}
		}

		public float G
		{
			get
			{
				return _G;
			}

			set
			{
				_G = value;
			}
		}

		public float B
		{
			get
			{
				return _B;
			}

			set
			{
				_B = value;
			}
		}

		public float A
		{
			get
			{
				return _A;
			}

			set
			{
				_A = value;
			}
		}
		
		public Color(float r, float g, float b, float a)
		{
			// Stores the channels as given, with no clamping.
			_R = r;
			_G = g;
			_B = b;
			_A = a;
		}

		/// <summary>
		/// Construct a color with the specified rgb values
		/// </summary>
		/// <param name="r">Red between 0.0 - 1.0</param>
		/// <param name="g">Green between 0.0 - 1.0</param>
		/// <param name="b">Blue between 0.0 - 1.0</param>
		public Color(float r, float g, float b)
		{
			_R = r;
			_G = g;
			_B = b;
			// Three-channel colors are opaque.
			_A = 1f;
		}

		/// <summary>
		/// Construct a color with the specified color string 
		/// ex: #ffffff
		///		#ffffffff
		/// </summary>
		public Color(string color)
		{
			// Starts as opaque black, which is also the result for a name not in the table.
			_A = 1;
			_R = 0;
			_G = 0;
			_B = 0;
			// Hex form reads two-digit pairs after the '#' and scales each byte to 0..1: "#ff8000"
			// gives R 1, G 128/255, B 0, A 1. A string shorter than seven characters makes
			// Substring throw.
			if (color.StartsWith("#"))
			{
				_R = byte.Parse(color.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
				_G = byte.Parse(color.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
				_B = byte.Parse(color.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
				_A = 1;
				// Any longer string must carry an alpha pair at positions 7 and 8, e.g.
				// "#ff800080" gives A 128/255.
				if (color.Length > 7)
				{
					_A = byte.Parse(color.Substring(7, 2), System.Globalization.NumberStyles.AllowHexSpecifier) / 255f;
				}
			}
			else
			{
				// Names match case-insensitively because rgb lowercased the table keys.
				if (Color._WebColors.ContainsKey(color.ToLower()))
				{
					Color wc = Color._WebColors[color.ToLower()];
					_A = wc.A;
					_R = wc.R;
					_G = wc.G;
					_B = wc.B;
				}
			}
		}
		
		public static bool operator==(Color a, Color b)
		{
			return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
		}
		
		public static bool operator!=(Color a, Color b)
		{
			return a.R != b.R || a.G != b.G || a.B != b.B || a.A != b.A;
		}

		public static implicit operator Color(System.Drawing.Color col)
		{
			// Scales System.Drawing's 0..255 bytes down to 0..1.
			return new Color(col.R / 255f, col.G / 255f, col.B / 255f, col.A / 255f);
		}

		public static implicit operator System.Drawing.Color(Color col)
		{
			// FromArgb takes alpha first; the casts truncate, so 0.5 becomes 127, and FromArgb
			// throws for results outside 0..255, such as the Null color's -255.
			return System.Drawing.Color.FromArgb((int)(col.A * 255), (int)(col.R * 255), (int)(col.G * 255), (int)(col.B * 255));
		}

		public static implicit operator Color(float[] vals)
		{
			// Three values give an opaque color; any other length reads four, so arrays of zero,
			// one or two elements throw and elements past the fourth are ignored.
			if (vals.Length == 3)
			{
				return new Color(vals[0], vals[1], vals[2]);
			}
			else
			{
				return new Color(vals[0], vals[1], vals[2], vals[3]);
			}
		}

		public float[] ToArray()
		{
			// Same R, G, B, A order the float[] conversion reads, so converting the array back
			// yields an equal color.
			float[] rv = new float[4];
			rv[0] = this.R;
			rv[1] = this.G;
			rv[2] = this.B;
			rv[3] = this.A;
			return rv;
		}

		/// <summary>
		/// Name to color, filled only by rgb.
		/// </summary>
		private static Dictionary<string, Color> _WebColors = new Dictionary<string, Color>();
		/// <summary>
		/// Color to name; when two names share a value, the later registration wins.
		/// </summary>
		private static Dictionary<Color, string> _ColorToWeb = new Dictionary<Color, string>();
		
		/// <summary>
		/// Static field initializers run before this body, so both tables exist when rgb is called.
		/// Aliases with equal values leave the later name in the reverse table: gray maps back to
		/// grey, aqua to cyan and fuchsia to magenta.
		/// </summary>
		static Color()
		{
			Color.rgb("aliceblue", 240, 248, 255);
			Color.rgb("antiquewhite", 250, 235, 215);
			Color.rgb("aqua", 0, 255, 255);
			Color.rgb("aquamarine", 127, 255, 212);
			Color.rgb("azure", 240, 255, 255);
			Color.rgb("beige", 245, 245, 220);
			Color.rgb("bisque", 255, 228, 196);
			Color.rgb("black", 0, 0, 0);
			Color.rgb("blanchedalmond", 255, 235, 205);
			Color.rgb("blue", 0, 0, 255);
			Color.rgb("blueviolet", 138, 43, 226);
			Color.rgb("brown", 165, 42, 42);
			Color.rgb("burlywood", 222, 184, 135);
			Color.rgb("cadetblue", 95, 158, 160);
			Color.rgb("chartreuse", 127, 255, 0);
			Color.rgb("chocolate", 210, 105, 30);
			Color.rgb("coral", 255, 127, 80);
			Color.rgb("cornflowerblue", 100, 149, 237);
			Color.rgb("cornsilk", 255, 248, 220);
			Color.rgb("crimson", 220, 20, 60);
			Color.rgb("cyan", 0, 255, 255);
			Color.rgb("darkblue", 0, 0, 139);
			Color.rgb("darkcyan", 0, 139, 139);
			Color.rgb("darkgoldenrod", 184, 134, 11);
			Color.rgb("darkgray", 169, 169, 169);
			Color.rgb("darkgreen", 0, 100, 0);
			Color.rgb("darkgrey", 169, 169, 169);
			Color.rgb("darkkhaki", 189, 183, 107);
			Color.rgb("darkmagenta", 139, 0, 139);
			Color.rgb("darkolivegreen", 85, 107, 47);
			Color.rgb("darkorange", 255, 140, 0);
			Color.rgb("darkorchid", 153, 50, 204);
			Color.rgb("darkred", 139, 0, 0);
			Color.rgb("darksalmon", 233, 150, 122);
			Color.rgb("darkseagreen", 143, 188, 143);
			Color.rgb("darkslateblue", 72, 61, 139);
			Color.rgb("darkslategray", 47, 79, 79);
			Color.rgb("darkslategrey", 47, 79, 79);
			Color.rgb("darkturquoise", 0, 206, 209);
			Color.rgb("darkviolet", 148, 0, 211);
			Color.rgb("deeppink", 255, 20, 147);
			Color.rgb("deepskyblue", 0, 191, 255);
			Color.rgb("dimgray", 105, 105, 105);
			Color.rgb("dimgrey", 105, 105, 105);
			Color.rgb("dodgerblue", 30, 144, 255);
			Color.rgb("firebrick", 178, 34, 34);
			Color.rgb("floralwhite", 255, 250, 240);
			Color.rgb("forestgreen", 34, 139, 34);
			Color.rgb("fuchsia", 255, 0, 255);
			Color.rgb("gainsboro", 220, 220, 220);
			Color.rgb("ghostwhite", 248, 248, 255);
			Color.rgb("gold", 255, 215, 0);
			Color.rgb("goldenrod", 218, 165, 32);
			Color.rgb("gray", 128, 128, 128);
			Color.rgb("grey", 128, 128, 128);
			Color.rgb("green", 0, 128, 0);
			Color.rgb("greenyellow", 173, 255, 47);
			Color.rgb("honeydew", 240, 255, 240);
			Color.rgb("hotpink", 255, 105, 180);
			Color.rgb("indianred", 205, 92, 92);
			Color.rgb("indigo", 75, 0, 130);
			Color.rgb("ivory", 255, 255, 240);
			Color.rgb("khaki", 240, 230, 140);
			Color.rgb("lavender", 230, 230, 250);
			Color.rgb("lavenderblush", 255, 240, 245);
			Color.rgb("lawngreen", 124, 252, 0);
			Color.rgb("lemonchiffon", 255, 250, 205);
			Color.rgb("lightblue", 173, 216, 230);
			Color.rgb("lightcoral", 240, 128, 128);
			Color.rgb("lightcyan", 224, 255, 255);
			Color.rgb("lightgoldenrodyellow", 250, 250, 210);
			Color.rgb("lightgray", 211, 211, 211);
			Color.rgb("lightgreen", 144, 238, 144);
			Color.rgb("lightgrey", 211, 211, 211);
			Color.rgb("lightpink", 255, 182, 193);
			Color.rgb("lightsalmon", 255, 160, 122);
			Color.rgb("lightseagreen", 32, 178, 170);
			Color.rgb("lightskyblue", 135, 206, 250);
			Color.rgb("lightslategray", 119, 136, 153);
			Color.rgb("lightslategrey", 119, 136, 153);
			Color.rgb("lightsteelblue", 176, 196, 222);
			Color.rgb("lightyellow", 255, 255, 224);
			Color.rgb("lime", 0, 255, 0);
			Color.rgb("limegreen", 50, 205, 50);
			Color.rgb("linen", 250, 240, 230);
			Color.rgb("magenta", 255, 0, 255);
			Color.rgb("maroon", 128, 0, 0);
			Color.rgb("mediumaquamarine", 102, 205, 170);
			Color.rgb("mediumblue", 0, 0, 205);
			Color.rgb("mediumorchid", 186, 85, 211);
			Color.rgb("mediumpurple", 147, 112, 219);
			Color.rgb("mediumseagreen", 60, 179, 113);
			Color.rgb("mediumslateblue", 123, 104, 238);
			Color.rgb("mediumspringgreen", 0, 250, 154);
			Color.rgb("mediumturquoise", 72, 209, 204);
			Color.rgb("mediumvioletred", 199, 21, 133);
			Color.rgb("midnightblue", 25, 25, 112);
			Color.rgb("mintcream", 245, 255, 250);
			Color.rgb("mistyrose", 255, 228, 225);
			Color.rgb("moccasin", 255, 228, 181);
			Color.rgb("navajowhite", 255, 222, 173);
			Color.rgb("navy", 0, 0, 128);
			Color.rgb("oldlace", 253, 245, 230);
			Color.rgb("olive", 128, 128, 0);
			Color.rgb("olivedrab", 107, 142, 35);
			Color.rgb("orange", 255, 165, 0);
			Color.rgb("orangered", 255, 69, 0);
			Color.rgb("orchid", 218, 112, 214);
			Color.rgb("palegoldenrod", 238, 232, 170);
			Color.rgb("palegreen", 152, 251, 152);
			Color.rgb("paleturquoise", 175, 238, 238);
			Color.rgb("palevioletred", 219, 112, 147);
			Color.rgb("papayawhip", 255, 239, 213);
			Color.rgb("peachpuff", 255, 218, 185);
			Color.rgb("peru", 205, 133, 63);
			Color.rgb("pink", 255, 192, 203);
			Color.rgb("plum", 221, 160, 221);
			Color.rgb("powderblue", 176, 224, 230);
			Color.rgb("purple", 128, 0, 128);
			Color.rgb("red", 255, 0, 0);
			Color.rgb("rosybrown", 188, 143, 143);
			Color.rgb("royalblue", 65, 105, 225);
			Color.rgb("saddlebrown", 139, 69, 19);
			Color.rgb("salmon", 250, 128, 114);
			Color.rgb("sandybrown", 244, 164, 96);
			Color.rgb("seagreen", 46, 139, 87);
			Color.rgb("seashell", 255, 245, 238);
			Color.rgb("sienna", 160, 82, 45);
			Color.rgb("silver", 192, 192, 192);
			Color.rgb("skyblue", 135, 206, 235);
			Color.rgb("slateblue", 106, 90, 205);
			Color.rgb("slategray", 112, 128, 144);
			Color.rgb("slategrey", 112, 128, 144);
			Color.rgb("snow", 255, 250, 250);
			Color.rgb("springgreen", 0, 255, 127);
			Color.rgb("steelblue", 70, 130, 180);
			Color.rgb("tan", 210, 180, 140);
			Color.rgb("teal", 0, 128, 128);
			Color.rgb("thistle", 216, 191, 216);
			Color.rgb("tomato", 255, 99, 71);
			Color.rgb("turquoise", 64, 224, 208);
			Color.rgb("violet", 238, 130, 238);
			Color.rgb("wheat", 245, 222, 179);
			Color.rgb("white", 255, 255, 255);
			Color.rgb("whitesmoke", 245, 245, 245);
			Color.rgb("yellow", 255, 255, 0);
			Color.rgb("yellowgreen", 154, 205, 50);
		}
		
		private static void rgb(string name, int r, int g, int b)
		{
			name = name.ToLower();
			// Bytes become 0..1 channels with alpha 1, the same scaling the hex constructor uses,
			// so new Color("#ff0000") equals the red entry.
			Color c = new Color(r / 255f, g / 255f, b / 255f);
			_WebColors[name] = c;
			_ColorToWeb[c] = name;
		}
		
		public string ToWebColor()
		{
			// Only exact matches to an opaque table entry return a name; any color with alpha
			// below 1 falls through to hex.
			if (_ColorToWeb.ContainsKey(this))
			{
				return _ColorToWeb[this];
			}
			// The hex form omits alpha, so translucency is lost here.
			return String.Format("#{0}{1}{2}", ToWeb(R), ToWeb(G), ToWeb(B));
		}
		
		private string ToWeb(float channel)
		{
			// Truncates channel*255 and writes uppercase hex padded to two digits: 0.5 gives
			// 127.5, then 127, "7F"; 0.02 gives 5.1, then 5, "05".
			return ((int)(channel * 255f)).ToString("X").PadLeft(2, '0');
		}
	}
}
