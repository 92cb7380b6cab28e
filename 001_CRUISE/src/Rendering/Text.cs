// GUI/Container.cs and GUI/Window.cs name this namespace; it holds no types yet (a class named
// Text here would clash with CRUISE.Rendering.Entities.Text in the game).
namespace CRUISE.Rendering.Text
{
}
