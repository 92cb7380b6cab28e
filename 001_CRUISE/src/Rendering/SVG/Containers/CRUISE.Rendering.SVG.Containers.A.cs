/*
 * Container type A whose attribute list is transform and target, comma-separated.
 */
namespace CRUISE.Rendering.SVG.Containers
{
    class A : BasicContainer
    {
        public override string GetAttribList()
        {
            return "transform,target";
        }
    }
}
