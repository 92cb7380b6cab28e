/*
 * Interface for objects that react to the input state passed on each call.
 */
namespace CRUISE.Input
{
    public interface IInputHandler
    {
        void HandleInput(SDLInput input);
    }
}
