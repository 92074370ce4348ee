/*
 * Builds an ElementNode and, depending on its action kind, registers the new node on its owning
 * document so the document can reach it later. Each recognised kind writes to its own field on the
 * document, viewed as a CorePropertiesDocument. A second node of the same kind replaces the first,
 * and any other kind leaves the document untouched.
 */
using System.Xml;

class LayoutNodeFactory : ElementNode
{
    public LayoutNodeFactory(string name, string kind, string value, XmlDocument document)
      : base(name, kind, value, document)
    {
        // The cast happens only inside a matching case, so the document must be a
        // CorePropertiesDocument for the thirteen listed kinds. For those kinds, any other
        // document type makes the cast throw InvalidCastException after the base constructor has
        // already run.
        switch (kind)
        {
            case "ppaction://program":
                ((CorePropertiesDocument)(object)document).onaPower = this;
                break;
            case "ppaction://noaction":
                ((CorePropertiesDocument)(object)document).onaHyperlink = this;
                break;
            case "ppaction://hlinksldjump":
                ((CorePropertiesDocument)(object)document).onaSlideJump = this;
                break;
            case "ppaction://hlinkpres":
                ((CorePropertiesDocument)(object)document).onaOthePresJump = this;
                break;
            case "ppaction://customshow":
                ((CorePropertiesDocument)(object)document).onaCustomShow = this;
                break;
            case "ppaction://hlinkfile":
                ((CorePropertiesDocument)(object)document).onaOtheFileJump = this;
                break;
            case "ppaction://macro":
                ((CorePropertiesDocument)(object)document).onaRunMacro = this;
                break;
            case "ppaction://ole":
                ((CorePropertiesDocument)(object)document).onaOLE = this;
                break;
            case "ppaction://media":
                ((CorePropertiesDocument)(object)document).onaPlayMedia = this;
                break;
            case "ppaction://hlinkshowjump":
                ((CorePropertiesDocument)(object)document).onaPreset = this;
                break;
            case "ppaction://lastslideview":
                ((CorePropertiesDocument)(object)document).onaLastSlideViewJump = this;
                break;
            case "ppaction://firstslide":
                ((CorePropertiesDocument)(object)document).onaFirstSlideJump = this;
                break;
            case "ppaction://lastslide":
                ((CorePropertiesDocument)(object)document).onaLastSlideJump = this;
                break;
        }
    }
    static LayoutNodeFactory()
    {
        // Fourteen entries, one more than the thirteen kinds handled above, filled before any
        // instance is built.
        DefaultLabels = new string[] { "", "", "", "", "", "", "", "", "",
        "", "", "", "", "" };
    }
    internal static readonly string[] DefaultLabels;
}
