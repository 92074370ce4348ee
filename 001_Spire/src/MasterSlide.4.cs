/*
 * Gives a notes master slide its own theme, found after load through the notes-master theme
 * relationship and shared through the BinaryPart cached in ThemeHashList. The constructor
 * registers a static key table as excluded and builds the relation parser that ApplyTheme later
 * gives a color map. ApplyTheme also needs m_theme, which stays null when no theme relationship
 * was loaded. Before save, the theme part is written back if a theme is present; otherwise its
 * relationship is removed.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class MasterSlide : ActiveSlide, INoteMasterSlide
{
    internal override void PptxAfterLoad(LoadContext context)
    {
        base.PptxAfterLoad(context);
        PartRelationship[] formats = SlideDocument.ActiveDocument.GetByPath("notesMaster/theme/theme1.xml");

        if (formats.Length > 0)
        {
            // Only the first relationship is used; a theme already cached on the part is reused,
            // otherwise a new one built from the part's override is stored on the part so later
            // slides pointing at it share that instance.
            BinaryPart info = SlideDocument.ThemeHashList.GetThumbnailImage(formats[0].UniqueIdentifier);
            if (info.theme != null)
            {
                this.m_theme = (MasterTheme)info.theme;
                return;
            }
            this.m_theme = new MasterTheme(this.Parent, info.themeOverride);
            info.theme = this.m_theme;
        }
    }
    internal override void PresentationBeforeSave(ISaveContext context)
    {
        base.PresentationBeforeSave(context);
        if (m_theme != null)
        {
            this.m_theme.BeforeSave();
            SlideDocument.ActiveDocument.Find("notesMaster/theme/theme1.xml", this.m_theme.PartName, TriState.Null);
        }
        else
        {
            SlideDocument.ActiveDocument.RemoveByPath("notesMaster/theme/theme1.xml");
        }

    }

    internal MasterSlide(IPresentationHost host_presentation, ColorPalette2 host_CommonSlide, LoadContext context)
        : base(host_presentation, (ISlideCore)host_CommonSlide, context)
    {
        this.InitVariables(host_CommonSlide);
    }

    private void InitVariables(ColorPalette2 palette)
    {
        SlideDocument.ActiveDocument.SetExcludedKeys(notesMaster1Schemas);
        m_rel_parser = new RelationCollection((XmlElementNode)palette);
    }

    public override void ApplyTheme(SlideColorScheme slideColorScheme)
    {
        m_theme.ColorScheme.Copy(slideColorScheme.ColorScheme);
        m_rel_parser.ColorMap = slideColorScheme.ColorMapping;
    }

    public override Theme Theme
    {
        get
        {
            return m_theme;
        }
    }

    /// <summary>
    /// The cast still dispatches to the override above, because ApplyTheme is virtual.
    /// </summary>
    void INoteMasterSlide.ApplyTheme(SlideColorScheme slideColorScheme)
    {
        ((ActiveSlide)this).ApplyTheme(slideColorScheme);
    }

    private static Hashtable notesMaster1Schemas = SettingCollection.CreateKeyTable(new string[]{
		TextLineFormatCollection.b(1453),
		TextLineFormatCollection.b(1508),
		TextLineFormatCollection.b(1563),
		TextLineFormatCollection.b(1616),
		TextLineFormatCollection.b(1671),
		TextLineFormatCollection.b(1723),
		TextLineFormatCollection.b(1774),
		TextLineFormatCollection.b(1827),
		TextLineFormatCollection.b(1879),
		TextLineFormatCollection.b(1933),
		TextLineFormatCollection.b(1982),
		TextLineFormatCollection.b(2030),
		TextLineFormatCollection.b(2082),
	});
    private MasterTheme m_theme;
    private RelationCollection m_rel_parser;
}
