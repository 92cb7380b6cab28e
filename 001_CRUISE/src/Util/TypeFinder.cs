using System;
using System.Collections.Generic;
using System.Reflection;

namespace CRUISE.Util
{
    public static class TypeFinder
    {
        /// <summary>
        /// The non-abstract types in the loaded assemblies that extend or implement the given
        /// type, not counting the type itself. Assemblies loaded later are not seen.
        /// </summary>
        public static List<Type> FindTypes(Type baseType)
        {
            List<Type> types = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in a.GetTypes())
                    if (t != baseType && baseType.IsAssignableFrom(t) && !t.IsAbstract)
                        types.Add(t);
            return types;
        }
    }
}
