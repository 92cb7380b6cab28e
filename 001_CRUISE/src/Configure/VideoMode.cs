/*
 * Holds a width and a height as plain integers, set together by the constructor and each
 * changeable afterwards through its own property.
 */
namespace CRUISE.Configure
{
    public class VideoMode
    {
        public VideoMode(int width, int height)
        {
            Width = width;
            Height = height;
        }
        int _Width = 800;
        int _Height = 600;
        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }
        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
    }
}
