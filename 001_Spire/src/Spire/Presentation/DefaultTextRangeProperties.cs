// DefaultTextRangeProperties: written from its callers (this fragment holds no definition of it). The character
// properties a paragraph level gives its text runs, and a run's own (DrawingML defRPr / rPr): language, size in points,
// bold, italic, underline, strike, caps, baseline offset, the latin, east-asian, complex-script and symbol fonts and the
// run flags. A value that is not set keeps its "unset" mark (NaN, TriState.Null, UnDefined, null), so that a level can
// take it from the level or style it inherits from (Inherit). Its fill waits on the document's FillFormat, which the fragment lacks.
namespace Spire.Presentation
{
    internal class DefaultTextRangeProperties
    {
        internal float FontHeight = float.NaN;
        internal float ScriptDistance = float.NaN;
        internal float FontMinSize = float.NaN;
        internal float LineSpacing = float.NaN;
        internal TextFont LatinFont;
        internal TextFont EastAsianFont;
        internal TextFont ComplexScriptFont;
        internal TextFont SymbolFont;
        internal string Language;
        internal TriState IsBold = TriState.Null;
        internal TriState IsItalic = TriState.Null;
        internal TriState IsInheritUnderlineFill = TriState.Null;
        internal TriState IsInheritUnderlineLine = TriState.Null;
        internal TriState Kumimoji = TriState.Null;
        internal TriState NoProofing = TriState.Null;
        internal TriState NormaliseHeight = TriState.Null;
        internal TextUnderlineType TextUnderlineType = TextUnderlineType.UnDefined;
        internal TextStrikethroughType TextStrikethroughType = TextStrikethroughType.UnDefined;
        internal TextCapType TextCapType = TextCapType.UnDefined;

        internal DefaultTextRangeProperties()
        {
        }

        internal DefaultTextRangeProperties(DefaultTextRangeProperties source)
        {
            if (source != null)
                Inherit(source, true);
        }

        /// <summary>Takes each value of <paramref name="source"/> that this instance has not set (all of them when
        /// <paramref name="overwrite"/> is true).</summary>
        internal void Inherit(DefaultTextRangeProperties source, bool overwrite)
        {
            if (overwrite || float.IsNaN(FontHeight)) FontHeight = source.FontHeight;
            if (overwrite || float.IsNaN(ScriptDistance)) ScriptDistance = source.ScriptDistance;
            if (overwrite || float.IsNaN(FontMinSize)) FontMinSize = source.FontMinSize;
            if (overwrite || float.IsNaN(LineSpacing)) LineSpacing = source.LineSpacing;
            if (overwrite || LatinFont == null) LatinFont = source.LatinFont;
            if (overwrite || EastAsianFont == null) EastAsianFont = source.EastAsianFont;
            if (overwrite || ComplexScriptFont == null) ComplexScriptFont = source.ComplexScriptFont;
            if (overwrite || SymbolFont == null) SymbolFont = source.SymbolFont;
            if (overwrite || Language == null) Language = source.Language;
            if (overwrite || IsBold == TriState.Null) IsBold = source.IsBold;
            if (overwrite || IsItalic == TriState.Null) IsItalic = source.IsItalic;
            if (overwrite || IsInheritUnderlineFill == TriState.Null) IsInheritUnderlineFill = source.IsInheritUnderlineFill;
            if (overwrite || IsInheritUnderlineLine == TriState.Null) IsInheritUnderlineLine = source.IsInheritUnderlineLine;
            if (overwrite || Kumimoji == TriState.Null) Kumimoji = source.Kumimoji;
            if (overwrite || NoProofing == TriState.Null) NoProofing = source.NoProofing;
            if (overwrite || NormaliseHeight == TriState.Null) NormaliseHeight = source.NormaliseHeight;
            if (overwrite || TextUnderlineType == TextUnderlineType.UnDefined) TextUnderlineType = source.TextUnderlineType;
            if (overwrite || TextStrikethroughType == TextStrikethroughType.UnDefined) TextStrikethroughType = source.TextStrikethroughType;
            if (overwrite || TextCapType == TextCapType.UnDefined) TextCapType = source.TextCapType;
        }

