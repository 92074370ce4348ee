// LocaleFonts: written from its callers (this fragment holds no definition of it). One font of a theme's font scheme
// (DrawingML majorFont / minorFont) or a style's font (a:font): its latin, east-asian and complex-script typefaces and
// the typefaces it gives single scripts (a:font script="Jpan" ...). Read with achz (Load), written with acia (Save).
// The lookup of a typeface by a run's language (achz(language)) is not written: which script a language takes is not
// in the fragment.
using System;
using System.Collections.Generic;

namespace Spire.Presentation
{
    public class LocaleFonts
    {
        private readonly List<KeyValuePair<string, string>> scriptFonts = new List<KeyValuePair<string, string>>();

        public TextFont LatinFont { get; set; }

        public TextFont EastAsianFont { get; set; }

        public TextFont ComplexScriptFont { get; set; }

        /// <summary>The typeface the font gives <paramref name="script"/> (an ISO 15924 code such as Jpan); null when none.</summary>
        public string ResolveScriptFont(string script)
        {
            foreach (KeyValuePair<string, string> entry in scriptFonts)
            {
                if (string.Equals(entry.Key, script, StringComparison.Ordinal))
                    return entry.Value;
            }
            return null;
        }

        internal void Load(ElementNode element)
        {
            LatinFont = ReadFont(element, "latin");
            EastAsianFont = ReadFont(element, "ea");
            ComplexScriptFont = ReadFont(element, "cs");
            scriptFonts.Clear();
            foreach (ElementNode font in element.FindChildren("font", element.NamespaceURI))
                scriptFonts.Add(new KeyValuePair<string, string>(font.GetAttribute("script", "", ""), font.GetAttribute("typeface", "", "")));
        }

        internal void achz(ElementNode element)
        {
            Load(element);
        }

        /// <summary>Writes the font as the child <paramref name="localName"/> of <paramref name="parent"/>.</summary>
        internal void Save(ElementNode parent, string localName, string ns)
        {
            ElementNode element = parent.AddChild(localName, ns);
            WriteFont(element, "latin", ns, LatinFont);
            WriteFont(element, "ea", ns, EastAsianFont);
            WriteFont(element, "cs", ns, ComplexScriptFont);
            foreach (KeyValuePair<string, string> entry in scriptFonts)
            {
                ElementNode font = element.AddChild("font", ns);
                font.SetAttribute("script", "", entry.Key, null);
                font.SetAttribute("typeface", "", entry.Value, null);
            }
        }

        internal void acia(ElementNode parent, string localName, string ns)
        {
            Save(parent, localName, ns);
        }

        private static TextFont ReadFont(ElementNode element, string name)
        {
            ElementNode font = element.FindChild(name, element.NamespaceURI);
            return font == null ? null : new TextFont(font.GetAttribute("typeface", "", ""));
        }

        private static void WriteFont(ElementNode element, string name, string ns, TextFont font)
        {
            if (font != null)
                element.AddChild(name, ns).SetAttribute("typeface", "", font.FontName, null);
        }
    }
}
