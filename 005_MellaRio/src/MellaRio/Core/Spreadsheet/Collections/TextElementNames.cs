/*
 * Implements ElementNames by having each property return RecordTableEnumerator.GetString with an
 * empty first argument and a fixed index. Nothing is cached, so every read makes a fresh call. The
 * indices used are 0, 1, 8, 10, 13 and 15.
 */
using System.Text;

namespace MellaRio.Core.Spreadsheet.Collections {
    /// <summary>
    /// Supplies the text of the element names.
    /// </summary>
    internal class TextElementNames : ElementNames {
        /// <summary>
        /// TitleText, NoteText and CaptionText all pass index 15, so they request the same entry.
        /// </summary>
        public string TitleText {
            get {
                int i = 15;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string HeaderText {
            get {
                // Index 13 is also the one CellBorderRenderer.DrawLines compares its line keys
                // against.
                int i = 13;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string FooterText {
            get {
                int i = 0;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string NoteText {
            get {
                int i = 15;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string PrefixText {
            get {
                // Index 10 is the same index StreamCacheWriter.Export uses for its entry-name
                // prefix and CellBorderRenderer uses for its line keys.
                int i = 10;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string SuffixText {
            get {
                int i = 8;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string CaptionText {
            get {
                int i = 15;
                return RecordTableEnumerator.GetString("", i);
            }
        }

        public string SummaryText {
            get {
                int i = 1;
                return RecordTableEnumerator.GetString("", i);
            }
        }
    }
}
