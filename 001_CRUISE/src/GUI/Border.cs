namespace CRUISE.GUI
{
    /// <summary>
    /// A window border drawn from a texture cut into segments along each axis.
    /// </summary>
    public class Border
    {
        private string _TextureName;
        private int[] _HorizontalSegments;
        private int[] _VerticalSegments;

        public string TextureName
        {
            get { return _TextureName; }
            set { _TextureName = value; }
        }

        public int[] HorizontalSegments
        {
            get { return _HorizontalSegments; }
            set { _HorizontalSegments = value; }
        }

        public int[] VerticalSegments
        {
            get { return _VerticalSegments; }
            set { _VerticalSegments = value; }
        }
    }
}
