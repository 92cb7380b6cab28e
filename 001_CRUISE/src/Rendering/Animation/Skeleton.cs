/*
 * Binding a skeleton forwards to binding the shader held in _Animator.
 */
using CRUISE.Rendering;

namespace CRUISE.Rendering.Animation
{
	public class Skeleton
	{
		private SkeletonPose _BindPose;
		private Shader _Animator;

		public void Bind()
		{
			this._Animator.Bind();
		}
	}
}
