// BulletBlock: the base of the extension list (extLst) elements read straight from an XmlReader, as the text and
// line serializers hold them: they keep one behind the factory and setter delegates below (create it while
// reading, set it from outside). OfficeArtExtensionList is the list itself (ExtensionData and ExtensionRecord are
// its other names, see GlobalUsings.cs). Written from its callers.
using System.Xml;

internal abstract class BulletBlock : XmlElementBase2
{
    public delegate BulletBlock ExtensionFactory();

    public delegate void ExtensionSetter(BulletBlock value);

    // The same two delegates under the names the ef readers give them (sprᩍ.lo/lp, bwb.bwc/bwd, sprᩋ.wb/wc; see GlobalUsings.cs).
    public delegate BulletBlock lo();

    public delegate void lp(BulletBlock value);

    public delegate BulletBlock bwc();

    public delegate void bwd(BulletBlock value);

    public delegate BulletBlock wb();

    public delegate void wc(BulletBlock value);

    protected BulletBlock()
    {
    }

    protected BulletBlock(XmlReader reader)
        : base(reader)
    {
    }
}
