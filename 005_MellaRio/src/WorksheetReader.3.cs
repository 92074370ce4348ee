using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
  /// <summary>
  /// reader is assigned only in ReadWorkbookPart, and every other method reads from it, so
  /// ReadWorkbookPart must run first; workbook is the axjf value taken from context once, at
  /// construction.
  /// </summary>
  private LoadContext context;
  private WorkbookContext workbook;
  private XmlTextReader reader;

  internal WorksheetReader(LoadContext A_0)
  {
    this.context = A_0;
    // workbook is cached here and not looked up again, so later changes to context.axjf are not
    // seen by this reader.
    this.workbook = this.context.axjf;
  }

  /// <summary>
  /// Returns at once when gkx("r", true) gives -1. Otherwise it builds the reader, makes exactly
  /// three Read calls (each must pass mra), and checks the element name in lower case. It then
  /// reads one attribute and strips a prefix from it. ReadRoot runs only when the result matches;
  /// any other case skips the element.
  /// </summary>
  internal void ReadWorkbookPart(CacheStoreFactory A_0)
  {
    // The same key goes to every RecordTableEnumerator.b call in this method, and each method uses
    // its own key value.
    int key = 16;
    if (A_0.gkx("r", true) == -1)
      return;
    this.reader = XmlReaderFactory3.agtt(A_0, RecordTableEnumerator.b("\x7F7\x6E90\x2BFE\x9AD1\xA205\xC522\x7FC7\x36E4\x372E\xAA6B\xCDBC\x9F11", key));
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    int count = 0;
    // If mra fails after any of the three reads, the method stops with the reader left where that
    // read placed it.
    while (count < 3)
    {
      this.reader.Read();
      if (!XmlReaderFactory2.mra(this.reader))
        return;
      count++;
    }
    // The element name is lower-cased before the comparison, but the attribute name at 49 is
    // compared exactly as read.
    string name = this.reader.LocalName.ToLower();
    if (name != RecordTableEnumerator.b("\x1E00\x4FFD\x3718\x950E\x8380\x6E91", key))
    {
      this.reader.Skip();
      return;
    }
    string value = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        // If the attribute appears more than once, the last value wins.
        if (this.reader.LocalName == RecordTableEnumerator.b("\x50D6\x5F18\xC5D8\x100C\x69B9\x2E5D", key))
          value = this.reader.Value;
      }
      // MoveToElement puts the reader back on the element, so the Skip or ReadRoot call that
      // follows acts on the element, not on an attribute.
      this.reader.MoveToElement();
    }
    if (value == null)
    {
      this.reader.Skip();
      return;
    }
    // When the prefix is present, exactly four characters are cut off, so the prefixed and bare
    // forms of the value reach the same comparison.
    if (value.StartsWith(RecordTableEnumerator.b("\u0FDD\u2EF2\u34CF\x9481", key)))
      value = value.Substring(4);
    if (value == RecordTableEnumerator.b("\x42AB\xC7A7\xEC0E\x40E9\x3651\x2D40", key))
      this.ReadRoot();
    else
      this.reader.Skip();
  }

  /// <summary>
  /// Walks the children of the current element until mra fails. Two names are dispatched and every
  /// other child is skipped whole, so the loop stays on sibling boundaries.
  /// </summary>
  private void ReadRoot()
  {
    int key = 11;
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    // This Read moves off the start tag onto the first child.
    this.reader.Read();
    while (XmlReaderFactory2.mra(this.reader))
    {
      string name = this.reader.LocalName;
      if (name == RecordTableEnumerator.b("\x1C0D\x66EF\x3718\x950E\x833F\x6F44\x4F1A\x79E9", key))
        this.ReadWorkbookOptions();
      else if (name == RecordTableEnumerator.b("\x1971\x3B26\x7827\x6F6D\x3486\x3CB7\xB9F8\xB600\x4665\x1377\x29B0", key))
        this.ReadExtension();
      else
        this.reader.Skip();
    }
  }

  /// <summary>
  /// The extension is read only when its flag attribute holds one exact value and the element has
  /// content. Its first child must have one expected name. Otherwise that child is skipped and the
  /// closing tag is consumed. Only the children of the expected child are dispatched.
  /// </summary>
  private void ReadExtension()
  {
    int key = 6;
    bool enabled = false;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName == RecordTableEnumerator.b("\x7EAF\xAE5B\x663E\xBA56\xA16A\x161E\x2E9C\xA584", key))
          enabled = this.reader.Value == RecordTableEnumerator.b("\x1911\x151B\xD19F\x5F76\xB556\x0B46\xB3AE", key);
      }
      this.reader.MoveToElement();
    }
    if (!enabled || this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    if (!XmlReaderFactory2.mra(this.reader))
      return;
    if (this.reader.LocalName != RecordTableEnumerator.b("\x3DFC\x3EDF\x258A\x435F\x55C2\x58B4\xD43A\x04F9\x76F5\x92CF\x16BA\xFDBD\x121A\x9826", key))
    {
      this.reader.Skip();
      // XmlTextReader.ReadEndElement throws XmlException unless the reader is on an end tag after
      // the Skip.
      this.reader.ReadEndElement();
      return;
    }
    this.reader.Read();
    while (XmlReaderFactory2.mra(this.reader))
    {
      string name = this.reader.LocalName;
      if (name == RecordTableEnumerator.b("", key))
        this.ReadWorkbookOptions();
      else if (name == RecordTableEnumerator.b("", key))
        this.ReadWorksheetOptionsList();
      else
        this.reader.Skip();
    }
  }

  /// <summary>
  /// Sends each child with the matching name to ReadWorksheetOptions, one call per child; all other
  /// children are skipped.
  /// </summary>
  private void ReadWorksheetOptionsList()
  {
    int key = 11;
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    while (XmlReaderFactory2.mra(this.reader))
    {
      if (this.reader.LocalName == RecordTableEnumerator.b("=\u0190\u230F'r", key))
        this.ReadWorksheetOptions();
      else
        this.reader.Skip();
    }
  }

  /// <summary>
  /// Resolves the sheet through sro from an attribute. It then collects name/text option pairs into
  /// locals and applies them to the sheet after the loop, in this order: headers, view and zoom,
  /// then either the unsplit view or the pane setup.
  /// </summary>
  private void ReadWorksheetOptions()
  {
    int key = 6;
    WorksheetRecord sheet = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", key))
          sheet = this.workbook.aemy().sro(this.reader.Value);
      }
      this.reader.MoveToElement();
    }
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    string optionName = null;
    string text = null;
    int activeColumn = 0;
    int activeRow = 0;
    int verticalSplit = 0;
    int horizontalSplit = 0;
    int splitColumn = 0;
    int splitRow = 0;
    // Defaults apply when an option is absent: activePane 2, zoom 100, pageViewZoom 60.
    // headerState -1 means the headers option was not seen.
    int activePane = 2;
    int pageView = 0;
    int zoom = 100;
    int pageViewZoom = 60;
    int leftColumn = 0;
    int splitSize = 0;
    int topRow = 0;
    int headerState = -1;
    this.reader.Read();
    while (XmlReaderFactory2.mra(this.reader))
    {
      if (this.reader.IsEmptyElement)
      {
        this.reader.Skip();
        return;
      }
      if (this.reader.LocalName != RecordTableEnumerator.b("", key))
      {
        this.reader.Skip();
        continue;
      }
      if (this.reader.HasAttributes)
      {
        while (this.reader.MoveToNextAttribute())
        {
          if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", key))
            optionName = this.reader.Value;
        }
        this.reader.MoveToElement();
      }
      // ReadElementString moves the reader past the element, so the loop needs no Skip for a child
      // it has read.
      text = this.reader.ReadElementString();
      if (optionName == null)
        continue;
      // The table is built on first use, kept in a static, and reused by later calls; its values
      // are the case numbers below.
      if (LookupTables.bbqv == null)
      {
        Dictionary<string, int> table = new Dictionary<string, int>(15);
        table.Add(RecordTableEnumerator.b("", key), 0);
        table.Add(RecordTableEnumerator.b("", key), 1);
        table.Add(RecordTableEnumerator.b("", key), 2);
        table.Add(RecordTableEnumerator.b("", key), 3);
        table.Add(RecordTableEnumerator.b("", key), 4);
        table.Add(RecordTableEnumerator.b("", key), 5);
        table.Add(RecordTableEnumerator.b("", key), 6);
        table.Add(RecordTableEnumerator.b("", key), 7);
        table.Add(RecordTableEnumerator.b("", key), 8);
        table.Add(RecordTableEnumerator.b("", key), 9);
        table.Add(RecordTableEnumerator.b("", key), 10);
        table.Add(RecordTableEnumerator.b("", key), 11);
        table.Add(RecordTableEnumerator.b("", key), 12);
        table.Add(RecordTableEnumerator.b("", key), 13);
        table.Add(RecordTableEnumerator.b("", key), 14);
        LookupTables.bbqv = table;
      }
      int index;
      // Option names not in the table are ignored.
      if (!LookupTables.bbqv.TryGetValue(optionName, out index))
        continue;
      switch (index)
      {
        case 0:
          // int.Parse throws FormatException on text that is not an integer, and no catch is
          // present here.
          horizontalSplit = int.Parse(text);
          break;
        case 1:
          verticalSplit = int.Parse(text);
          break;
        case 2:
          activeColumn = int.Parse(text);
          break;
        case 3:
          activeRow = int.Parse(text);
          break;
        case 4:
          activePane = int.Parse(text);
          break;
        case 5:
          splitRow = int.Parse(text);
          break;
        case 6:
          splitColumn = int.Parse(text);
          break;
        case 7:
          leftColumn = int.Parse(text);
          break;
        case 8:
          splitSize = int.Parse(text);
          break;
        case 9:
          splitSize = int.Parse(text);
          break;
        case 10:
          topRow = int.Parse(text);
          break;
        case 11:
          pageView = int.Parse(text);
          break;
        case 12:
          zoom = int.Parse(text);
          break;
        case 13:
          pageViewZoom = zoom;
          break;
        case 14:
          headerState = text == RecordTableEnumerator.b("", key) ? 1 : 0;
          break;
      }
    }
    if (headerState != -1)
      sheet.SetShowingHeaders(headerState == 1);
    // Example: pageView 0 with zoom 85 gives SetMarginValue(85); any nonzero pageView sets
    // landscape and uses pageViewZoom.
    if (pageView == 0)
    {
      sheet.SetMarginValue(zoom);
    }
    else
    {
      sheet.SetLandscape(true);
      sheet.SetMarginValue(pageViewZoom);
    }
    // With neither split set, only the active cell text from atxt and the top-left row and column
    // are applied, and the pane steps are skipped.
    if (verticalSplit == 0 && horizontalSplit == 0)
    {
      sheet.SetFormulaText(DateConverter3.atxt(activeRow, activeColumn));
      sheet.SetFirstRow(topRow);
      sheet.SetFirstColumn(leftColumn);
      return;
    }
    // frozen holds only when a split flag equals 1; other nonzero values take the lno path.
    // SetProtected gets the inverse of frozen.
    bool frozen = horizontalSplit == 1 || verticalSplit == 1;
    sheet.SetProtected(!frozen);
    RangeCursor pane = sheet.GetActiveRange();
    if (horizontalSplit != 0 && verticalSplit != 0)
    {
      if (frozen)
        pane.lnw(splitColumn * 15, splitRow * 15, topRow, splitSize);
      else
        pane.lno(splitColumn, splitRow, splitColumn - leftColumn, splitRow);
      pane.lnt();
      // activePane is remapped 0→3, 1→1, 2→2, 3→0; any other value leaves lnp uncalled.
      switch (activePane)
      {
        case 0:
          pane.lnp((byte) 3);
          break;
        case 1:
          pane.lnp((byte) 1);
          break;
        case 2:
          pane.lnp((byte) 2);
          break;
        case 3:
          pane.lnp((byte) 0);
          break;
      }
    }
    else if (horizontalSplit != 0)
    {
      // With only a horizontal split, the column arguments are 0, and the lno call passes splitRow
      // + 1 as its fourth value.
      if (frozen)
        pane.lnw(0, splitRow * 15, 0, splitSize);
      else
        pane.lno(0, splitRow, 0, splitRow + 1);
      pane.lnt();
      // Only activePane values 0 and 2 are mapped for this layout.
      switch (activePane)
      {
        case 0:
          pane.lnp((byte) 3);
          break;
        case 2:
          pane.lnp((byte) 2);
          break;
      }
    }
    else
    {
      // Example: splitColumn 4 and leftColumn 1 on the lno path give lno(4, 0, 4, 0).
      if (frozen)
        pane.lnw(splitColumn * 15, 0, topRow, 0);
      else
        pane.lno(splitColumn, 0, splitColumn - leftColumn + 1, 0);
      pane.lnt();
      // Only activePane values 2 and 3 are mapped for this layout.
      switch (activePane)
      {
        case 2:
          pane.lnp((byte) 3);
          break;
        case 3:
          pane.lnp((byte) 1);
          break;
      }
    }
    // On the split paths the active cell goes to the selection list through zfp, not through
    // SetFormulaText.
    sheet.GetSelections().zfp(DateConverter3.atxt(activeRow, activeColumn));
  }

  /// <summary>
  /// Handles one option element: it takes the name attribute and the text, then dispatches through
  /// a second static table. Indices 2 to 5 have no case, so those options are read and dropped.
  /// Several cases apply a flag to every sheet, index 0 to Count-1.
  /// </summary>
  private void ReadWorkbookOptions()
  {
    int key = 4;
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    string optionName = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", key))
          optionName = this.reader.Value;
      }
      this.reader.MoveToElement();
    }
    string text = this.reader.ReadElementString();
    if (optionName == null)
      return;
    if (LookupTables.bbqw == null)
    {
      Dictionary<string, int> table = new Dictionary<string, int>(14);
      table.Add(RecordTableEnumerator.b("", key), 0);
      table.Add(RecordTableEnumerator.b("", key), 1);
      table.Add(RecordTableEnumerator.b("", key), 2);
      table.Add(RecordTableEnumerator.b("", key), 3);
      table.Add(RecordTableEnumerator.b("", key), 4);
      table.Add(RecordTableEnumerator.b("", key), 5);
      table.Add(RecordTableEnumerator.b("", key), 6);
      table.Add(RecordTableEnumerator.b("", key), 7);
      table.Add(RecordTableEnumerator.b("", key), 8);
      table.Add(RecordTableEnumerator.b("", key), 9);
      table.Add(RecordTableEnumerator.b("", key), 10);
      table.Add(RecordTableEnumerator.b("", key), 11);
      table.Add(RecordTableEnumerator.b("", key), 12);
      table.Add(RecordTableEnumerator.b("", key), 13);
      LookupTables.bbqw = table;
    }
    int index;
    if (!LookupTables.bbqw.TryGetValue(optionName, out index))
      return;
    switch (index)
    {
      case 0:
        if (!(text == RecordTableEnumerator.b("", key)))
        {
          // Every sheet is changed whenever the text differs from the compared string.
          for (int i = 0; i < this.workbook.aemy().Count; i++)
            this.workbook.aemy().sru(i).SetLocked(false);
        }
        break;
      case 1:
        CalculationContext calculation = this.workbook.aemp();
        // Only the compared value selects Manual; any other text selects AutomaticExceptTables.
        if (text == RecordTableEnumerator.b("", key))
          calculation.yuo(AlignmentMode2.Manual);
        else
          calculation.yuo(AlignmentMode2.AutomaticExceptTables);
        break;
      case 6:
        WorksheetRecord active = this.workbook.aemy().sro(text);
        // If sro finds no sheet for the text, nothing changes.
        if (active != null)
          this.workbook.aemy().sri(active.GetItemCountValue());
        break;
      case 7:
        if (text == RecordTableEnumerator.b("", key))
          this.workbook.aemp().yve(false);
        break;
      case 8:
        // Any text other than the compared value is parsed as an integer for yuu; the compared
        // value calls yvc(false) instead.
        if (text != RecordTableEnumerator.b("", key))
          this.workbook.aemp().yuu(int.Parse(text));
        else
          this.workbook.aemp().yvc(false);
        break;
      case 9:
        // Zero means no color is applied. Otherwise the packed ARGB value is used; for example,
        // -16777216 (0xFF000000) is opaque black.
        int argb = int.Parse(text);
        if (argb != 0)
        {
          Color color = Color.FromArgb(argb);
          for (int i = 0; i < this.workbook.aemy().Count; i++)
            this.workbook.aemy().sru(i).SetPaletteColor(color);
        }
        break;
      case 10:
        // yub(false) is called for any text except the compared value.
        if (text != RecordTableEnumerator.b("", key))
          this.workbook.aemp().yub(false);
        break;
      case 11:
        if (!(text == RecordTableEnumerator.b("", key)))
        {
          for (int i = 0; i < this.workbook.aemy().Count; i++)
            this.workbook.aemy().sru(i).SetShowingFormulas(false);
        }
        break;
      case 12:
        if (!(text == RecordTableEnumerator.b("", key)))
        {
          for (int i = 0; i < this.workbook.aemy().Count; i++)
            this.workbook.aemy().sru(i).SetTabSelected(false);
        }
        break;
      case 13:
        if (!(text == RecordTableEnumerator.b("", key)))
        {
          for (int i = 0; i < this.workbook.aemy().Count; i++)
            this.workbook.aemy().sru(i).SetShowingHeaders(false);
        }
        break;
    }
  }
}