        /// <summary>Reads a defRPr / rPr element: sz in hundredths of a point, baseline in thousandths of a percent.</summary>
        internal void Load(ElementNode element)
        {
            int size = element.GetIntAttribute("sz", "", -1);
            FontHeight = size < 0 ? float.NaN : size / 100f;
            int baseline = element.GetIntAttribute("baseline", "", int.MinValue);
            ScriptDistance = baseline == int.MinValue ? float.NaN : baseline / 1000f;
            Language = element.GetAttribute("lang", "", null);
            IsBold = ReadTriState(element, "b");
            IsItalic = ReadTriState(element, "i");
            Kumimoji = ReadTriState(element, "kumimoji");
            NoProofing = ReadTriState(element, "noProof");
            NormaliseHeight = ReadTriState(element, "normalizeH");
            string underline = element.GetAttribute("u", "", null);
            TextUnderlineType = underline == null ? TextUnderlineType.UnDefined : UnderlineConverter.Convert(underline);
            string strike = element.GetAttribute("strike", "", null);
            TextStrikethroughType = strike == null ? TextStrikethroughType.UnDefined : StrikeConverter.Convert(strike);
            string cap = element.GetAttribute("cap", "", null);
            TextCapType = cap == null ? TextCapType.UnDefined : CapConverter.Convert(cap);
            string ns = element.NamespaceURI;
            LatinFont = ReadFont(element, "latin", ns);
            EastAsianFont = ReadFont(element, "ea", ns);
            ComplexScriptFont = ReadFont(element, "cs", ns);
            SymbolFont = ReadFont(element, "sym", ns);
        }

        /// <summary>Writes the values that are set into a defRPr / rPr element.</summary>
        internal void Save(ElementNode element)
        {
            if (Language != null)
                element.SetAttribute("lang", "", Language, null);
            if (!float.IsNaN(FontHeight))
                element.SetIntAttribute("sz", "", (int)System.Math.Round(FontHeight * 100f));
            if (!float.IsNaN(ScriptDistance))
                element.SetIntAttribute("baseline", "", (int)System.Math.Round(ScriptDistance * 1000f));
            WriteTriState(element, "b", IsBold);
            WriteTriState(element, "i", IsItalic);
            WriteTriState(element, "kumimoji", Kumimoji);
            WriteTriState(element, "noProof", NoProofing);
            WriteTriState(element, "normalizeH", NormaliseHeight);
            if (TextUnderlineType != TextUnderlineType.UnDefined)
                element.SetAttribute("u", "", UnderlineConverter.Convert(TextUnderlineType), null);
            if (TextStrikethroughType != TextStrikethroughType.UnDefined)
                element.SetAttribute("strike", "", StrikeConverter.Convert(TextStrikethroughType), null);
            if (TextCapType != TextCapType.UnDefined)
                element.SetAttribute("cap", "", CapConverter.Convert(TextCapType), null);
            string ns = element.NamespaceURI;
            WriteFont(element, "latin", ns, LatinFont);
            WriteFont(element, "ea", ns, EastAsianFont);
            WriteFont(element, "cs", ns, ComplexScriptFont);
            WriteFont(element, "sym", ns, SymbolFont);
        }

        internal static TriState ReadTriState(ElementNode element, string name)
        {
            string text = element.GetAttribute(name, "", null);
            if (text == null)
                return TriState.Null;
            return text == "1" || text == "true" ? TriState.True : TriState.False;
        }

        internal static void WriteTriState(ElementNode element, string name, TriState value)
        {
            if (value != TriState.Null)
                element.SetAttribute(name, "", value == TriState.True);
        }

        private static TextFont ReadFont(ElementNode element, string name, string ns)
        {
            ElementNode font = element.FindChild(name, ns);
            if (font == null)
                return null;
            return new TextFont(font.GetAttribute("typeface", "", ""));
        }

        private static void WriteFont(ElementNode element, string name, string ns, TextFont font)
        {
            if (font != null)
                element.AddChild(name, ns).SetAttribute("typeface", "", font.FontName, null);
        }
    }
}
