using Tao.OpenGl;
using CRUISE.Rendering.SVG.Attribs;

namespace CRUISE.Rendering.SVG.Containers
{
    /// <summary>
    /// Container for the root &lt;svg&gt; element, which LoadTag maps by this class's name; its
    /// attributes are loaded but not used when rendering.
    /// </summary>
    class Svg : BasicContainer
    {
        string _Version;
        string _baseProfile;
        float _X;
        float _Y;
        float _Width;
        float _Height;

        public override string GetAttribList()
        {
            return "x,y,width,height,viewBox,preserveAspectRatio,zoomAndPan,version,baseProfile,contentScriptType,contentStyleType";
        }

        protected override void _Render(SVGBrush brush)
        {
            base._Render(brush);
        }
    }
}
