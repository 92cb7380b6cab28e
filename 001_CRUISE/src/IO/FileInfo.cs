/*
 * Reads an XML file description into a name, a type, a current version number and lists of
 * permissions, metadata entries and versions. Parse finds the first element named File and reads
 * its attributes. It then hands each following node to InternalParse until the reader reaches the
 * end or meets a node named File again, which is the closing tag. Subclasses can override both
 * hooks to read more. The list-backed properties return array copies, so callers cannot change the
 * stored lists through them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CRUISE.IO
{
    public class FileInfo
    {
        private List<Version> _Versions = new List<Version>();
        public Version[] Versions
        {
            get
            {
                return _Versions.ToArray();
            }
        }

        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
        }

        private string _Type;
        public string Type
        {
            get { return _Type; }
        }

        /// <summary>
        /// Searches the versions for the one whose VersionNumber equals the CurrentVersion
        /// attribute, and gives null if none matches, for example when no version element was read.
        /// </summary>
        public Version CurrentVersion
        {
            get
            {
                foreach (Version v in Versions)
                {
                    if (v.VersionNumber == CurrentVersionID)
                    {
                        return v;
                    }
                }
                return null;
            }
        }

        private int _CurrentVersionID;
        public int CurrentVersionID
        {
            get { return _CurrentVersionID; }
        }

        private List<Permission> _Permissions = new List<Permission>();
        public Permission[] Permissions
        {
            get { return _Permissions.ToArray(); }
        }

        private List<MetaData> _MetaData = new List<MetaData>();
        public MetaData[] MetaData
        {
            get { return _MetaData.ToArray(); }
        }

        public void Parse(string filename)
        {
            Stream file = File.OpenRead(filename);
            Parse(file);
            file.Close();
        }

        public void Parse(Stream str)
        {
            XmlTextReader reader = new XmlTextReader(str);
            reader.XmlResolver = null;
            reader.Read();
            // Skips the XML declaration, comments and anything else before the first node named
            // File; if there is none, the reader stops at EOF, GetAttribute returns null and
            // int.Parse in InternalParseAttributes throws.
            while (!reader.EOF && reader.Name != "File")
                reader.Read();

            InternalParseAttributes(reader);

            do
            {
                reader.Read(); //First read will read the file element
                InternalParse(reader);
            }while (!reader.EOF && reader.Name != "File");

            reader.Close();
        }

        /// <summary>
        /// Called once per node inside File, including whitespace and end tags, so only nodes with
        /// these three names (in any letter case) are used; each child constructor gets the reader
        /// positioned on its element.
        /// </summary>
        protected virtual void InternalParse(XmlTextReader r)
        {
            switch (r.Name.ToLower())
            {
                case "permission":
                    _Permissions.Add(new Permission(r));
                    break;
                case "metadata":
                    _MetaData.Add(new MetaData(r));
                    break;
                case "version":
                    _Versions.Add(new Version(r));
                    break;
            }
        }

        protected virtual void InternalParseAttributes(XmlTextReader r)
        {
            _FileName = r.GetAttribute("Name");
            _Type = r.GetAttribute("Type");
            // Throws if the CurrentVersion attribute is missing or is not an integer.
            _CurrentVersionID = int.Parse(r.GetAttribute("CurrentVersion"));
        }
    }
}
