// Files outside the Spire.Presentation namespace name its GraphicsUtils without importing that namespace, and
// name it ErrorLogger too: both names point at that one class.
global using GraphicsUtils = Spire.Presentation.GraphicsUtils;
global using ErrorLogger = Spire.Presentation.GraphicsUtils;
