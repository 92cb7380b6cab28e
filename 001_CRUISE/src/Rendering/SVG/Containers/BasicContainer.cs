using System.Collections.Generic;
using System.Xml;

namespace CRUISE.Rendering.SVG.Containers
{
    /// <summary>
    /// Basic base class for container-type SVG objects like groups, defs, and the like.
    /// Implements basic functionality for loading objects from an xml tag and rendering
    /// them along the way.
    /// </summary>
    public abstract class BasicContainer : SVGObject
    {
        List<SVGObject> _Children = new List<SVGObject>();
        /// <summary>
        /// Load the attribs and then progressively load each subobject.
        /// </summary>
        /// <param name="tag"></param>
        public override void Load(XmlElement tag)
        {
            string name = tag.Name;
            // The container's own attributes are loaded before its children.
            base.Load(tag);
            foreach (XmlNode node in tag.ChildNodes)
                if (node.NodeType == XmlNodeType.Element)
                {
                    SVGObject child = LoadTag((XmlElement)node);
                    if (child != null)
                        _Children.Add(child);
                }
        }
        /// <summary>
        /// Unless overridden, simply renders each subobject over-layed on top of the last.
        /// </summary>
        /// <param name="brush"></param>
        protected override void _Render(SVGBrush brush)
        {
            base._Render(brush);
            foreach (SVGObject child in _Children)
            {
                // Each child's attributes and GL matrix are pushed before it renders and popped
                // afterwards, so nothing a child sets leaks to its siblings.
                brush.Push(child);
                child.Render(brush);
                brush.Pop();
            }
        }
    }
}
