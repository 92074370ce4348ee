// TextParagraphProperties: written from its callers (this fragment holds no definition of it; ParagraphProperties3,
// ParagraphStyle and ParagraphProperties2.2/.3 are other versions of it under other names, which stay out: they need
// the tab-stop list, the picture bullet and the run-property readers the fragment lacks). The properties of a
// paragraph or of one list level of a text style (DrawingML pPr / lvlNpPr): margins, indent and tab size in points,
// spacing (a positive value is a percentage of the line, a negative one minus a size in points, as the binary reader
// stores them), alignment, bullet, line-break flags and the default character properties of its runs. A value that is
// not set keeps its "unset" mark, so that a paragraph takes it from its list level and the level from the style's
// default (cln, acuo).
namespace Spire.Presentation
{
    internal class TextParagraphProperties
    {
        private const float PointsPerEmu = 1f / 12700f;
        private static readonly string[] AlignmentNames = { null, "ctr", "just", "l", "r" };
        private static readonly string[] FontAlignmentNames = { "auto", "t", "ctr", "b", "base" };

        internal short Level = -1;
        internal float LeftMargin = float.NaN;
        internal float RightMargin = float.NaN;
        internal float Indent = float.NaN;
        internal float DefaultTabSize = float.NaN;
        internal float LineSpacing = float.NaN;
        internal float SpaceBefore = float.NaN;
        internal float SpaceAfter = float.NaN;
        internal float BulletSize = float.NaN;
        internal char BulletChar = '\uffff';
        internal short NumberedBulletStartWith = -1;
        internal NumberedBulletStyle NumberedBulletStyle;
        internal TextBulletType TextTextBulletType = TextBulletType.UnDefined;
        internal TextAlignmentType Alignment = TextAlignmentType.None;
        internal FontAlignmentType FontAlignment = FontAlignmentType.None;
        internal TriState HasBullet = TriState.Null;
        internal TriState CustomFill = TriState.Null;
        internal TriState EastAsianLineBreak = TriState.Null;
        internal TriState LatinLineBreak = TriState.Null;
        internal TriState HangingPunctuation = TriState.Null;
        internal TriState RightToLeft = TriState.Null;
        internal TriState IsBulletInheritColor = TriState.Null;
        internal TriState IsBulletInheritFont = TriState.Null;
        internal DefaultTextRangeProperties DefaultTextRangeProperties = new DefaultTextRangeProperties();

        internal TextParagraphProperties()
        {
        }

        /// <summary>A copy of <paramref name="source"/> (an empty instance when it is null).</summary>
        internal TextParagraphProperties(TextParagraphProperties source)
        {
            if (source != null)
                Inherit(source, true);
        }

        /// <summary>The paragraph's list level (depth), 0 when it is not set.</summary>
        internal int Depth
        {
            get { return Level < 0 ? 0 : Level; }
        }

        /// <summary>A copy of this instance whose unset values are taken from <paramref name="defaults"/>.</summary>
        internal TextParagraphProperties cln(TextParagraphProperties defaults)
        {
            TextParagraphProperties copy = new TextParagraphProperties(this);
            if (defaults != null)
                copy.Inherit(defaults, false);
            return copy;
        }

        /// <summary>Takes the unset values of this instance from the level style <paramref name="style"/>.</summary>
        internal void acuo(TextParagraphProperties style)
        {
            if (style != null)
                Inherit(style, false);
        }

