/*
 * Use element listing its position, size and transform attributes.
 */
using CRUISE.Math3D;

namespace CRUISE.Rendering.SVG.Shapes
{
  class Use : BasicShape
    {
    public override string GetAttribList()
    {
      return "x,y,width,height,transform";
    }
  }
}
