/*
 * Declares an empty class in the OpenGL namespace; it has no members.
 */
using Tao.OpenGl;

namespace CRUISE.OpenGL
{
	public class Support
	{
	}
}
