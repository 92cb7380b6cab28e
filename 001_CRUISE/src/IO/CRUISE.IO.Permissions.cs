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
        /// This hides Parse rather than overriding it. The constructor runs MetaData.Parse, so
        /// construction stops at a "metadata" node, not "permission".
        /// </summary>
        public new void Parse(XmlTextReader r)
        {
            InternalParseAttributes(r);
            do
            {
                r.Read();
                InternalParse(r);                

            } while (!r.EOF && r.Name.ToLower() != "permission");
        }
    }
}
