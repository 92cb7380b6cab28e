using System;
using System.Xml;

namespace CRUISE.IO
{
    public class MetaData
    {
        private string _Name;
        private string _Value;
        /// <summary>
        /// Called for every node read, including the node that ends the loop.
        /// </summary>
        protected virtual void InternalParse(XmlTextReader r)
        {
        }
        public string Name
        {
            get { return _Name; }
        }
        public string Value
        {
            get { return _Value; }
        }
        public MetaData(XmlTextReader r)
        {
            Parse(r);
        }
        /// <summary>
        /// Attributes come from the current element. Unless the element is self-closing, the reader
        /// then advances until end of input or the next node with that element's name, normally
        /// its end tag.
        /// </summary>
        public void Parse(XmlTextReader r)
        {
            string name = r.Name;
            InternalParseAttributes(r);
            if (r.IsEmptyElement)
                return;
            do
            {
                r.Read();
                InternalParse(r);
             } while (!r.EOF && r.Name != name);
        }
        protected virtual void InternalParseAttributes(XmlTextReader r)
        {
            _Name = r.GetAttribute("Name");
            _Value = r.GetAttribute("Value");
        }
    }
}
