// LanvoDex stand-in (stubs/LanvoDex): replaces an outside PDF library that no registry serves; see README, "LanvoDex".
namespace LanvoDex
{
    /// <summary>The file formats that PdfDocument.SaveToFile writes.</summary>
    public enum FileFormat
    {
        PDF
    }
}
