namespace CRUISE.Rendering.Entities {
    /// <summary> Renderable object who's mesh can change from run to run </summary>
    public class DynamicRenderable {
    }
}
