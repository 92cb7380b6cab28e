/*
 * Holds a resource's ID, its value as an object and a reference count, all freely settable;
 * nothing here changes the count.
 */
namespace CRUISE.Resources
{
    public class Resource
    {
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        string _ID;

        public int ReferenceCount
        {
            get { return _ReferenceCount; }
            set { _ReferenceCount = value; }
        }
        int _ReferenceCount;

        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        object _Value;
    }
}
