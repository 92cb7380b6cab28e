/*
 * An empty type that declares no fields or methods.
 */
namespace CRUISE.Rendering.Animation
{
    public class SkeletonPose
    {
    }
}
