namespace CRUISE.Physics
{
    /// <summary>
    /// A force the Simulation applies to every moving body before it moves it.
    /// </summary>
    public interface IForce
    {
        /// <summary>
        /// Acts on the body over the given time step, in seconds.
        /// </summary>
        void Update(PhysicsObject obj, float timestep);
    }
}
