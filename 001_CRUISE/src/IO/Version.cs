using System;
using System.Collections.Generic;
using System.Xml;

namespace CRUISE.IO
{
	/// <summary>
	/// A version record read from XML: number, size, MD5, and any permission and metadata child
	/// elements.
	/// </summary>
	public class Version
	{
		public Version(XmlTextReader r)
		{
			this.Parse(r);
		}

		#region Members
		private Int64 _Size;
		private String _MD5;
		private Int32 _VersionNumber;
		#endregion

		#region Properties
		public Permission[] Permissions
		{
			get{ return _Permissions.ToArray(); }
		}

		public Int64 Size
		{
			get{ return _Size; }
		}

		public String MD5
		{
			get{ return _MD5; }
		}

		public Int32 VersionNumber
		{
			get{ return _VersionNumber; }
		}

		public MetaData[] MetaData
		{
			get{ return _MetaData.ToArray(); }
		}
		#endregion

		#region Methods
		protected virtual void InternalParse(XmlTextReader r)
		{
			// Element names are matched without regard to case. Unknown elements are ignored.
			switch(r.Name.ToLower())
			{
				case "permission":
				{
					this._Permissions.Add(new Permission(r));
				}break;
				case "metadata":
				{
					this._MetaData.Add(new MetaData(r));
				}break;
			}
		}

		public void Parse(XmlTextReader r)
		{
			this.InternalParseAttributes(r);
			// A self-closing element has no end tag. Otherwise reads nodes until a node named
			// "version" appears, in any case, which is normally the end tag; the reader throws on
			// input that ends first.
			if(r.IsEmptyElement)
				return;
			do
			{
				r.Read();
				this.InternalParse(r);
			}
			while(r.Name.ToLower() != "version");
		}

		private List<Permission> _Permissions = new List<Permission>();
		private List<MetaData> _MetaData = new List<MetaData>();
		protected virtual void InternalParseAttributes(XmlTextReader r)
		{
			// Number and Size are required. A missing or non-numeric attribute throws from Parse.
			this._VersionNumber = Int32.Parse(r.GetAttribute("Number"));
			this._Size = Int64.Parse(r.GetAttribute("Size"));
			this._MD5 = r.GetAttribute("MD5");
		}
		#endregion
	}
}
