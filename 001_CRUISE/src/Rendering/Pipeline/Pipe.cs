using System.Collections.Generic;
using CRUISE.Rendering.Entities;
using CRUISE.Rendering.Pipeline.Stages;

namespace CRUISE.Rendering.Pipeline
{
    /// <summary>
    /// A stage that holds other stages and draws them in the order they were added, under its
    /// own transform.
    /// </summary>
    public class Pipe : Stage
    {
        #region Members
        private List<Stage> _Stages = new List<Stage>();
        #endregion

        #region Methods
        /// <summary>
        /// A stage (or pipe) is added as itself; any other entity is wrapped in a RenderEntity.
        /// Returns the stage that now stands in the pipe, for Remove.
        /// </summary>
        public Stage Add(Entity entity)
        {
            Stage stage = entity as Stage;
            if (stage == null)
                stage = new RenderEntity(entity);
            stage.Parent = this;
            _Stages.Add(stage);
            return stage;
        }

        public void Remove(Stage stage)
        {
            _Stages.Remove(stage);
        }

        protected override void _Render()
        {
            foreach (Stage stage in _Stages.ToArray())
                stage.Render();
        }

        public override void FrameStart(float TimeSinceLastFrame)
        {
            foreach (Stage stage in _Stages.ToArray())
                stage.FrameStart(TimeSinceLastFrame);
        }

        public override void FrameEnd(float TimeSinceFrameStart)
        {
            foreach (Stage stage in _Stages.ToArray())
                stage.FrameEnd(TimeSinceFrameStart);
        }

        public override void SetRotated()
        {
            base.SetRotated();
            foreach (Stage stage in _Stages)
                stage.SetRotated();
        }
        #endregion
    }
}
