using CRUISE.Rendering.Entities;

namespace CRUISE.Rendering.Pipeline
{
    /// <summary>
    /// One step of a render pipe: an entity that also hears when each frame starts and ends.
    /// </summary>
    public class Stage : Entity
    {
        #region Methods
        public virtual void FrameStart(float TimeSinceLastFrame)
        {
        }

        public virtual void FrameEnd(float TimeSinceFrameStart)
        {
        }
        #endregion
    }
}
