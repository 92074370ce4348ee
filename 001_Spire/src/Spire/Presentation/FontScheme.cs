// FontScheme: written from its callers (this fragment holds no definition of it). A theme's font scheme (DrawingML
// fontScheme): its name and its major (headings) and minor (body) fonts, which a run's "+mj-.." / "+mn-.." typeface
// and a style's font reference resolve to.
namespace Spire.Presentation
{
    public class FontScheme
    {
        public string Name { get; set; }

        public LocaleFonts MajorFont { get; } = new LocaleFonts();

        public LocaleFonts MinorFont { get; } = new LocaleFonts();

        internal void Load(ElementNode fontScheme)
        {
            Name = fontScheme.GetAttribute("name", "", "");
            ElementNode major = fontScheme.FindChild("majorFont", fontScheme.NamespaceURI);
            if (major != null)
                MajorFont.Load(major);
            ElementNode minor = fontScheme.FindChild("minorFont", fontScheme.NamespaceURI);
            if (minor != null)
                MinorFont.Load(minor);
        }
    }
}
