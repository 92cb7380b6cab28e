/*
 * Bind has an empty body, so calling it changes nothing.
 */
namespace CRUISE.Rendering.Materials
{
    public class Material
    {
        public void Bind()
        {
            
        }
    }
}
