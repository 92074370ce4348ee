/*
 * Abstract base for shape elements. Subclasses must supply the Format, Color and Style accessors,
 * while the other members have fallbacks. Child, Group and Item return null unless they are
 * overridden. The Name and IsVisible accessors throw, so callers may use them only on subclasses
 * that override them.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;

internal abstract class ShapeElementBase : XmlElementBase2
{
    public delegate ShapeElementBase ElementFactory();
    public delegate void ElementHandler(ShapeElementBase element);

    [SpecialName]
    public abstract CompositeSerializer Format();

    [SpecialName]
    public abstract ColorElement3 Color();

    [SpecialName]
    public abstract StyleElement Style();

    protected ShapeElementBase(XmlReader reader) : base(reader) { }

    protected ShapeElementBase() { }

    [SpecialName]
    public virtual StyleBase3 Child()
    {
        return null;
    }

    [SpecialName]
    public virtual StyleBase3.StyleCreator Group()
    {
        return null;
    }

    [SpecialName]
    public virtual StyleBase3.StyleSetter Item()
    {
        return null;
    }

    /// <summary>
    /// Both Name accessors throw by default, so a subclass that stores a name must override the
    /// getter and the setter together.
    /// </summary>
    [SpecialName]
    public virtual string Name()
    {
        throw new Exception(("").ToString(CultureInfo.InvariantCulture));
    }

    [SpecialName]
    public virtual void Name(string value)
    {
        throw new Exception(("").ToString(CultureInfo.InvariantCulture));
    }

    [SpecialName]
    public virtual bool IsVisible()
    {
        throw new Exception(("").ToString(CultureInfo.InvariantCulture));
    }

    [SpecialName]
    public virtual void IsVisible(bool value)
    {
        throw new Exception(("").ToString(CultureInfo.InvariantCulture));
    }
}
