/*
 * Abstract base for XML elements that must supply a shape and a layout object; Container returns
 * null unless a derived type overrides it.
 */
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

internal abstract class ElementContainerBase : XmlElementBase2
{
    public abstract sprᰰ Shape();

    public abstract sprₑ Layout();

    public ElementContainerBase(XmlReader reader) : 
            base(reader)
    {
    }

    public ElementContainerBase()
    {
    }

    public virtual ExtensionSerializer Container()
    {
        return null;
    }
}
