/*
 * Pattern container naming its attributes as one comma-separated list.
 */
using CRUISE.Rendering.SVG.Shapes;

namespace CRUISE.Rendering.SVG.Containers
{
  class Pattern : BasicContainer
  {
    public override string GetAttribList()
    {
      return "x,y,width,height,patternUnits,patternContentUnits,patternTransform,viewBox,preserveAspectRatio";
    }
  }
}
