/*
 * SVG mask container whose attribute list names its position, size and unit attributes.
 */
namespace CRUISE.Rendering.SVG.Containers
{
    class Mask : BasicContainer
    {
        #region Overrides

        public override string GetAttribList()
        {
            return "x,y,width,height,maskUnits,maskContentUnits";
        }

        #endregion
    }
}
