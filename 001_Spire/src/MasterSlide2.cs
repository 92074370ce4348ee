/*
 * Gives a master slide its own theme and color map: the color map is built from the palette at
 * construction, the theme is bound from the package after loading and written back or dropped
 * before saving, and applying a scheme copies its colors into both.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class MasterSlide2 : ActiveSlide, INoteMasterSlide
{
    internal MasterSlide2(IPresentationHost host, ColorPalette2 palette, LoadContext context) : base(host, palette, context)
    {
        this.InitColorMap(palette);
    }

    private void InitColorMap(ColorPalette2 palette)
    {
        this.colorMap = new SlideColorMap(palette);
    }

    public override Theme Theme
    {
        get { return this.masterTheme; }
    }

    internal override void PptxAfterLoad(LoadContext context)
    {
        base.PptxAfterLoad(context);
        // Only the first relationship returned is used; with none, masterTheme keeps whatever
        // value it already had.
        PartRelationship[] relationships = SlideDocument.GetPackage().GetRelationships(TextLineFormatCollection.DecodeString("", 8));
        BinaryPart part = default(BinaryPart);
        if (relationships.Length > 0)
        {
            part = SlideDocument.PartStore.GetPart(relationships[0].GetTargetUri());
            // A theme already attached to the target part is reused, so slides sharing that part
            // share one MasterTheme instance; otherwise one is built from the part content and
            // cached on the part.
            if (part.Theme != null)
            {
                this.masterTheme = (MasterTheme)part.Theme;
            }
            else
            {
                this.masterTheme = new MasterTheme(this.Parent, part.Content);
                part.Theme = this.masterTheme;
            }
        }
    }

    internal override void PresentationBeforeSave(ISaveContext context)
    {
        base.PresentationBeforeSave(context);
        if (this.masterTheme != null)
        {
            this.masterTheme.Save();
            SlideDocument.GetPackage().SetRelationship(TextLineFormatCollection.DecodeString("", 6), this.masterTheme.PartName, TriState.Null);
        }
        else
        {
            SlideDocument.GetPackage().DeletePart(TextLineFormatCollection.DecodeString("", 6));
        }
    }

    public override void ApplyTheme(SlideColorScheme scheme)
    {
        this.masterTheme.ColorScheme.CopyFrom(scheme.ColorScheme);
        this.colorMap.CopyFrom(scheme.ColorMapping);
    }

    void INoteMasterSlide.ApplyTheme(SlideColorScheme scheme)
    {
        this.ApplyTheme(scheme);
    }
}
