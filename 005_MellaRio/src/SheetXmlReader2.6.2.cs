/*
 * Reads print-setup data from worksheet XML into the CapabilitySource returned by
 * Context.GetRenderPlanSource. ReadWorksheet takes flags from the element's attributes, then walks
 * its child elements and feeds each recognised one's text through SplitReferences, which cuts it
 * into three indexed sections for the header and footer part setters. ReadCell2 reads attributes
 * only: it first resets the settings through ApplyDefaults, then overrides them from attribute
 * values. Resolution values pass through ApplyCellValue. Both methods leave the reader past the
 * element they were called on.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader2
{
    private void ReadWorksheet (XmlTextReader reader)
    {
        int key = 6;
        // Every matching name and value in this method comes from RecordTableEnumerator.Decode
        // with the same key, so adding a case means adding another Decode comparison in the same
        // form.
        CapabilitySource settings = Context.GetRenderPlanSource ();
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute ()) {
                if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                    if (reader.Value == RecordTableEnumerator.Decode ("", key))
                        settings.SetDifferentOddEven (true);
                } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                    if (reader.Value == RecordTableEnumerator.Decode ("", key))
                        settings.SetDifferentFirst (true);
                } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                    if (reader.Value == RecordTableEnumerator.Decode ("", key))
                        settings.SetFit (false);
                } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                    if (reader.Value == RecordTableEnumerator.Decode ("", key))
                        settings.SetOption (false);
                }
            }
            // Returns the reader from the last attribute to the element node, so the
            // IsEmptyElement check and Skip below act on the element itself.
            reader.MoveToElement ();
        }
        // An empty element has no children and no end tag, so the ReadEndElement at the end would
        // fail; Skip consumes the whole element instead.
        if (reader.IsEmptyElement) {
            reader.Skip ();
            return;
        }
        // Steps past the start tag, so the loop begins on the first child or on the closing tag.
        reader.Read ();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent ();
            // Namespaces are compared by reference, so mainNamespace must be the same string
            // instance the reader's name table returns; an equal but separate string would send
            // every element to Skip.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals (reader.NamespaceURI, mainNamespace)) {
                reader.Skip ();
                continue;
            }
            // For each recognised child, ReadElementString consumes the element and advances the
            // reader. Its text goes through Replace and SplitReferences, and each non-null section
            // is passed on with its index 0 to 2.
            if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                string [] parts = SplitReferences (reader.ReadElementString ().Replace (RecordTableEnumerator.Decode ("", key), RecordTableEnumerator.Decode ("", key)));
                // SplitReferences always returns exactly three slots, so indexes 0 to 2 are in
                // range; null slots are skipped and keep their earlier value.
                for (int i = 0; i < 3; i++) {
                    if (parts [i] != null)
                        settings.SetOddHeaderPart (i, parts [i]);
                }
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                string [] parts = SplitReferences (reader.ReadElementString ().Replace (RecordTableEnumerator.Decode ("", key), RecordTableEnumerator.Decode ("", key)));
                for (int i = 0; i < 3; i++) {
                    if (parts [i] != null)
                        settings.SetOption (i, parts [i]);
                }
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                string [] parts = SplitReferences (reader.ReadElementString ().Replace (RecordTableEnumerator.Decode ("", key), RecordTableEnumerator.Decode ("", key)));
                for (int i = 0; i < 3; i++) {
                    if (parts [i] != null)
                        settings.SetEvenHeaderPart (i, parts [i]);
                }
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                string [] parts = SplitReferences (reader.ReadElementString ().Replace (RecordTableEnumerator.Decode ("", key), RecordTableEnumerator.Decode ("", key)));
                for (int i = 0; i < 3; i++) {
                    if (parts [i] != null)
                        settings.SetEvenFooterPart (i, parts [i]);
                }
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                string [] parts = SplitReferences (reader.ReadElementString ().Replace (RecordTableEnumerator.Decode ("", key), RecordTableEnumerator.Decode ("", key)));
                for (int i = 0; i < 3; i++) {
                    if (parts [i] != null)
                        settings.SetFirstHeaderPart (i, parts [i]);
                }
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                string [] parts = SplitReferences (reader.ReadElementString ().Replace (RecordTableEnumerator.Decode ("", key), RecordTableEnumerator.Decode ("", key)));
                for (int i = 0; i < 3; i++) {
                    if (parts [i] != null)
                        settings.SetFirstFooterPart (i, parts [i]);
                }
            } else {
                reader.Skip ();
            }
        }
        reader.ReadEndElement ();
    }

    /// <summary>
    /// Text before any marker goes to section 1. For example, "abc" gives {null, "abc", null}, and
    /// "&amp;Lx&amp;Cy&amp;Rz" gives {"x", "y", "z"}.
    /// </summary>
    private static string [] SplitReferences (string text)
    {
        string [] parts = new string [3];
        int section = 1;
        int start = 0;
        for (int pos = 0; pos < text.Length; pos++) {
            // An ampersand in the last position has no code letter after it and is kept as text.
            if (text [pos] != '&' || pos + 1 >= text.Length)
                continue;
            int next;
            switch (text [pos + 1]) {
                case '&':
                    // A doubled ampersand is an escape: skipping the second one keeps "&&L" from
                    // being read as a marker.
                    pos++;
                    continue;
                case 'L':
                case 'l':
                    next = 0;
                    break;
                case 'C':
                case 'c':
                    next = 1;
                    break;
                case 'R':
                case 'r':
                    next = 2;
                    break;
                default:
                    // Any other letter after an ampersand is not a section marker and stays inside
                    // the current section's text.
                    continue;
            }
            // Tracing "&Lab&Ccd": at position 0 nothing precedes the marker, so nothing is stored
            // and section becomes 0 with start 2. At position 4, "ab" is stored in slot 0 and
            // section becomes 1 with start 6. A section whose marker appears twice keeps only its
            // later text.
            if (pos - start > 0)
                parts [section] = text.Substring (start, pos - start);
            section = next;
            // Skips the two marker characters, so they never appear in any section's text.
            start = pos + 2;
        }
        if (start < text.Length)
            parts [section] = text.Substring (start);
        return parts;
    }

    private void ReadCell2 (XmlTextReader reader)
    {
        int key = 2;
        // An element with no attributes is skipped before ApplyDefaults, so the settings are left
        // as they were.
        if (!reader.HasAttributes) {
            reader.Skip ();
            return;
        }
        CapabilitySource settings = Context.GetRenderPlanSource ();
        // Defaults are applied first, so any attribute the element lacks ends up at its default
        // value rather than a value from an earlier read.
        ApplyDefaults (settings);
        bool useFirstPageNumber = false;
        string firstPageNumber = null;
        while (reader.MoveToNextAttribute ()) {
            // This attribute is matched before the namespace filter, so it is accepted in any
            // namespace; every later name is matched only with an empty namespace.
            if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                ReferenceState.RelationId = reader.Value;
                continue;
            }
            if (reader.NamespaceURI != "")
                continue;
            if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                if (reader.Value == RecordTableEnumerator.Decode ("", key))
                    settings.SetBlackAndWhite (true);
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetOption (CodeMapper.ParseKeyword (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                if (reader.Value == RecordTableEnumerator.Decode ("", key))
                    settings.SetDraft (true);
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetOption (CodeMapper.ParseCode (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                // The first-page flag and value can come in either order, so both are only
                // collected here and applied after the loop.
                useFirstPageNumber = CodeMapper.ParseBoolean (reader.Value);
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                firstPageNumber = reader.Value;
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetCopies (CodeMapper.ParseInvariantInt (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetFit (CodeMapper.ParseInvariantInt (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                // Both of these attributes set the resolution; if both are present, the later one
                // wins.
                ApplyCellValue (settings, reader.Value);
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                ApplyCellValue (settings, reader.Value);
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetOption (CodeMapper.ParseLabel (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetOption (CodeMapper.ParseMode (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                settings.SetOption ((CodeKind3)CodeMapper.ParseInvariantInt (reader.Value));
            } else if (reader.LocalName == RecordTableEnumerator.Decode ("", key)) {
                int scale = CodeMapper.ParseInvariantInt (reader.Value);
                // Only values from 10 to 400 inclusive are applied; for example, 5 or 500 is
                // ignored and the earlier setting stays.
                if (scale >= 10 && scale <= 400)
                    settings.Scale (scale);
            }
        }
        reader.MoveToElement ();
        // Skip moves past the whole element, so any child content is ignored.
        reader.Skip ();
        // The number is applied only when the flag is true and a value was given; if parsing
        // fails, the exception is swallowed and the 1 from ApplyDefaults stays.
        if (useFirstPageNumber && firstPageNumber != null) {
            try {
                settings.SetFirstPageNumber (CodeMapper.ParseInvariantInt (firstPageNumber));
            } catch {
            }
        }
    }

    private void ApplyCellValue (CapabilitySource settings, string value)
    {
        // Values longer than five characters are ignored, and parse failures are swallowed. For
        // example, "1200" sets 1200, while "123456" leaves the resolution at 600 from
        // ApplyDefaults.
        if (value.Length <= 5) {
            try {
                settings.SetResolution (CodeMapper.ParseInvariantInt (value));
            } catch {
            }
        }
    }

    private void ApplyDefaults (CapabilitySource settings)
    {
        settings.SetBlackAndWhite (false);
        settings.SetOption (ColorMode3.Default);
        settings.SetDraft (false);
        settings.SetOption (BorderStyle5.Default);
        settings.SetFirstPageNumber (1);
        settings.SetResolution (true);
        settings.SetResolution (600);
        settings.SetOption (AlignmentMode.Default);
        settings.SetOption (CodeKind3.Default);
        settings.SetFit (true);
        settings.SetOption (true);
        settings.SetDifferentOddEven (false);
        settings.SetDifferentFirst (false);
        // The scale percent is reset to 100 only when settings.Scale() returns true; otherwise it
        // is left unchanged.
        if (settings.Scale ())
            settings.SetScalePercent (100);
    }
}