        private void Inherit(TextParagraphProperties source, bool overwrite)
        {
            if (overwrite || Level < 0) Level = source.Level;
            if (overwrite || float.IsNaN(LeftMargin)) LeftMargin = source.LeftMargin;
            if (overwrite || float.IsNaN(RightMargin)) RightMargin = source.RightMargin;
            if (overwrite || float.IsNaN(Indent)) Indent = source.Indent;
            if (overwrite || float.IsNaN(DefaultTabSize)) DefaultTabSize = source.DefaultTabSize;
            if (overwrite || float.IsNaN(LineSpacing)) LineSpacing = source.LineSpacing;
            if (overwrite || float.IsNaN(SpaceBefore)) SpaceBefore = source.SpaceBefore;
            if (overwrite || float.IsNaN(SpaceAfter)) SpaceAfter = source.SpaceAfter;
            if (overwrite || float.IsNaN(BulletSize)) BulletSize = source.BulletSize;
            if (overwrite || BulletChar == '\uffff') BulletChar = source.BulletChar;
            if (overwrite || NumberedBulletStartWith < 0)
            {
                NumberedBulletStartWith = source.NumberedBulletStartWith;
                NumberedBulletStyle = source.NumberedBulletStyle;
            }
            if (overwrite || TextTextBulletType == TextBulletType.UnDefined) TextTextBulletType = source.TextTextBulletType;
            if (overwrite || Alignment == TextAlignmentType.None) Alignment = source.Alignment;
            if (overwrite || FontAlignment == FontAlignmentType.None) FontAlignment = source.FontAlignment;
            if (overwrite || HasBullet == TriState.Null) HasBullet = source.HasBullet;
            if (overwrite || CustomFill == TriState.Null) CustomFill = source.CustomFill;
            if (overwrite || EastAsianLineBreak == TriState.Null) EastAsianLineBreak = source.EastAsianLineBreak;
            if (overwrite || LatinLineBreak == TriState.Null) LatinLineBreak = source.LatinLineBreak;
            if (overwrite || HangingPunctuation == TriState.Null) HangingPunctuation = source.HangingPunctuation;
            if (overwrite || RightToLeft == TriState.Null) RightToLeft = source.RightToLeft;
            if (overwrite || IsBulletInheritColor == TriState.Null) IsBulletInheritColor = source.IsBulletInheritColor;
            if (overwrite || IsBulletInheritFont == TriState.Null) IsBulletInheritFont = source.IsBulletInheritFont;
            if (overwrite)
                DefaultTextRangeProperties = new DefaultTextRangeProperties(source.DefaultTextRangeProperties);
            else if (source.DefaultTextRangeProperties != null)
                DefaultTextRangeProperties.Inherit(source.DefaultTextRangeProperties, false);
        }

        /// <summary>Reads a pPr / lvlNpPr element (lengths in EMU, the spacing children in thousandths of a
        /// percent or hundredths of a point).</summary>
        internal void Load(ElementNode element)
        {
            string ns = element.NamespaceURI;
            Level = (short)element.GetIntAttribute("lvl", "", -1);
            LeftMargin = ReadLength(element, "marL");
            RightMargin = ReadLength(element, "marR");
            Indent = ReadLength(element, "indent");
            DefaultTabSize = ReadLength(element, "defTabSz");
            int alignment = System.Array.IndexOf(AlignmentNames, element.GetAttribute("algn", "", null));
            Alignment = alignment < 1 ? TextAlignmentType.None : (TextAlignmentType)alignment;
            int fontAlignment = System.Array.IndexOf(FontAlignmentNames, element.GetAttribute("fontAlgn", "", null));
            FontAlignment = fontAlignment < 0 ? FontAlignmentType.None : (FontAlignmentType)fontAlignment;
            RightToLeft = DefaultTextRangeProperties.ReadTriState(element, "rtl");
            EastAsianLineBreak = DefaultTextRangeProperties.ReadTriState(element, "eaLnBrk");
            LatinLineBreak = DefaultTextRangeProperties.ReadTriState(element, "latinLnBrk");
            HangingPunctuation = DefaultTextRangeProperties.ReadTriState(element, "hangingPunct");
            LineSpacing = ReadSpacing(element.FindChild("lnSpc", ns), ns);
            SpaceBefore = ReadSpacing(element.FindChild("spcBef", ns), ns);
            SpaceAfter = ReadSpacing(element.FindChild("spcAft", ns), ns);
            ElementNode child = element.FindChild("buSzPct", ns);
            BulletSize = child == null ? float.NaN : child.GetIntAttribute("val", "", 100000) / 1000f;
            IsBulletInheritColor = element.FindChild("buClrTx", ns) != null ? TriState.True : TriState.Null;
            IsBulletInheritFont = element.FindChild("buFontTx", ns) != null ? TriState.True : TriState.Null;
            if (element.FindChild("buNone", ns) != null)
            {
                TextTextBulletType = TextBulletType.None;
                HasBullet = TriState.False;
            }
            else if ((child = element.FindChild("buChar", ns)) != null)
            {
                TextTextBulletType = TextBulletType.Symbol;
                HasBullet = TriState.True;
                string text = child.GetAttribute("char", "", "");
                BulletChar = text.Length > 0 ? text[0] : '\uffff';
            }
            else if ((child = element.FindChild("buAutoNum", ns)) != null)
            {
                TextTextBulletType = TextBulletType.Numbered;
                HasBullet = TriState.True;
                NumberedBulletStartWith = (short)child.GetIntAttribute("startAt", "", 1);
            }
            child = element.FindChild("defRPr", ns);
            DefaultTextRangeProperties = new DefaultTextRangeProperties();
            if (child != null)
                DefaultTextRangeProperties.Load(child);
        }

