using System;
using System.Xml;

namespace CRUISE.IO
{
    public class Permission : MetaData
    {
        public Permission(XmlTextReader r)
            : base(r)
        {
        }
        protected override void InternalParse(XmlTextReader r)
        {
            base.InternalParse(r);
        }
        protected override void InternalParseAttributes(XmlTextReader r)
        {
            base.InternalParseAttributes(r);
        }
        /// <summary>
        /// This hides Parse rather than overriding it. The constructor runs MetaData.Parse, which
        /// likewise stops at the element's own end, so both read a Permission element alike.
        /// </summary>
        public new void Parse(XmlTextReader r)
        {
            InternalParseAttributes(r);
            if (r.IsEmptyElement)
                return;
            do
            {
                r.Read();
                InternalParse(r);                

            } while (!r.EOF && r.Name.ToLower() != "permission");
        }
    }
}
