using System;
using System.Collections.Generic;
using CRUISE.Rendering.SVG.Attribs;
using System.Xml;
using System.Reflection;
using CRUISE.Util;
using CRUISE.Renderables;

namespace CRUISE.Rendering.SVG
{
    /// <summary>
    /// Base type for all svg objects...
    /// </summary>
    public abstract class SVGObject : Attribs.AttribBase
    {
        /// <summary>
        /// Extra attribute groups loaded after the element's own list, so on a clash their entries
        /// win.
        /// </summary>
        public virtual Attribs.AttribBase[] OtherAttribs { get { return new Attribs.AttribBase[0]; } }

        AttribBucket _Attribs = new AttribBucket();
        /// <summary>
        /// Attribute list...
        /// </summary>
        public AttribBucket Attribs { get { return _Attribs; } }

        bool _Invalidated = true;
        private RenderTexture _Texture;

        /// <summary>
        /// Loads an svg document from an xml element.
        /// </summary>
        /// <param name="tag"></param>
        public virtual void Load(XmlElement tag)
        {
            LoadAttribs(tag, _Attribs);
            foreach (AttribBase attr in OtherAttribs)
                attr.LoadAttribs(tag, _Attribs);
            //Do style last, so width/height can be overridden.
            if (_Attribs.Contains("style") && _Attribs["style"].Length > 0)
            {
                // Each ';' piece is split at its first ':' into a name and a value, so a value may
                // hold a ':' of its own, and a piece without one is skipped. Blanks around names
                // and values are dropped.
                foreach (string style in _Attribs["style"].Split(';'))
                {
                    string[] pair = style.Split(new char[] { ':' }, 2);
                    if (pair.Length == 2)
                        _Attribs[pair[0].Trim()] = pair[1].Trim();
                }
            }
        }

        /// <summary>
        /// Renders the supplied object to the supplied brush..
        /// </summary>
        /// <param name="brush"></param>
        public void Render(SVGBrush brush)
        {
            _Render(brush);
        }

        /// <summary>
        /// Renders itself to a given brush, can push transformations, non-sequential children, etc.
        /// </summary>
        /// <param name="brush">Brush to render with</param>
        protected virtual void _Render(SVGBrush brush)
        {
        }

        static float _Scale = 1.0f;
        /// <summary>
        /// Converts a unit-based dimension to a screen unit size
        /// </summary>
        public static float ToScreenUnits(string value)
        {
            // The value -1 marks that no unit suffix was recognised.
            float mult = -1;
            // A length of exactly 2, such as "px", is not treated as a unit and goes to
            // float.Parse unchanged.
            if (value.Length > 2)
            {
                switch (value.Substring(value.Length - 2, 2).ToLower())
                {
                    case "px": mult = 1; break;
                    case "pt": mult = 1.25f; break;
                    case "pc": mult = 15; break;
                    // Units are converted at 90 pixels per inch; for example, "10mm" gives 10 * 90
                    // / 25.4, about 35.4.
                    case "mm": mult = 90 / 25.4f; break;
                    case "cm": mult = 90 / 2.54f; break;
                    case "in": mult = 90; break;
                }
            }
            if (mult != -1)
                value = value.Substring(0, value.Length - 2);
            else
                mult = 1;
            // SVG numbers use a point whatever the culture; float.Parse throws on text that is not
            // a number, such as "5em" or "auto".
            float result = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            result *= mult;
            result *= _Scale;
            return result;
        }

        static Dictionary<string, Type> _Elements = null;

        //Loads an xml tag.
        public static SVGObject LoadTag(XmlElement t)
        { 
            if (_Elements == null)
                LoadElements();
            Type type;
            // Element names are matched in lower case; unknown tags return null and are skipped by
            // callers.
            if (!_Elements.TryGetValue(t.Name.ToLower(), out type) || type == null)
                return null;
            // A concrete subclass needs a public parameterless constructor, or CreateInstance
            // throws.
            SVGObject obj = Activator.CreateInstance(type) as SVGObject;
            obj.Load(t);
            return obj;
        }

        //Loads all svg element types by locating all types in loaded assemblies that extend SVGObject.
        private static void LoadElements()
        {
            if (_Elements == null)
                _Elements = new Dictionary<string, Type>();
            // The scan runs once, over the assemblies loaded at the time of the first LoadTag
            // call; those loaded later are not seen.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                // check each type.
                foreach (Type t in a.GetTypes())
                    //make sure it extends SVGObject and isn't abstract
                    if (t.IsSubclassOf(typeof(SVGObject)) && !t.IsAbstract)
                    {
                        // Underscores in a class name become ':' so that a type can match a
                        // prefixed tag name; if names collide, the last type found wins.
                        _Elements[t.Name.Replace("_", ":").ToLower()] = t;
                    }
        }

        
        protected SVGObject() { }
    }
}