        /// <summary>Writes the values that are set into a pPr / lvlNpPr element, in the schema's order.</summary>
        internal void Save(ElementNode element)
        {
            string ns = element.NamespaceURI;
            WriteLength(element, "marL", LeftMargin);
            WriteLength(element, "marR", RightMargin);
            if (Level >= 0)
                element.SetIntAttribute("lvl", "", Level);
            WriteLength(element, "indent", Indent);
            if (Alignment != TextAlignmentType.None)
                element.SetAttribute("algn", "", AlignmentNames[(int)Alignment], null);
            WriteLength(element, "defTabSz", DefaultTabSize);
            DefaultTextRangeProperties.WriteTriState(element, "rtl", RightToLeft);
            DefaultTextRangeProperties.WriteTriState(element, "eaLnBrk", EastAsianLineBreak);
            if (FontAlignment != FontAlignmentType.None)
                element.SetAttribute("fontAlgn", "", FontAlignmentNames[(int)FontAlignment], null);
            DefaultTextRangeProperties.WriteTriState(element, "latinLnBrk", LatinLineBreak);
            DefaultTextRangeProperties.WriteTriState(element, "hangingPunct", HangingPunctuation);
            WriteSpacing(element, "lnSpc", ns, LineSpacing);
            WriteSpacing(element, "spcBef", ns, SpaceBefore);
            WriteSpacing(element, "spcAft", ns, SpaceAfter);
            if (IsBulletInheritColor == TriState.True)
                element.AddChild("buClrTx", ns);
            if (!float.IsNaN(BulletSize))
                element.AddChild("buSzPct", ns).SetIntAttribute("val", "", (int)System.Math.Round(BulletSize * 1000f));
            if (IsBulletInheritFont == TriState.True)
                element.AddChild("buFontTx", ns);
            if (TextTextBulletType == TextBulletType.None)
                element.AddChild("buNone", ns);
            else if (TextTextBulletType == TextBulletType.Numbered)
            {
                ElementNode number = element.AddChild("buAutoNum", ns);
                if (NumberedBulletStartWith > 1)
                    number.SetIntAttribute("startAt", "", NumberedBulletStartWith);
            }
            else if (TextTextBulletType == TextBulletType.Symbol && BulletChar != '\uffff')
                element.AddChild("buChar", ns).SetAttribute("char", "", BulletChar.ToString(), null);
            ElementNode runProperties = element.AddChild("defRPr", ns);
            DefaultTextRangeProperties.Save(runProperties);
            if (!runProperties.HasAttributes && !runProperties.HasChildNodes)
                element.RemoveChild(runProperties);
        }

        private static float ReadLength(ElementNode element, string name)
        {
            long value = element.GetAttributeOrDefault(name, "", long.MinValue);
            return value == long.MinValue ? float.NaN : value * PointsPerEmu;
        }

        private static void WriteLength(ElementNode element, string name, float points)
        {
            if (!float.IsNaN(points))
                element.SetAttribute(name, "", ((long)System.Math.Round(points * 12700.0)).ToString(System.Globalization.CultureInfo.InvariantCulture), null);
        }

        private static float ReadSpacing(ElementNode spacing, string ns)
        {
            if (spacing == null)
                return float.NaN;
            ElementNode points = spacing.FindChild("spcPts", ns);
            if (points != null)
                return -points.GetIntAttribute("val", "", 0) / 100f;
            ElementNode percent = spacing.FindChild("spcPct", ns);
            return percent == null ? float.NaN : percent.GetIntAttribute("val", "", 100000) / 1000f;
        }

        private static void WriteSpacing(ElementNode element, string name, string ns, float value)
        {
            if (float.IsNaN(value))
                return;
            ElementNode spacing = element.AddChild(name, ns);
            if (value < 0f)
                spacing.AddChild("spcPts", ns).SetIntAttribute("val", "", (int)System.Math.Round(-value * 100f));
            else
                spacing.AddChild("spcPct", ns).SetIntAttribute("val", "", (int)System.Math.Round(value * 1000f));
        }
    }
}
