using System.Collections.Generic;
using CRUISE.Rendering;

namespace CRUISE.GUI
{
    /// <summary>
    /// Hands each widget its own render texture to paint into, and puts back the target that was
    /// current before; pushes nest.
    /// </summary>
    public class Graphics
    {
        private Stack<RenderTexture> _Targets = new Stack<RenderTexture>();

        /// <summary>
        /// Binds the texture's target and clears it to its BackColor. Only the top target is ever
        /// bound: the enclosing one is unbound first, so each Bind is undone by its own Unbind.
        /// </summary>
        public void Push(RenderTexture target)
        {
            if (_Targets.Count > 0)
                _Targets.Peek().Unbind();
            _Targets.Push(target);
            target.Bind();
            target.ClearToBackColor();
        }

        /// <summary>
        /// Goes back to the target before the last Push, the enclosing widget's or the window, with
        /// its framebuffer, viewport and camera.
        /// </summary>
        public void Pop()
        {
            _Targets.Pop().Unbind();
            if (_Targets.Count > 0)
                _Targets.Peek().Bind();
            else
                Engine.Instance.Window.Bind();
        }
    }
}
