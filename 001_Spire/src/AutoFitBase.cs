// AutoFitBase: the base of the elements read straight from an XmlReader that a text body keeps beside its
// properties (XmlPartReader, AutoFitElement). It is an ElementBase whose subclasses add no steps of their own.
// Its two delegates are the factory and the setter its owners hand around. Written from its callers.
using System.Xml;

internal abstract class AutoFitBase : ElementBase
{
    public delegate AutoFitBase AutoFitCreator();

    public delegate void AutoFitAssigner(AutoFitBase value);

    protected AutoFitBase()
    {
    }

    protected AutoFitBase(XmlReader reader)
        : base(reader)
    {
    }
}
