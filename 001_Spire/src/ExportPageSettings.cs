/// <summary>
/// Carries the settings for a page export as plain PropertyBag fields: document text such as title
/// and author, header and footer text arrays, page layout strings, and numeric scale, zoom, quality
/// and margin values. Only the constructor has code. It gives every field a starting value except
/// Rotation, Spacing, Indent, OffsetX and OffsetY, which stay at 0.
/// </summary>
internal class ExportPageSettings : PropertyBag {
    internal string Title;

    internal string Author;

    internal string[] HeaderTexts;

    internal string[] FooterTexts;

    internal string FontName;

    internal string Subject;

    internal string Keywords;

    internal string Creator;

    internal string Producer;

    internal bool Enabled;

    internal string PageSize;

    internal string Orientation;

    internal float ScaleX;

    internal float ScaleY;

    internal float OffsetX;

    internal float OffsetY;

    internal float Rotation;

    internal float Spacing;

    internal float Zoom;

    internal float Threshold;

    internal float Indent;

    internal float Quality;

    internal float MarginX;

    internal float MarginY;

    public ExportPageSettings() {
        int key = 4;
        // Title and Author start as literal empty strings, while the other text fields below come
        // from b with key 4.
        Title = "";
        Author = "";
        // After construction, HeaderTexts and FooterTexts each hold exactly four entries.
        HeaderTexts = new string[] { Spire.Presentation.Collections.GradientStopDataCollection.b("", key), Spire.Presentation.Collections.GradientStopDataCollection.b("", key), Spire.Presentation.Collections.GradientStopDataCollection.b("", key), Spire.Presentation.Collections.GradientStopDataCollection.b("", key) };
        FooterTexts = new string[] { Spire.Presentation.Collections.GradientStopDataCollection.b("", key), Spire.Presentation.Collections.GradientStopDataCollection.b("", key), Spire.Presentation.Collections.GradientStopDataCollection.b("", key), Spire.Presentation.Collections.GradientStopDataCollection.b("", key) };
        FontName = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        Subject = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        Keywords = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        Creator = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        Producer = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        Enabled = true;
        PageSize = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        Orientation = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        ScaleX = 100f;
        ScaleY = 100f;
        // Zoom shares the starting value of 100 with the two scales, Threshold starts at 50 and
        // Quality at 60.
        Zoom = 100f;
        Threshold = 50f;
        Quality = 60f;
        // Both margins start at the same value, 3.175.
        MarginX = 3.175f;
        MarginY = 3.175f;
    }
}
