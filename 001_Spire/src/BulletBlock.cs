// BulletBlock: the base of the extension list (extLst) elements read straight from an XmlReader, as the text and
// line serializers hold them: they keep one behind the factory and setter delegates below (create it while
// reading, set it from outside). OfficeArtExtensionList is the list itself (ExtensionData and ExtensionRecord are
// its other names, see GlobalUsings.cs). Written from its callers.
using System.Xml;

internal abstract class BulletBlock : XmlElementBase2
{
    public delegate BulletBlock ExtensionFactory();

    public delegate void ExtensionSetter(BulletBlock value);

    protected BulletBlock()
    {
    }

    protected BulletBlock(XmlReader reader)
        : base(reader)
    {
    }
}
