/*
 * Declares a renderable that applies a StyleTarget and resolves one StyleTarget into another.
 */
using System.Web;
using System.Xml.Serialization;

internal interface IStyleApplier : IRenderable
{
    void Apply(StyleTarget arg);
    StyleTarget Resolve(StyleTarget arg);
}
