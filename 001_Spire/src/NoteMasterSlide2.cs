/*
 * Represents a notes master slide. It builds its color mapping from the master element when
 * constructed. After load, it finds its theme through the first relationship of a given type and
 * reuses a theme already cached on that resource. Before save, it either points that relationship
 * at the theme's part or removes it. ApplyColorScheme copies a scheme's colors into the theme and
 * its mapping into the color map.
 */
using System.Windows.Forms;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class NoteMasterSlide2 : ActiveSlide, INoteMasterSlide
{
    private MasterTheme masterTheme;
    private ColorScheme2 colorMap;

    internal NoteMasterSlide2(PresentationContext rootdoc, PartKind master, SlideRegistry dataProvider)
        : base(rootdoc, (XmlElementBase)master, dataProvider)
    {
        InitialNotesMaster(master);
    }

    private void InitialNotesMaster(PartKind master)
    {
        colorMap = new ColorScheme2((ElementNode)master);
    }
    public override Theme Theme
    {
        get
        { return masterTheme; }
    }

    internal override void PptxAfterLoad(SlideRegistry dataProvider)
    {
        base.PptxAfterLoad(dataProvider);

        // theme
        string strContentType = AnimationEffectCollection.DecryptString("", 1);
        AnimationItem[] items = SlideDocument.GetRelationships().GetByType(strContentType);
        // With no matching relationship the method returns early and masterTheme stays null.
        if (items.Length <= 0)
            return;
        CachedResource opt = SlideDocument.ResourceCache.GetResource(items[0].GetTarget());
        // A theme already stored in the resource's Tag is reused, so every slide that refers to
        // the same resource shares one MasterTheme.
        if (opt.Tag != null)
            masterTheme = (MasterTheme)opt.Tag;
        else
        {
            masterTheme = new MasterTheme(Parent, opt.Info);
            opt.Tag = masterTheme;
        }
    }
    internal override void PresentationBeforeSave(PropertyBag exportOption)
    {
        int nMID = 16;
        base.PresentationBeforeSave(exportOption);
        // With a theme present, the relationship is retargeted to its part name after BeforeSave.
        // Without one, relationships of that type are removed.
        if (masterTheme != null)
        {
            masterTheme.BeforeSave();
            SlideDocument.GetRelationships().SetTarget(AnimationEffectCollection.DecryptString("", nMID), masterTheme.PartName, TriState.Null);
        }
        else
        {
            SlideDocument.GetRelationships().RemoveByType(AnimationEffectCollection.DecryptString("", nMID));
        }
    }

    public override void ApplyColorScheme(SlideColorScheme schema)
    {
        // masterTheme must already be set by PptxAfterLoad, because this line dereferences it.
        masterTheme.ColorScheme.InitialFromColors(schema.ColorScheme);
        colorMap.CopyFrom(schema.ColorMapping);
    }
}
