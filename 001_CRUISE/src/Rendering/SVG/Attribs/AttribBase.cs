using System;
using System.Collections.Generic;
using System.Xml;

namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Base class for loading attribute elements from an xml file.  This should always
    /// be extended, as it only parses things when GetAttribList() is overridden.
    /// </summary>
    /// <example>
    /// public class Core : AttribBase {
    ///     public override string GetAttribList() {
    ///         return "id,xml:base,xml:lang,xml:space";
    ///     }
    /// }
    /// </example>
    public abstract class AttribBase
    {
        /// <summary>
        /// AttribBase instances do not store values here; LoadAttribs writes into the bucket it is
        /// given.
        /// </summary>
        Dictionary<string, string> _Values = new Dictionary<string,string>();
        /// <summary>
        /// Override this method to provide the list of parameters to use in this attribute object
        /// </summary>
        /// <returns>A string of comma (,) seperated params.  Optionall gives the default value with an '=' seperator.</returns>
        public abstract string GetAttribList();
        /// <summary>
        /// Loads attribute values from a given tag, pulling from the XmlElement and storing into
        /// the AttribBucket.
        /// </summary>
        /// <param name="tag">XmlElement with the attributes</param>
        /// <param name="attribs">AttribBucket to store new values/states into</param>
        public void LoadAttribs(XmlElement tag, AttribBucket attribs)
        {
            string list = GetAttribList();
            // Each comma-separated entry is "name" or "name=default"; a name without '=' defaults
            // to an empty string.
            if (list != null && list.Length > 0)
                // Go through each param in list.
                foreach (string arg in list.Split(','))
                {
                    // Divy up the parameter into pname and passed
                    string pname = arg;
                    string value = "";
                    if (arg.IndexOf('=') > -1)
                    {
                        // The split happens at the first '=', so a default value may itself
                        // contain '='.
                        pname = arg.Substring(0, arg.IndexOf('='));
                        value = arg.Substring(arg.IndexOf('=')+1);
                    }
                    // first case, if the attib was passed
                    if (tag.HasAttribute(pname))
                        attribs[pname] = tag.Attributes[pname].Value;
                    // second, if a default value was provided
                    else
                        attribs[pname] = value;
                }
        }
    }
}
