// TextStyle: written from its callers (this fragment holds no definition of it). A list style of a master (its title,
// body and other styles, the presentation's default text style, a text frame's lstStyle): the paragraph properties of
// the style's default (DrawingML defPPr, LevelStyles[0]) and of its nine list levels (lvl1pPr .. lvl9pPr,
// LevelStyles[1..9]). A level that the file does not give stays null; GetListLevelTextStyle hands out a level by its
// 0-based depth; InheritLevel/InheritDefault (acnz/acny) set a level over the one it inherits. Its readers call the
// load and save steps under several names (Load/cqk/acnz/cqe, Save/cql/acny).
namespace Spire.Presentation
{
    public class TextStyle
    {
        internal const int LevelCount = 9;
        private const string DrawingMl = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly string[] LevelNames =
            { "defPPr", "lvl1pPr", "lvl2pPr", "lvl3pPr", "lvl4pPr", "lvl5pPr", "lvl6pPr", "lvl7pPr", "lvl8pPr", "lvl9pPr" };

        private readonly ActiveSlide owner;

        /// <summary>The style's default paragraph properties ([0]) and those of its list levels ([1] .. [9]).</summary>
        internal TextParagraphProperties[] LevelStyles = new TextParagraphProperties[LevelCount + 1];

        /// <summary>A style of <paramref name="owner"/> (a master; null for the presentation's default style).</summary>
        public TextStyle(ActiveSlide owner)
        {
            this.owner = owner;
        }

        internal ActiveSlide Owner
        {
            get { return owner; }
        }

        /// <summary>The paragraph properties every level of the style starts from (made on first use).</summary>
        internal TextParagraphProperties DefaultParagraphStyle
        {
            get
            {
                if (LevelStyles[0] == null)
                    LevelStyles[0] = new TextParagraphProperties();
                return LevelStyles[0];
            }
        }

        /// <summary>The properties of the list level at 0-based <paramref name="depth"/>; null when the style does not give it.</summary>
        internal TextParagraphProperties GetListLevelTextStyle(int depth)
        {
            if (depth < 0 || depth >= LevelCount)
                return null;
            return LevelStyles[depth + 1];
        }

        /// <summary>The properties of the list level at <paramref name="depth"/> as this style sets them over
        /// <paramref name="inherited"/> (a master's or the presentation's): the style's own values win, the ones it
        /// does not set come from <paramref name="inherited"/>; without such a level, <paramref name="inherited"/> itself.</summary>
        internal TextParagraphProperties InheritLevel(int depth, TextParagraphProperties inherited)
        {
            TextParagraphProperties own = GetListLevelTextStyle(depth);
            return own == null ? inherited : own.cln(inherited);
        }

        /// <summary>The style's default paragraph properties set over <paramref name="inherited"/>, as InheritLevel.</summary>
        internal TextParagraphProperties InheritDefault(TextParagraphProperties inherited)
        {
            TextParagraphProperties own = LevelStyles[0];
            return own == null ? inherited : own.cln(inherited);
        }

        internal TextParagraphProperties acnz(int depth, TextParagraphProperties inherited) { return InheritLevel(depth, inherited); }
        internal TextParagraphProperties acny(TextParagraphProperties inherited) { return InheritDefault(inherited); }

        /// <summary>Reads the child <paramref name="localName"/> of <paramref name="parent"/> (e.g. a master's titleStyle);
        /// a style the parent does not hold is left as it is.</summary>
        internal void Load(ElementNode parent, string localName, string ns)
        {
            ElementNode element = parent.FindChild(localName, ns);
            if (element != null)
                Load(element);
        }

        internal void cqk(ElementNode parent, string localName, string ns) { Load(parent, localName, ns); }
        internal void acnz(ElementNode parent, string localName, string ns) { Load(parent, localName, ns); }
        internal void cqe(ElementNode parent, string localName, string ns) { Load(parent, localName, ns); }

        /// <summary>Reads a list style element: its defPPr and lvlNpPr children (DrawingML elements, also under a
        /// PresentationML style element such as a master's titleStyle).</summary>
        internal void Load(ElementNode listStyle)
        {
            for (int index = 0; index < LevelNames.Length; index++)
            {
                ElementNode level = listStyle.FindChild(LevelNames[index], null);
                if (level == null)
                {
                    LevelStyles[index] = null;
                    continue;
                }
                LevelStyles[index] = new TextParagraphProperties();
                LevelStyles[index].Load(level);
            }
        }

        /// <summary>Writes the style as the child <paramref name="localName"/> of <paramref name="parent"/>, its levels
        /// as DrawingML elements.</summary>
        internal void Save(ElementNode parent, string localName, string ns)
        {
            ElementNode element = parent.AddChild(localName, ns);
            for (int index = 0; index < LevelNames.Length; index++)
            {
                if (LevelStyles[index] != null)
                    LevelStyles[index].Save(element.AddChild(LevelNames[index], DrawingMl));
            }
        }

        internal void cql(ElementNode parent, string localName, string ns) { Save(parent, localName, ns); }
        internal void acny(ElementNode parent, string localName, string ns) { Save(parent, localName, ns); }
    }
}
