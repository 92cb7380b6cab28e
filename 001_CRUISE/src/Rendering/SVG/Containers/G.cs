/*
 * Container element whose own attribute list is empty.
 */
namespace CRUISE.Rendering.SVG.Containers
{
  public class G : BasicContainer
  {
    public override string GetAttribList()
    {
      return "";
    }
  }
}
