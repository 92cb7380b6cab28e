// Quaternion.cs, PhysicsObject.cs and Noise/Modules/Select.cs say "using CRUISE.Utilities;" but
// use nothing from it, so the namespace only has to exist. It holds no class named Utility, which
// would clash with CRUISE.Math3D.Utility in those files.
namespace CRUISE.Utilities
{
}
