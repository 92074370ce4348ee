/*
 * Formats values with a locale formatter picked by number format id, running each lookup against
 * one shared context that holds a font loader registered at construction.
 */
using System.Drawing;

partial class TextFontBinding
{
    private LocaleFormatter axdf;
    private EvalContext axdg = new EvalContext();

    public TextFontBinding( NumberFormatId formatId, string fontName, int fontSize, FontStyle fontStyle )
    {
        this.axdf = new LocaleFormatter( formatId );
        this.CreateItem( fontName, fontSize, fontStyle );
    }

    public void CreateItem( string fontName, int fontSize, FontStyle fontStyle )
    {
        axdh = new FontLoader( fontName, fontSize, fontStyle, false );
        axdg.aosz( (IFormatPart)axdh );
    }

    public FormatResult CreateItem( object value, string format, bool flag )
    {
        // Reuses whatever font and scale the loader last received.
        return this.axdf.GetFormatterByName( format, flag ).__n5feceb66ffc86f38d952786c( this.axdg, value );
    }

    public FormatResult CreateItem( object value, string format, string fontName, int fontSize, FontStyle fontStyle, double scale, bool flag )
    {
        // Changes the existing loader in place, so later calls keep this font and scale.
        axdh.SetFont( fontName, fontSize, fontStyle );
        axdh.SetScale( scale );
        return this.axdf.GetFormatterByName( format, flag ).__n5feceb66ffc86f38d952786c( this.axdg, value );
    }
}
