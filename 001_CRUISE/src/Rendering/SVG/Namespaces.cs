// Namespaces that SVG files name in `using` directives but that hold no types yet; declaring them
// empty lets those directives compile.
namespace CRUISE.Rendering.SVG.Filters { }
namespace CRUISE.Rendering.SVG.HTML { }
namespace CRUISE.Rendering.OpenGL { }
namespace CRUISE.Renderables { }
