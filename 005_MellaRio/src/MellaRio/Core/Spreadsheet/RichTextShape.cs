/*
 * Exposes the rich text of a drawing shape as a string plus a list of formatting runs, each run a
 * CellRecord holding a start position and a font record. GetFont, SetFont and Append read and
 * rewrite that run list on the shape's RichText. SetFont rebuilds the list through a SortedList
 * keyed by start position, dropping the runs covered by the new range and splitting the ones it
 * cuts. FormattingRuns turns the same list into a sorted snapshot. BuildRtfText uses that snapshot
 * to register fonts and colors in a header and then writes each text segment with its font.
 */
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    public class RichTextShape : IExcelApplication, IOptimizedUpdate, IRichTextString
    {
        /// <summary>
        /// Owning shape whose inner shape's RichText holds Text and Runs; every member reads and
        /// writes through it, so this class keeps no copy of the text.
        /// </summary>
        private XlsShape _shape;
        /// <summary>
        /// Workbook of the shape, used for the default font array, InnerFonts and for constructing
        /// XlsFont objects.
        /// </summary>
        private XlsWorkbook _book;
        /// <summary>
        /// Position in _book.InnerFonts read by DefaultFont; it stays 0 until DefaultFont or
        /// DefaultFontIndex is set.
        /// </summary>
        private int _defaultFontIndex;
        /// <summary>
        /// parent is cast to XlsShape, and that shape's worksheet workbook is cached; both fields
        /// are set only here.
        /// </summary>
        internal RichTextShape(object parent)
        {
            _shape = parent as XlsShape;
            _book = _shape.Worksheet.Workbook as XlsWorkbook;
        }
        public string Text
        {
            get
            {
                return _shape.shape.RichText.Text;
            }
            set
            {
                _shape.shape.RichText.Text = value;
            }
        }
        public string RtfText
        {
            get { return BuildRtfText(); }
        }
        public bool IsFormatted
        {
            get
            {
                if (_shape.shape.RichText.IsFormatted() == true)
                    return true;
                else return false;
            }
        }
        public object Parent 
        {
            get { return _shape; }
        }
        /// <summary>
        /// Index must lie in 0..Text.Length-1, else ArgumentOutOfRangeException. The result starts
        /// as an XlsFont over a fresh record filled from the workbook's default font and is
        /// replaced by a run's font only when the text is formatted.
        /// </summary>
        public IFont GetFont(int index)
        {
            if (index >= 0 && index < Text.Length)
            {
                FontRecord sourceFont = new FontRecord(_shape.shape.WorkbookAPI, null);
                sourceFont.CopyFrom(_book.m_FontArray.GetDefaultFont().FontImpl);
                XlsFont result = new XlsFont(_book);
                result.FontImpl = sourceFont;
                if (_shape.shape.RichText.IsFormatted())
                {
                    ArrayList rl = _shape.shape.RichText.Runs;
                    // The backward scan relies on Runs being ordered by FirstPosition. With runs
                    // at 0 and 6, index 4 skips the run at 6 and takes the one at 0; break keeps
                    // the latest start at or before index.
                    for (int i = rl.Count - 1; i >= 0; i--)
                    {
                        CellRecord rn = (CellRecord)rl[i];

                        if (index >= (int)rn.FirstPosition)
                        {
                            result.FontImpl = rn.Font;
                            break;
                        }
                    }
                }
                return result;
              
            }
            else
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }
        /// <summary>
        /// Applies font to characters startIndex..endIndex inclusive. It needs non-empty text,
        /// startIndex below the text length and startIndex &lt;= endIndex. Runs starting after the
        /// run that holds startIndex, up to the run that holds endIndex, are dropped. A run
        /// starting at startIndex gets the new font, and the font that held endIndex resumes at
        /// endIndex + 1.
        /// </summary>
        public void SetFont(int startIndex, int endIndex, IFont font)
        {
            if (string.IsNullOrEmpty(_shape.shape.RichText.Text))
            {
                throw new ArgumentOutOfRangeException("RichText Is Null");
            }

            if (startIndex >= _shape.shape.RichText.Text.Length)
            {
                throw new ArgumentOutOfRangeException("startIndex Error");
            }

            if (startIndex > endIndex)
            {
                throw new ArgumentOutOfRangeException("startIndex Error");
            }
            if (_shape.shape.RichText.Runs == null)
                _shape.shape.RichText.Runs = new ArrayList();

            FontRecord sourceFont = new FontRecord(_shape.shape.WorkbookAPI, null);
            XlsFont f = new XlsFont(_book);
            // FontWrapper and ExcelFont are unwrapped to an inner font; any other value is cast to
            // XlsFont.
            if (font is FontWrapper)
                f.FontImpl = (font as FontWrapper).Wrapped.FontImpl;            
            else if (font is ExcelFont)
                f.FontImpl = (font as ExcelFont).Font.FontImpl;
            else
                f.FontImpl = (font as XlsFont).FontImpl;
            sourceFont.CopyFrom(f.FontImpl);

            // Tail font used when no run starts at or before endIndex.
            FontRecord defaultFont = new FontRecord(_shape.shape.WorkbookAPI, null);
            defaultFont.CopyFrom(_book.m_FontArray.GetDefaultFont().FontImpl);
            SortedList sortedList = new SortedList();

            // building initial formatting runs array (only inner CLR types are used
            // to preserve performance when using big arrays)
            if (_shape.shape.RichText.Runs != null)
            {
                for (int runIndex2 = 0; runIndex2 < _shape.shape.RichText.Runs.Count; runIndex2++)
                {
                    CellRecord currentRun = (CellRecord)_shape.shape.RichText.Runs[runIndex2];
                    // Non-generic SortedList.Add throws ArgumentException if two runs share a
                    // FirstPosition.
                    sortedList.Add(currentRun.FirstPosition, currentRun.Font);
                }
            }

            // find "edge" runs
            int firstEdgeRun = GetClosestRun(startIndex, sortedList);
            // Both calls return a start position (a key), not a list position, or -1 when no run
            // starts at or before the index; sortedList[lastEdgeRun] below is therefore a lookup
            // by key.
            int lastEdgeRun = GetClosestRun(endIndex, sortedList);

            // find stored font for the last "edge" run
            FontRecord lastEdgeFont = lastEdgeRun >= 0 ? sortedList[lastEdgeRun] as FontRecord : defaultFont;

            // cleaning
            RemoveRuns(firstEdgeRun, lastEdgeRun, sortedList);

            // adding new start
            sortedList[startIndex] = sourceFont;

            // and tail runs
            if (endIndex < _shape.shape.RichText.Text.Length - 1 && !sortedList.ContainsKey(endIndex + 1))
                sortedList[endIndex + 1] = lastEdgeFont;

            // building new ranges collection
            ArrayList ranges = new ArrayList();
            // Worked example with text length 20 and runs at 0, 5, 10 and 15. SetFont(7, 12) finds
            // edges 5 and 10, keeps the font of 10 for the tail and removes key 10. It then adds 7
            // with the new font and 13 with the old font of 10, giving keys 0, 5, 7, 13 and 15.
            int[] indexes = new int[sortedList.Keys.Count];
            sortedList.Keys.CopyTo(indexes, 0);

            for (int foorIndex = 0; foorIndex < indexes.Length; foorIndex++)
            {
                CellRecord currentRun;
                // The last key's run reaches the end of the text, and every other run ends where
                // the next key starts, so the example yields lengths 5, 2, 6, 2 and 5.
                if (foorIndex == indexes.Length - 1)
                {
                    currentRun = new CellRecord((int)indexes[foorIndex], (int)(_shape.shape.RichText.Text.Length - indexes[foorIndex]), _shape.shape.WorkbookAPI, true);
                }
                else
                {
                    currentRun = new CellRecord((int)indexes[foorIndex], (int)(indexes[foorIndex + 1] - indexes[foorIndex]), _shape.shape.WorkbookAPI, true);
                }
                currentRun.Font.CopyFrom(sortedList[indexes[foorIndex]] as FontRecord);

                ranges.Add(currentRun);
            }
            // The rebuilt list replaces Runs as a whole rather than being merged into it.
            _shape.shape.RichText.Runs = ranges;
        }
        /// <summary>
        /// Binary search over the sorted start positions for the largest one at or below index;
        /// returns that position, or -1 if the list is empty or every run starts after index. With
        /// keys 0, 5, 10 and index 7, mid 1 (5 &lt; 7) moves le to 1 and the loop ends. Key 10 is
        /// then too large, so 5 is returned.
        /// </summary>
        private int GetClosestRun(int index, SortedList sortedList)
        {
            int le = 0;
            int ri = sortedList.Count - 1; // initialize with bounds
            if (ri < 0) return -1;
            int mid;
            int mid_val;

            int[] indexes = new int[sortedList.Keys.Count];
            sortedList.Keys.CopyTo(indexes, 0);

            mid = (le + ri) / 2;
            mid_val = indexes[mid];

            // le only moves onto entries below index and ri onto entries above it, so the answer
            // stays within indexes[le..ri]; the loop stops once the two are adjacent or equal.
            while (le < ri - 1)
            {
                if (mid_val == index)
                    return mid_val;
                else if (mid_val < index)
                    le = Math.Min(ri, mid); // should include to interval
                else
                    ri = Math.Max(le, mid);

                mid = (le + ri) / 2;
                mid_val = indexes[mid];
            }

            // After the loop mid equals le, so the right bound is tried first, then the left one.
            int rightVal = (int)(indexes[ri]);
            if (rightVal <= index)
                return rightVal;

            int leftVal = (int)(indexes[mid]);
            if (leftVal <= index)
                return leftVal;

            return -1;
        }
        /// <summary>
        /// Removes every run start strictly after startRun up to and including endRun, so the run
        /// containing startIndex keeps its beginning and the replacement run can be inserted at
        /// startIndex. A startRun of -1 widens the left bound to the list start; an endRun of -1
        /// means no run starts at or before endIndex, so nothing is removed.
        /// </summary>
        private void RemoveRuns(int startRun, int endRun, SortedList sortedList)
        {
            if (sortedList.Count == 0)
                return;

            int[] indexes = new int[sortedList.Keys.Count];
            sortedList.Keys.CopyTo(indexes, 0);

            // start always >= 0
            int leftIndex = (startRun == -1) ? 0 : Array.BinarySearch(indexes, startRun); // left

            int rightIndex = (endRun == -1) ? -1 : Array.BinarySearch(indexes, endRun); // right

            // With keys 0, 5, 10, 15, startRun 5 and endRun 10, leftIndex 1 moves to 2 so key 5
            // survives, and rightIndex is 2, so only key 10 goes. RemoveAt(leftIndex) is repeated
            // because each removal shifts the later entries down.
            if (indexes[leftIndex] == startRun)
                leftIndex += 1;

            // removing logic
            for (int runIndex = leftIndex; runIndex <= rightIndex; runIndex++)
                sortedList.RemoveAt(leftIndex);
        }
        /// <summary>
        /// Empties Runs in place and leaves Text untouched.
        /// </summary>
        public void ClearFormatting()
        {
            if (_shape.shape.RichText.Runs != null)
                _shape.shape.RichText.Runs.Clear();
        }
        /// <summary>
        /// Only Text is reset to null; runs already in Runs stay where they are.
        /// </summary>
        public void Clear()
        {
            _shape.shape.RichText.Text = null;
        }
        /// <summary>
        /// Appends text and records one run covering exactly the added characters, starting at the
        /// previous text length (0 when Text is null). Null or empty text returns before anything
        /// changes. Appending "abc" to "Hello" adds a run at 5 with length 3.
        /// </summary>
        public void Append(string text, IFont font)
        {
            if (string.IsNullOrEmpty(text))
                return;

            int startPosition = 0;

            if (_shape.shape.RichText.Text != null)
                startPosition = _shape.shape.RichText.Text.Length;

            if (_shape.shape.RichText.Runs == null)
            {
                _shape.shape.RichText.Runs = new ArrayList();
            }

            if (_shape.shape.RichText.Text == null)
            {
                _shape.shape.RichText.SetText(text);
            }
            else
            {
                _shape.shape.RichText.SetText(_shape.shape.RichText.Text + text);
            }

            CellRecord run = new CellRecord(startPosition, text.Length, _shape.shape.WorkbookAPI, true);

            FontRecord sourceFont = new FontRecord(_shape.shape.WorkbookAPI, null);
            XlsFont f = new XlsFont(_book);


            // Here ExcelFont is unwrapped through Wrapped. A font of any other type leaves
            // f.FontImpl as set by new XlsFont(_book).
            if (font is FontWrapper)
                f.FontImpl = (font as FontWrapper).Wrapped.FontImpl;            
            else if (font is XlsFont)
                f.FontImpl = (font as XlsFont).FontImpl;
            else if (font is ExcelFont)
                f.FontImpl = (font as ExcelFont).Wrapped.FontImpl;
            sourceFont.CopyFrom(f.FontImpl);


            run.Font.CopyFrom(sourceFont);

            // Adding at the end keeps Runs ordered by start, which the backward scan in GetFont
            // relies on.
            _shape.shape.RichText.Runs.Add(run);
        }
        public void BeginUpdate()
        {
            
        }
        public void EndUpdate()
        {
        
        }
        /// <summary>
        /// The header goes first, so every run font and the default font are registered before any
        /// text uses them. The text segments follow, then the end tag. Without runs the whole text
        /// is written in DefaultFont, and null or empty text yields only the header and the end
        /// tag.
        /// </summary>
        internal string BuildRtfText()
        {
            RtfTextWriter writer = new RtfTextWriter();

            WriteRtfHeader(writer);

            string text = this.Text;
            int runDescriptorsCount = this.FormattingRuns.Count;
            int charPointer = 0;

            if (!string.IsNullOrEmpty(text))
            {
                if (runDescriptorsCount > 0)
                {
                    // runIndex goes up to Count inclusive, one more than the run count. For "Hello
                    // world" with runs at 0 and 6, segment 0 is empty and skipped. "Hello " and
                    // "world" are then written with the fonts of the two runs.
                    for (int runIndex = 0; runIndex <= runDescriptorsCount; runIndex++)
                    {
                        charPointer = WriteRun(writer, runIndex, charPointer);
                    }

                }
                else
                {
                    this.WriteText(writer, this.DefaultFont, text);
                }
            }

            writer.WriteTag(RtfTags.RtfEnd);
            return writer.ToString();
        }
        /// <summary>
        /// Rejects null or empty text, so callers must skip empty segments themselves.
        /// </summary>
        private void WriteText(RtfTextWriter writer, IFont font, string text)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            if (text.Length == 0)
            {
                throw new ArgumentException("Text cannot be empty");
            }

            writer.WriteText(font, text);
        }
        /// <summary>
        /// Writes Text from textPointer up to the start of run runIndex, or to the text end when
        /// runIndex equals the run count. It returns that end as the next pointer. Segment 0 uses
        /// DefaultFont, and segment k uses the font of run k-1.
        /// </summary>
        private int WriteRun(RtfTextWriter writer, int runIndex, int textPointer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // FormattingRuns builds a new SortedList on every access, so each call here rebuilds
            // it several times.
            int fontCount = FormattingRuns.Count;
            string text;
            int endIndex;

            if (runIndex >= 0 && runIndex <= fontCount)
            {
                text = Text;
                endIndex = (runIndex == fontCount) ? text.Length : FormattingRuns.Keys[runIndex];

                // An empty segment, such as the one before a run at position 0, returns early
                // because WriteText throws on empty text.
                if (endIndex == textPointer)
                    return textPointer;
            }
            else
            {
                throw new ArgumentOutOfRangeException("runIndex", "runIndex should be more than zero and less than count.");
            }

            string innerString = text.Substring(textPointer, (endIndex - textPointer));

            if (runIndex == 0)
            {
                WriteText(writer, this.DefaultFont, innerString);
                return endIndex;
            }

            XlsFont xlsFont = new XlsFont(_book);
            xlsFont.FontImpl = this.FormattingRuns.Values[runIndex - 1];
            WriteText(writer, xlsFont, innerString);

            return endIndex;
        }
        /// <summary>
        /// Every run's font and then DefaultFont are added to the writer's font and color lists
        /// before the begin tag and both tables are written. The tables therefore include every
        /// font WriteRun can use.
        /// </summary>
        private void WriteRtfHeader(RtfTextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            int runDescriptorsCount = FormattingRuns.Count;
            int runIndex = 0;
            for (int descriptorsLen = runDescriptorsCount; runIndex < descriptorsLen; runIndex++)
            {
                XlsFont xlsFont = new XlsFont(_book);
                xlsFont.FontImpl = FormattingRuns.Values[runIndex];
                WriteFont(xlsFont, writer);
            }

            WriteFont(this.DefaultFont, writer);

            writer.WriteTag(RtfTags.RtfBegin);
            writer.WriteFontTable();
            writer.WriteColorTable();
        }
        /// <summary>
        /// Converts the XlsFont to a System.Drawing.Font and registers it together with the font's
        /// color.
        /// </summary>
        private void WriteFont(XlsFont fontToAdd, RtfTextWriter writer)
        {
            if (fontToAdd == null)
            {
                throw new ArgumentNullException("fontToAdd");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            Font font = fontToAdd.GenerateNativeFont();

            writer.AddFont(font);
            writer.AddColor(fontToAdd.Color);
        }

        /// <summary>
        /// The setter stores only value.Index, which the getter then uses as a position in
        /// _book.InnerFonts.
        /// </summary>
        public virtual MellaRio.Core.Spreadsheet.XlsFont DefaultFont
        {
            get
            {
                return (XlsFont)_book.InnerFonts[_defaultFontIndex];
            }
            internal set
            {
                _defaultFontIndex = value.Index;
            }
        }

        internal int DefaultFontIndex
        {
            get
            {
                return _defaultFontIndex;
            }
            set
            {
                _defaultFontIndex = value;
            }
        }

        /// <summary>
        /// Builds a new snapshot on each get, keyed by FirstPosition in ascending order; it is
        /// empty when Runs is null or empty. SortedList&lt;TKey,TValue&gt;.Add throws
        /// ArgumentException on a duplicate start.
        /// </summary>
        internal SortedList<int, FontRecord> FormattingRuns
        {
            get
            {
                SortedList<int, FontRecord> outList = new SortedList<int, FontRecord>();
                if (_shape.shape.RichText.Runs != null && _shape.shape.RichText.Runs.Count != 0)
                    for (int runIndex = 0; runIndex < _shape.shape.RichText.Runs.Count; runIndex++)
                    {
                        CellRecord currentRun = (CellRecord)_shape.shape.RichText.Runs[runIndex];
                        outList.Add(currentRun.FirstPosition, currentRun.Font);
                    }
                return outList;
            }
        }
        /// <summary>
        /// Throws when Runs was never created; an empty list returns 0.
        /// </summary>
        public int FormattingRunsCount
        {
            get{
            if (_shape.shape.RichText.Runs == null)
            {
                throw new ArgumentOutOfRangeException("Not Have FormattingRuns");
            }

            return _shape.shape.RichText.Runs.Count;
            }
        }
        /// <summary>
        /// A null list and an empty list both throw, the first through FormattingRunsCount. An
        /// index outside the list makes the ArrayList indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public int GetSpace(int FormattingRunsIndex)
        {
            if (FormattingRunsCount == 0)
            {
                throw new ArgumentOutOfRangeException("Not Have FormattingRuns");
            }
            return (_shape.shape.RichText.Runs[FormattingRunsIndex] as CellRecord).Space;
        }
        /// <summary>
        /// Same checks as GetSpace; the value is written straight onto the run's CellRecord.
        /// </summary>
        public void SetSpace(int FormattingRunsIndex, int SpaceValue)
        {
            if (FormattingRunsCount == 0)
            {
                throw new ArgumentOutOfRangeException("Not Have FormattingRuns");
            }
            (_shape.shape.RichText.Runs[FormattingRunsIndex] as CellRecord).Space = SpaceValue;
        }
    }
}
