/*
 * Keeps named UI themes in a static registry keyed by lowercase name. Each visual setting is
 * resolved by inheritance: a theme's own font, colours, background, background mode or window
 * border is used when set. Otherwise the value comes from its parent theme, which is found by name
 * or falls back to the default theme. Load fills a theme from an XML element: it registers the
 * theme under its Name, then reads the parent, the default flag and the child settings. Fonts and
 * textures are loaded through the engine's managers on first read and cached.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using CRUISE.Rendering;

namespace CRUISE.GUI
{
    public class Theme
    {
        private static Dictionary<string, Theme> _Themes = new Dictionary<string, Theme>();

        /// <summary>
        /// Set by Load for a theme marked Default="true". It stays null until such a theme is
        /// loaded, and until then GetTheme and Parent can return null.
        /// </summary>
        private static Theme _Default = null;
        /// <summary>
        /// Lookup is case-insensitive because Load also lowercases the name, so "Dark" finds a
        /// theme loaded as "dark". An unknown name is logged to the console and gets the default
        /// theme.
        /// </summary>
        public static Theme GetTheme(string name)
        {
            if (!_Themes.ContainsKey(name.ToLower()))
            {
                Console.WriteLine("Could not find theme {0}, reverting to default", name);
                return _Default;
            }
            else
                return _Themes[name.ToLower()];
        }

        #region Load Methods

        /// <summary>
        /// The SetAttribute overloads only overwrite an attribute the element already has;
        /// Attributes[name] is null for a missing attribute, so they never add one.
        /// </summary>
        public void SetAttribute(XmlElement element, string name, int value)
        {
            element.Attributes[name].Value = value.ToString();
        }

        public void SetAttribute(XmlElement element, string name, bool value)
        {
            element.Attributes[name].Value = value.ToString();
        }

        public void SetAttribute(XmlElement element, string name, string value)
        {
            element.Attributes[name].Value = value;
        }

        public void SetAttribute(XmlElement element, string name, Color value)
        {
            element.Attributes[name].Value = value.ToWebColor();
        }

        /// <summary>
        /// Each GetAttribute overload returns Default only when the attribute is absent. A value
        /// that is present but malformed makes the Parse call throw instead of falling back.
        /// </summary>
        public string GetAttribute(XmlElement element, string name, string Default)
        {
            if (element.HasAttribute(name))
                return element.Attributes[name].Value;
            else
                return Default;
        }

        public int GetAttribute(XmlElement element, string name, int Default)
        {
            if (element.HasAttribute(name))
                return int.Parse(element.Attributes[name].Value);
            else
                return Default;
        }

        /// <summary>
        /// Splits on commas or colons and parses each piece, so "2,3" and "2:3" both give {2, 3}.
        /// An empty piece, as in "2,,3", makes int.Parse throw.
        /// </summary>
        public int[] GetAttribute(XmlElement element, string name, int[] Default)
        {
            if (element.HasAttribute(name))
            {
                string val = element.Attributes[name].Value;
                string[] vals = val.Split(',', ':');
                int[] o = new int[vals.Length];
                for (int i = 0; i < o.Length; i++)
                {
                    o[i] = int.Parse(vals[i]);
                }
                return o;
            }
            else return Default;
        }

        public bool GetAttribute(XmlElement element, string name, bool Default)
        {
            if (element.HasAttribute(name))
                return bool.Parse(element.Attributes[name].Value);
            else
                return Default;
        }

        public Color GetAttribute(XmlElement element, string name, Color Default)
        {
            if (element.HasAttribute(name))
                return new Color(element.Attributes[name].Value);
            else
                return Default;
        }

        #endregion

        private string _ParentName = "";

        /// <summary>
        /// Resolved on first read and cached. An empty ParentName uses the current default theme;
        /// otherwise GetTheme looks up the name. Assigning Parent directly bypasses the name.
        /// </summary>
        public Theme Parent
        {
            get
            {
                if (_Parent == null)
                {
                    if (_ParentName == "")
                        _Parent = _Default;
                    else
                        _Parent = GetTheme(_ParentName);
                }
                return _Parent;
            }
            set { _Parent = value; }
        }
        public string ParentName
        {
            get { return _ParentName; }
            set
            {
                // Clearing the cached parent makes the next Parent read resolve the new name.
                _Parent = null;
                _ParentName = value;
            }
        }

        private Theme _Parent;

        private string _FontName = "";

        public string FontName
        {
            get { return _FontName; }
            set
            {
                _FontName = value;
                // Dropping the cached font makes the next Font read load the new name.
                _Font = null;
            }
        }
        private Font _Font = null;

        /// <summary>
        /// Loads through the engine's font manager on first read and caches the result. With no
        /// name, or when loading yields null, the parent's font is returned, and the load is tried
        /// again on the next read.
        /// </summary>
        public Font Font
        {
            get
            {
                if (_Font == null)
                {
                    if (_FontName.Length > 0)
                        _Font = Engine.Instance.FontManager.Load(_FontName);
                }
                if (_Font != null) return _Font;
                return Parent.Font;
            }
        }

        /// <summary>
        /// Color.Null marks an unset colour here and in Forecolor, and the getter then defers to
        /// the parent.
        /// </summary>
        private Color _Backcolor = Color.Null;

        public Color Backcolor
        {
            get
            {
                if (_Backcolor != Color.Null) return _Backcolor;
                return Parent.Backcolor;
            }
            set { _Backcolor = value; }
        }

        private Color _Forecolor = Color.Null;

        public Color Forecolor
        {
            get
            {
                if (_Forecolor != Color.Null) return _Forecolor;
                return Parent.Forecolor;
            }
            set { _Forecolor = value; }
        }

        private string _BackgroundMode = "";
        public string BackgroundMode
        {
            get
            {
                if (_BackgroundMode != "") return _BackgroundMode;
                return Parent.BackgroundMode;
            }
            set { _BackgroundMode = value; }
        }
        private string _BackgroundName = "";

        public string BackgroundName
        {
            // Unlike BackgroundMode, this returns only the theme's own name, empty when unset,
            // without asking the parent.
            get { return _BackgroundName; }
            set { _BackgroundName = value; }
        }
        private Texture _Background = null;

        public Texture Background
        {
            get
            {
                // The texture is loaded once from BackgroundName and kept. With no name, the
                // parent's background is returned.
                if (_Background != null) return _Background;
                if (_BackgroundName != "")
                {
                    _Background = Engine.Instance.TextureManager.Load(_BackgroundName);
                    return _Background;
                }
                return Parent.Background;
            }
        }

        private string _Name;

        public Border WindowBorder
        {
            get
            {
                if (_WindowBorder != null) return _WindowBorder;
                return Parent.WindowBorder;
            }
            set { _WindowBorder = value; }
        }
        private Border _WindowBorder = null;

        public void Load(XmlElement element)
        {
            // A theme without a Name is not registered, so GetTheme cannot find it; it can only be
            // used through a direct reference.
            _Name = GetAttribute(element, "Name", "");
            if (_Name != "")
                _Themes[_Name.ToLower()] = this;
            // Default and Parent are read before the children, so a later theme marked Default
            // replaces an earlier one. Without a Parent attribute the theme keeps the parent it
            // has, such as a widget's Theme attribute or its parent widget's theme.
            bool isdef = GetAttribute(element, "Default", false);
            if (element.HasAttribute("Parent"))
                ParentName = GetAttribute(element, "Parent", "");
            if (isdef)
                _Default = this;
            if (element.HasChildNodes)
            {
                foreach (XmlNode n in element.ChildNodes)
                {
                    // Only element children are read. Text and comment nodes are skipped, and so
                    // are elements whose name matches no case below; names are compared
                    // case-sensitively. A repeated element overwrites the earlier value.
                    if (n.NodeType == XmlNodeType.Element)
                    {
                        switch (n.Name)
                        {
                            case "Font":
                                FontName = n.InnerText;
                                break;
                            case "Backcolor":
                                Backcolor = new Color(n.InnerText);
                                break;
                            case "Forecolor":
                                Forecolor = new Color(n.InnerText);
                                break;
                            case "Background":
                                BackgroundName = n.InnerText;
                                break;
                            case "BackgroundMode":
                                BackgroundMode = n.InnerText;
                                break;
                            case "WindowBorder":
                                // The cast holds because only element nodes reach the switch.
                                WindowBorder = LoadBorder((XmlElement)n);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A missing segment list becomes {0, 0} and a missing Texture becomes an empty name.
        /// </summary>
        private Border LoadBorder(XmlElement node)
        {
            Border o = new Border();
            o.TextureName = GetAttribute(node, "Texture", "");
            o.HorizontalSegments = GetAttribute(node, "HorizontalSegments", new int[] { 0, 0 });
            o.VerticalSegments = GetAttribute(node, "VerticalSegments", new int[] { 0, 0 });
            return o;
        }
    }
}
