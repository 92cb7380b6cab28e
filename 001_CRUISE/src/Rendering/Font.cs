/*
 * Maps characters to glyphs, each a renderable entity with a size, and draws text by rendering a
 * glyph and then translating the OpenGL matrix right by its width. GetSize measures that layout
 * without drawing. SaveCache and LoadCache share one binary field order, so they must change
 * together.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using CRUISE.Math3D;
using CRUISE.Rendering.Entities;
using CRUISE.Resources;
using System.IO;

namespace CRUISE.Rendering
{
	public class Font
	{
		#region Members
		private Texture _Texture;
		private float _CarriageReturnHeight;
		#endregion

		#region Properties
		public Texture Texture
		{
			get { return this._Texture; }
			set { this._Texture = value; }
		}

		public Dictionary<Char,FontGlyph> Chars
		{
			get { return this._Chars; }
			set { this._Chars = value; }
		}
		#endregion

		#region Methods
		private Dictionary<Char,FontGlyph> _Chars = new Dictionary<char,FontGlyph>();
		protected Font ()
		{
		}

		public static Font Create(FontGlyph[] chars)
		{
			Font f = new Font();
			foreach(FontGlyph fg in chars)
			{
				// Duplicate letters keep the last glyph, but every glyph's height still counts
				// toward the line height.
				f._CarriageReturnHeight = Math.Max(f._CarriageReturnHeight, fg.Size.Y);
				f._Chars[fg.Letter] = fg;
			}
			return f;
		}

		/// <summary>
		/// The matrix is not saved or restored here, so it stays translated by the text's final pen
		/// position after the call.
		/// </summary>
		public void Render(String text)
		{
			if(text != null)
			{
				if(this.Texture != null)
					this.Texture.Bind(0);

				float CurrentRowLength = 0;
				float heightCounter = 0;

				foreach(Char c in text)
				{
					if(c == '\n')
					{
						// Returns to the row start and drops one line; after glyphs 10 and 12 wide
						// the pen moves back 22.
						Gl.glTranslatef(-CurrentRowLength, -_CarriageReturnHeight, 0);
						CurrentRowLength = 0;
						heightCounter += _CarriageReturnHeight;
						continue;
					}

					if(c == ' ')
					{
						// A space advances by the width of the '_' glyph, and a tab by three times
						// that width, so the font needs an '_' entry for text with spaces or tabs.
						float g = _Chars['_'].Size.X;
						Gl.glTranslatef(g,0,0);
						CurrentRowLength += g;
						continue;
					}

					if(c == '\t')
					{
						float g = _Chars['_'].Size.X * 3;
						Gl.glTranslatef(g,0,0);
						CurrentRowLength += g;
						continue;
					}

					// Characters with no glyph are skipped without moving the pen.
					if(this._Chars.ContainsKey(c))
					{
						FontGlyph g = this._Chars[c];
						g.Entity.Render();
						Gl.glTranslatef(g.Size.X,0,0);
						CurrentRowLength += g.Size.X;
					}
					
				}

				if(this.Texture != null)
					this.Texture.UnBind(0);
			}
		}
		/// <summary>
		/// Height is one line plus one per newline, and width is the longest line: "AB\nC" with
		/// widths 5, 6 and 7 gives 11 by two lines. Unlike Render, every character but newline,
		/// spaces and tabs included, needs a glyph.
		/// </summary>
		public Point GetSize(String text)
		{
			Point size = new Point();
			size.Y += _CarriageReturnHeight;
			float longest = 0;
			float current = 0;
			
			foreach(Char c in text)
			{
				if(c == '\n')
				{
					size.Y += _CarriageReturnHeight;
					if(current > longest)
						longest = current;
					current = 0;
					continue;
				}
				FontGlyph g = _Chars[c];
				current+= g.Size.X;
			}
			if(current > longest)
				longest = current;
			
			size.X = longest;
			
			return size;
		}

		/// <summary>
		/// Each glyph's entity must be a VertexBuffer&lt;FontVertex&gt;. Only vertex positions are
		/// written, and each index buffer is preceded by a flag saying whether it is 32-bit.
		/// </summary>
		public void SaveCache(Stream s)
		{
			BinaryWriter bw = new BinaryWriter(s);
			bw.Write(_CarriageReturnHeight);
			bw.Write(_Chars.Count);
			foreach(KeyValuePair<Char,FontGlyph> kvp in this._Chars)
			{
				bw.Write(kvp.Key);
				bw.Write(kvp.Value.Size.X);
				bw.Write(kvp.Value.Size.Y);
				VertexBuffer<FontVertex> buf = kvp.Value.Entity as VertexBuffer<FontVertex>;
				
				bw.Write(buf.Count);
				for(Int32 i = 0; i < buf.Count; i++)
				{
					Vector v = buf[i].Position;
					bw.Write(v.X);
					bw.Write(v.Y);
					bw.Write(v.Z);
				}
				bw.Write(buf.Indices.Count);
				for(int i = 0; i < buf.Indices.Count; i++)
				{
					bw.Write(buf.Indices[i] is IndexBuffer32);
					buf.Indices[i].Save(bw);
				}
			}
		}
		
		public static Font LoadCache(Stream s)
		{
			BinaryReader br = new BinaryReader(s);
			Font f = new Font();
			f._CarriageReturnHeight = br.ReadSingle();
			Int32 chars = br.ReadInt32();
			for(Int32 i = 0; i < chars; i++)
			{
				FontGlyph glyph = new FontGlyph();
				glyph.Letter = br.ReadChar();
				// Storing the glyph before filling it works because FontGlyph is a class, so the
				// dictionary holds the same object.
				f.Chars[glyph.Letter] = glyph;
				Point size = new Point();
				size.X = br.ReadSingle();
				size.Y = br.ReadSingle();
				glyph.Size = size;
				VertexBuffer<FontVertex> buf = new VertexBuffer<FontVertex>(DrawMode.Triangles);
				glyph.Entity = buf;
				Int32 verCount = br.ReadInt32();
				for(Int32 v = 0; v < verCount; v++)
				{
					Vector position = new Vector();
					position.X = br.ReadSingle();
					position.Y = br.ReadSingle();
					position.Z = br.ReadSingle();
					FontVertex ver = default(FontVertex);
					ver.Position = position;
					buf.Add(ver);
				}
				Int32 idxCount = br.ReadInt32();
				for(Int32 x = 0; x < idxCount; x++)
				{
					IndexBuffer ix = br.ReadBoolean() ? new IndexBuffer32(DrawMode.Triangles) : new IndexBuffer(DrawMode.Triangles);
					buf.Indices.Add(ix);
					ix.Load(br);
				}
			}
			return f;
		}
		#endregion

		#region Structs
		public class FontGlyph
		{
			private Entity _Entity;
			private Point _Size;
			private Char _Letter;

			public Entity Entity
			{
				get { return this._Entity; }
				set { this._Entity = value; }
			}

			public Point Size
			{
				get { return this._Size; }
				set { this._Size = value; }
			}

			public Char Letter
			{
				get { return this._Letter; }
				set { this._Letter = value; }
			}
		}
		#endregion
	}
}
