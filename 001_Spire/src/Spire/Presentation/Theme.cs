// Theme: written from its callers (this fragment holds no definition of it). A master's theme (a theme part's
// a:theme): its name and its font scheme, read from the part (themeElements/fontScheme). CustomTheme and
// ThemeOverride derive from it and override the schemes. Its colour and format schemes (ColorScheme, FormatScheme)
// are not declared yet: their entries are the document ColorFormat and fill/line styles, which the fragment lacks.
namespace Spire.Presentation
{
    public class Theme
    {
        private readonly FontScheme fontScheme = new FontScheme();

        internal Theme()
        {
        }

        /// <summary>A theme of <paramref name="presentation"/>.</summary>
        internal Theme(PresentationContext presentation)
        {
            Presentation = presentation;
        }

        internal PresentationContext Presentation { get; }

        public string Name { get; set; }

        public virtual FontScheme FontScheme
        {
            get { return fontScheme; }
        }

        /// <summary>Reads the theme from its part's a:theme element.</summary>
        internal void Load(ElementNode theme)
        {
            Name = theme.GetAttribute("name", "", "");
            ElementNode elements = theme.FindChild("themeElements", theme.NamespaceURI);
            ElementNode fonts = elements == null ? null : elements.FindChild("fontScheme", theme.NamespaceURI);
            if (fonts != null)
                fontScheme.Load(fonts);
        }
    }
}
