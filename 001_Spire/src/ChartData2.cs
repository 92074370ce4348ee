/*
 * Builds the cell data behind a chart in two directions, using a package whose sheets are looked
 * up by name. The static FillWorkbook writes each series' cached name, category, value, X, Y and
 * size points into the sheet cells named by that series' formulas, and drops any series whose data
 * cannot be written. AddSeries works the other way: it reads those cells back, through
 * ParseReferences and GetCellRanges, into a ChartSeriesDataFormat per series and into a category
 * collection shared by all series. ParseReferences turns a formula into groups of zero-based row
 * and column indices per sheet, which every other method consumes. SaveToStream and LoadFromStream
 * move the package in and out as a stream.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class ChartData2
{
  internal PresentationChart Parent;
  internal PresentationPackage Document;
  /// <summary>
  /// Filled by AddSeries, one entry per series it is given, in call order.
  /// </summary>
  private ChartSeriesFormatCollection seriesFormats = (ChartSeriesFormatCollection) null;
  /// <summary>
  /// Shared by all series; only the first series that brings category data while this is still
  /// empty fills it.
  /// </summary>
  private ChartCategoryCollection categories = (ChartCategoryCollection) null;
  private int partIndex;
  /// <summary>
  /// When true, AddSeries reads only as many value cells as the series has cached points, instead
  /// of every cell its value formula names.
  /// </summary>
  internal bool limitValuesToCache = false;

  /// <summary>
  /// Reads the part's bytes from aeqz into a memory stream after calling aerf with a value taken
  /// from the presentation; the index goes to the package and is also kept in partIndex.
  /// </summary>
  internal ChartData2(PresentationChart chart, PartEntry part, int index)
  {
    this.Parent = chart;
    this.partIndex = index;
    part.aerf(this.Parent.Presentation.ccg.akeh.dex);
    MemoryStream memoryStream = new MemoryStream(part.aeqz);
    this.Document = new PresentationPackage((Stream) memoryStream, index);
    this.categories = new ChartCategoryCollection(chart);
    this.seriesFormats = new ChartSeriesFormatCollection(chart);
  }

  /// <summary>
  /// Same as the indexed constructor but leaves partIndex at zero and opens the package without an
  /// index.
  /// </summary>
  internal ChartData2(PresentationChart chart, PartEntry part)
  {
    this.Parent = chart;
    part.aerf(this.Parent.Presentation.ccg.akeh.dex);
    MemoryStream memoryStream = new MemoryStream(part.aeqz);
    this.Document = new PresentationPackage((Stream) memoryStream);
    this.categories = new ChartCategoryCollection(chart);
    this.seriesFormats = new ChartSeriesFormatCollection(chart);
  }

  /// <summary>
  /// Wraps a package that is already open; nothing is read or copied.
  /// </summary>
  internal ChartData2(PresentationChart chart, PresentationPackage document)
  {
    this.Document = document;
    this.Parent = chart;
    this.categories = new ChartCategoryCollection(chart);
    this.seriesFormats = new ChartSeriesFormatCollection(chart);
  }

  /// <summary>
  /// Shorthand for the three-argument overload with false.
  /// </summary>
  internal static PresentationPackage FillWorkbook(ChartGroup group, PresentationPackage package) => ChartData2.FillWorkbook(group, package, false);

  /// <summary>
  /// Returns the same package it was given, after writing into it. A series that throws anywhere,
  /// including the ValidationException raised for an empty or multi-reference formula, is removed
  /// from group.fsu. Cells it wrote before failing keep their new values.
  /// </summary>
  internal static PresentationPackage FillWorkbook(ChartGroup group, PresentationPackage package, bool reserved)
  {
    PresentationPackage document = package;
    for (int index = 0; index < group.fsu.Count; ++index)
    {
      ChartSeries3 series = (ChartSeries3) group.fsu[index];
      try
      {
        if (series.dov != null && series.dov.avur != null)
        {
          // Only the first reference whose name cache has any entries gets a value, and only its
          // first cell. After that write the loop stops.
          foreach (object reference in ChartData2.ParseReferences(series.dov.avur.frc.InnerText))
          {
            string sheetName = (string) ((object[]) reference)[0];
            RelationshipCollection sheets = document.Relationships();
            // A sheet is looked up with ajrb first, falling back to ajqz when ajrb returns null;
            // the same pattern repeats for every data source below.
            CellRange2 sheet = sheets.ajrb(sheetName);
            if (sheet == null)
              sheet = sheets.ajqz(sheetName);
            int row = (int) ((ArrayList) ((object[]) reference)[1])[0];
            int column = (int) ((ArrayList) ((object[]) reference)[2])[0];
            CellData cell = sheet.amdd()[row, column];
            if (series.dov.avur.frd.rqs.Count > 0)
            {
              cell.axwg(((ChartCellRange) series.dov.avur.frd.rqs[0]).aiiy.InnerText);
              break;
            }
          }
        }

        CellTableContext categoryData = series.__n5feceb66ffc86f38d952786c();
        if (categoryData != null)
        {
          string formula = categoryData.dqk();
          if (formula == "")
            throw new ValidationException(TextLineFormatCollection.b("", 17));
          ArrayList references = ChartData2.ParseReferences(formula);
          // Category data must resolve to exactly one sheet group; ranges on two different sheets
          // give two groups and the series is dropped.
          if (references.Count != 1)
            throw new ValidationException(TextLineFormatCollection.b("", 17));
          object reference = references[0];
          string sheetName = (string) ((object[]) reference)[0];
          RelationshipCollection sheets = document.Relationships();
          CellRange2 sheet = sheets.ajrb(sheetName);
          if (sheet == null)
            sheet = sheets.ajqz(sheetName);
          // Cells of a multi-level category are split evenly across levels. For example, 6 cells
          // with 2 levels give perLevel 3.
          int cellCount = ((ArrayList) ((object[]) reference)[1]).Count;
          int levelCount = 1;
          if (categoryData.dqd != null && categoryData.dqd.bbfj != null)
            levelCount = categoryData.dqd.bbfj.fsp.Count;
          int perLevel = cellCount / levelCount;
          for (int cellIndex = 0; cellIndex < cellCount; ++cellIndex)
          {
            int row = (int) ((ArrayList) ((object[]) reference)[1])[cellIndex];
            int column = (int) ((ArrayList) ((object[]) reference)[2])[cellIndex];
            CellData cell = sheet.amdd()[row, column];
            if (categoryData.dqh != null)
            {
              // The text cache is matched by position; once it runs out, the remaining cells are
              // left as they are.
              if (cellIndex >= categoryData.dqh.frd.rqs.Count)
                break;
              cell.axwg(((ChartCellRange) categoryData.dqh.frd.rqs[cellIndex]).aiiy.InnerText);
            }
            else if (categoryData.dqf != null && cellIndex + 1 <= categoryData.dqf.akqj.tnr.Count)
            {
              string text = ((CellElement) categoryData.dqf.akqj.tnr[cellIndex]).pox.InnerText;
              try
              {
                // Numeric cache text is parsed with the invariant culture so a decimal point is
                // read the same on every machine. Text that fails to parse is logged and stored as
                // a string instead.
                cell.axwg(double.Parse(text, (IFormatProvider) CultureInfo.InvariantCulture));
              }
              catch (Exception ex)
              {
                ErrorLogger.aepy(ex);
                cell.axwg(text);
              }
            }
            if (categoryData.dqd != null)
            {
              // Maps the flat cell index to its level and to the position inside that level. With
              // perLevel 3, cellIndex 4 gives level 1 and position 1. The level entry whose aiix
              // equals that position then overwrites the cell.
              int level = cellIndex / perLevel;
              EntryCollection levelEntries = (EntryCollection) categoryData.dqd.bbfj.fsp[level];
              foreach (ChartCellRange entry in levelEntries.andb)
              {
                if (entry.aiix == cellIndex - level * perLevel)
                {
                  cell.axwg(entry.aiiy.InnerText);
                  break;
                }
              }
            }
          }
        }

        CellReference2 valueData = series.__n6b86b273ff34fce19d6b804e();
        if (valueData != null)
        {
          string formula = valueData.adjd();
          if (formula == "")
            throw new ValidationException(TextLineFormatCollection.b("", 17));
          foreach (object reference in ChartData2.ParseReferences(formula))
          {
            string sheetName = (string) ((object[]) reference)[0];
            RelationshipCollection sheets = document.Relationships();
            CellRange2 sheet = sheets.ajrb(sheetName);
            if (sheet == null)
              sheet = sheets.ajqz(sheetName);
            int count = ((ArrayList) ((object[]) reference)[1]).Count;
            for (int cellIndex = 0; cellIndex < count; ++cellIndex)
            {
              int row = (int) ((ArrayList) ((object[]) reference)[1])[cellIndex];
              int column = (int) ((ArrayList) ((object[]) reference)[2])[cellIndex];
              CellData cell = sheet.amdd()[row, column];
              // Cached value points are matched by their pow index, not by list position, so a
              // cell with no matching point keeps its old content. cellIndex restarts at 0 for
              // each sheet group.
              foreach (CellElement point in valueData.adiu.akqj.tnr)
              {
                if (point.pow == cellIndex)
                {
                  cell.axwg(double.Parse(point.pox.InnerText, (IFormatProvider) CultureInfo.InvariantCulture));
                  break;
                }
              }
            }
          }
        }

        CellReference2 xData = series.__n4b227777d4dd1fc61c6f884f();
        if (xData != null)
        {
          string formula = xData.adjd();
          if (formula == "")
            throw new ValidationException(TextLineFormatCollection.b("", 17));
          foreach (object reference in ChartData2.ParseReferences(formula))
          {
            string sheetName = (string) ((object[]) reference)[0];
            RelationshipCollection sheets = document.Relationships();
            CellRange2 sheet = sheets.ajrb(sheetName);
            if (sheet == null)
              sheet = sheets.ajqz(sheetName);
            int count = ((ArrayList) ((object[]) reference)[1]).Count;
            for (int cellIndex = 0; cellIndex < count; ++cellIndex)
            {
              int row = (int) ((ArrayList) ((object[]) reference)[1])[cellIndex];
              int column = (int) ((ArrayList) ((object[]) reference)[2])[cellIndex];
              CellData cell = sheet.amdd()[row, column];
              // A numeric cache at this position wins; the string cache is only used when there is
              // no numeric entry.
              if (xData.adiu != null && xData.adiu.akqj.tnr.Count > cellIndex)
                cell.axwg(double.Parse(((CellElement) xData.adiu.akqj.tnr[cellIndex]).pox.InnerText, (IFormatProvider) CultureInfo.InvariantCulture));
              else if (xData.adiw != null && xData.adiw.frd.rqs.Count > cellIndex)
                cell.axwg(((ChartCellRange) xData.adiw.frd.rqs[cellIndex]).aiiy.InnerText);
            }
          }
        }

        CellReference2 yData = series.__n4e07408562bedb8b60ce05c1();
        if (yData != null)
        {
          string formula = yData.adjd();
          if (formula == "")
            throw new ValidationException(TextLineFormatCollection.b("", 17));
          foreach (object reference in ChartData2.ParseReferences(formula))
          {
            string sheetName = (string) ((object[]) reference)[0];
            RelationshipCollection sheets = document.Relationships();
            CellRange2 sheet = sheets.ajrb(sheetName);
            if (sheet == null)
              sheet = sheets.ajqz(sheetName);
            int count = ((ArrayList) ((object[]) reference)[1]).Count;
            for (int cellIndex = 0; cellIndex < count; ++cellIndex)
            {
              int row = (int) ((ArrayList) ((object[]) reference)[1])[cellIndex];
              int column = (int) ((ArrayList) ((object[]) reference)[2])[cellIndex];
              CellData cell = sheet.amdd()[row, column];
              // Only a numeric cache is read for Y values; cells beyond the cache are left
              // untouched.
              if (yData.adiu != null && yData.adiu.akqj.tnr.Count > cellIndex)
                cell.axwg(double.Parse(((CellElement) yData.adiu.akqj.tnr[cellIndex]).pox.InnerText, (IFormatProvider) CultureInfo.InvariantCulture));
            }
          }
        }

        CellReference2 sizeData = series.__n7902699be42c8a8e46fbbb45();
        if (sizeData != null)
        {
          string formula = sizeData.adjd();
          if (formula == "")
            throw new ValidationException(TextLineFormatCollection.b("", 17));
          foreach (object reference in ChartData2.ParseReferences(formula))
          {
            string sheetName = (string) ((object[]) reference)[0];
            RelationshipCollection sheets = document.Relationships();
            CellRange2 sheet = sheets.ajrb(sheetName);
            if (sheet == null)
              sheet = sheets.ajqz(sheetName);
            int count = ((ArrayList) ((object[]) reference)[1]).Count;
            for (int cellIndex = 0; cellIndex < count; ++cellIndex)
            {
              int row = (int) ((ArrayList) ((object[]) reference)[1])[cellIndex];
              int column = (int) ((ArrayList) ((object[]) reference)[2])[cellIndex];
              CellData cell = sheet.amdd()[row, column];
              // Unlike X and Y, adiu is read here without a null check, so a size source without
              // it throws and the series is dropped.
              if (sizeData.adiu.akqj.tnr.Count > cellIndex)
                cell.axwg(double.Parse(((CellElement) sizeData.adiu.akqj.tnr[cellIndex]).pox.InnerText, (IFormatProvider) CultureInfo.InvariantCulture));
            }
          }
        }
      }
      catch (Exception)
      {
        // Removing the series shifts the next one into this slot. Stepping the index back keeps
        // that series from being skipped.
        --index;
        group.fsu.Remove((object) series);
      }
    }
    document.Relationships()[0].amcz(false);
    return document;
  }

  /// <summary>
  /// Adds the parsed column onto the incoming value, so callers pass 0. The name must have its
  /// letters and digits separated by '$', as in an absolute reference, so that parts[0] holds the
  /// letters and parts[1] the row digits. Each letter's 1-based position in the lookup string is
  /// weighted by a power of that string's length. Two letters at positions p1 and p2 with length L
  /// give p1*L + p2; subtracting one makes the column zero-based, and the row is made zero-based
  /// the same way.
  /// </summary>
  private static void ParseCellName(string name, ref int column, ref int row)
  {
    string upper = name.ToUpper();
    string[] parts = upper.Split(new char[1]{ '$' }, StringSplitOptions.RemoveEmptyEntries);
    string letters = TextLineFormatCollection.b("", 4);
    for (int index = 0; index < parts[0].Length; ++index)
      column = (int) ((double) column + Math.Pow((double) letters.Length, (double) (parts[0].Length - index - 1)) * (double) (letters.IndexOf(parts[0][index]) + 1));
    column = column - 1;
    row = int.Parse(parts[1]) - 1;
  }

  /// <summary>
  /// Returns one object[4] per run of parts on the same sheet: [0] sheet name, [1] ArrayList of
  /// rows, [2] ArrayList of columns, [3] the level count. Rows and columns are zero-based and
  /// paired by index.
  /// </summary>
  internal static ArrayList ParseReferences(string formula)
  {
    string quote = TextLineFormatCollection.b("", 18);
    ArrayList cells = new ArrayList();
    // Commas and semicolons both separate parts; empty pieces are dropped.
    string[] parts = formula.Split(new char[2]{ ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
    int levelCount = 1;
    for (int index = 0; index < parts.Length; ++index)
    {
      string text = parts[index];
      // Strips one character at each end when the quote string sits there. Any quote characters
      // still around the sheet name are removed by the loops below.
      if (text.IndexOf(quote) == 0)
        text = text.Substring(1, text.Length - 1);
      if (text.LastIndexOf(quote) == text.Length - 1)
        text = text.Substring(0, text.Length - 1);
      string[] sheetAndRange = text.Split(new char[1]{ '!' }, StringSplitOptions.RemoveEmptyEntries);
      string sheetName = sheetAndRange[0];
      while (sheetName.StartsWith(quote))
        sheetName = sheetName.Substring(1);
      while (sheetName.EndsWith(quote))
        sheetName = sheetName.Substring(0, sheetName.Length - 1);
      cells.Add((object) sheetName);
      string[] corners = sheetAndRange[1].Split(new char[1]{ ':' }, StringSplitOptions.RemoveEmptyEntries);
      // A part without ':' is one cell and adds a single column,row pair.
      if (corners.Length <= 1)
      {
        int column = 0;
        int row = 0;
        ChartData2.ParseCellName(sheetAndRange[1], ref column, ref row);
        cells.Add((object) column);
        cells.Add((object) row);
      }
      else
      {
        int firstColumn = 0;
        int firstRow = 0;
        int lastColumn = 0;
        int lastRow = 0;
        ChartData2.ParseCellName(corners[0], ref firstColumn, ref firstRow);
        ChartData2.ParseCellName(corners[1], ref lastColumn, ref lastRow);
        // A range is expanded row by row, left to right within a row. Corners parsed as column
        // 1,row 1 and column 2,row 3 give 2 columns by 3 rows. That adds
        // (1,1),(2,1),(1,2),(2,2),(1,3),(2,3) and sets levelCount to 3.
        int columnCount = lastColumn - firstColumn + 1;
        int rowCount = lastRow - firstRow + 1;
        // Each range overwrites levelCount, and grouping only happens after every part is read. So
        // every group carries the row count of the last range in the formula.
        levelCount = rowCount;
        for (int rowOffset = 0; rowOffset < rowCount; ++rowOffset)
        {
          for (int columnOffset = 0; columnOffset < columnCount; ++columnOffset)
          {
            cells.Add((object) (firstColumn + columnOffset));
            cells.Add((object) (firstRow + rowOffset));
          }
        }
      }
    }
    // The flat list holds a sheet name followed by column,row pairs. A name opens a new group only
    // when it differs from the current group's sheet, so consecutive parts on one sheet merge into
    // one group.
    ArrayList groups = new ArrayList();
    object[] current = (object[]) null;
    int position = 0;
    foreach (object item in cells)
    {
      if (typeof (string) == item.GetType())
      {
        string sheetName = (string) item;
        if (current == null || !sheetName.Equals(current[0]))
        {
          current = new object[4]
          {
            (object) sheetName,
            (object) new ArrayList(),
            (object) new ArrayList(),
            (object) levelCount
          };
          groups.Add((object) current);
        }
      }
      else
      {
        // Values alternate column then row. position counts across all groups, which stays aligned
        // because every cell adds exactly two values. Even steps go to the column list [2], odd
        // steps to the row list [1].
        if (position % 2 == 0)
          ((ArrayList) current[2]).Add((object) (int) item);
        else
          ((ArrayList) current[1]).Add((object) (int) item);
        ++position;
      }
    }
    return groups;
  }

  /// <summary>
  /// Keeps the original, untrimmed text of each non-blank item in order. An item that is empty or
  /// whitespace only is left out.
  /// </summary>
  private static string[] RemoveBlankEntries(string[] items)
  {
    int blankCount = 0;
    for (int index = 0; index < items.Length; ++index)
    {
      if (items[index].Trim() == "")
        ++blankCount;
    }
    string[] result = new string[items.Length - blankCount];
    int position = 0;
    for (int index = 0; index < items.Length; ++index)
    {
      if (items[index].Trim() != "")
      {
        result[position] = items[index];
        ++position;
      }
    }
    return result;
  }

  internal CellRanges GetCellRanges(ArrayList references) => this.GetCellRanges(references, -1);

  /// <summary>
  /// A positive count replaces each group's own cell count and must not exceed it, or the ArrayList
  /// indexer throws. Sheets are found with ajrb only, so every sheet named must already exist.
  /// Cells for which axwp() returns true are left out, so the result can be shorter than the
  /// reference.
  /// </summary>
  internal CellRanges GetCellRanges(ArrayList references, int count)
  {
    CellRanges ranges = new CellRanges();
    foreach (object reference in references)
    {
      string sheetName = (string) ((object[]) reference)[0];
      int cellCount = ((ArrayList) ((object[]) reference)[1]).Count;
      if (count > 0)
        cellCount = count;
      for (int index = 0; index < cellCount; ++index)
      {
        int row = (int) ((ArrayList) ((object[]) reference)[1])[index];
        int column = (int) ((ArrayList) ((object[]) reference)[2])[index];
        CellRange2 sheet = this.Document.Relationships().ajrb(sheetName);
        CellData cell = sheet.amdd()[row, column];
        if (!cell.axwp())
          ranges.Add(new CellRange(cell));
      }
    }
    return ranges;
  }

  /// <summary>
  /// Returns false on the first sheet name that ajrb cannot find, in the name, category, value and
  /// Y formulas. Category data is only checked while no categories are loaded, matching when
  /// AddSeries reads them. An empty value or Y formula throws instead of returning false.
  /// </summary>
  internal bool CheckSheets(ChartSeries3 series)
  {
    if (series.dov != null && series.dov.avur != null)
    {
      foreach (object reference in ChartData2.ParseReferences(series.dov.avur.frc.InnerText))
      {
        string sheetName = (string) ((object[]) reference)[0];
        if (this.Document.Relationships().ajrb(sheetName) == null)
          return false;
      }
    }
    CellTableContext categoryData = series.__n5feceb66ffc86f38d952786c();
    if (categoryData != null && this.categories.Count == 0)
    {
      string formula = categoryData.dqk();
      if (!string.IsNullOrEmpty(formula))
      {
        foreach (object reference in ChartData2.ParseReferences(formula))
        {
          string sheetName = (string) ((object[]) reference)[0];
          if (this.Document.Relationships().ajrb(sheetName) == null)
            return false;
        }
      }
    }
    CellReference2 valueData = series.__n6b86b273ff34fce19d6b804e();
    if (valueData != null)
    {
      string formula = valueData.adjd();
      if (formula == "")
        throw new ValidationException(TextLineFormatCollection.b("", 18));
      foreach (object reference in ChartData2.ParseReferences(formula))
      {
        string sheetName = (string) ((object[]) reference)[0];
        if (this.Document.Relationships().ajrb(sheetName) == null)
          return false;
      }
    }
    CellReference2 yData = series.__n4e07408562bedb8b60ce05c1();
    if (yData != null)
    {
      string formula = yData.adjd();
      if (formula == "")
        throw new ValidationException(TextLineFormatCollection.b("", 18));
      foreach (object reference in ChartData2.ParseReferences(formula))
      {
        string sheetName = (string) ((object[]) reference)[0];
        if (this.Document.Relationships().ajrb(sheetName) == null)
          return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Builds one series' format from the package cells and appends it to seriesFormats. The sheets
  /// it names must exist; CheckSheets tests the name, category, value and Y formulas against the
  /// same lookup.
  /// </summary>
  internal void AddSeries(ChartSeries3 series, Spire.Presentation.Charts.ChartType chartType)
  {
    ChartSeriesDataFormat chartSeriesDataFormat = new ChartSeriesDataFormat(this.Parent, series, chartType);
    ArrayList references;
    // The named range comes from the name formula, falls back to the value formula, and is empty
    // when the series has neither.
    if (series.dov != null && series.dov.avur != null)
      references = ChartData2.ParseReferences(series.dov.avur.frc.InnerText);
    else if (series.__n6b86b273ff34fce19d6b804e() == null)
      references = new ArrayList();
    else
      references = ChartData2.ParseReferences(series.__n6b86b273ff34fce19d6b804e().adjd());
    chartSeriesDataFormat.namedRange = this.GetCellRanges(references);

    CellTableContext categoryData = series.__n5feceb66ffc86f38d952786c();
    // Categories are read only once, so every later series shares the first series' categories.
    if (categoryData != null && this.categories.Count == 0)
    {
      string formula = categoryData.dqk();
      if (formula == "")
        throw new ValidationException(TextLineFormatCollection.b("", 7));
      this.categories.LevelCount = categoryData.dqj();
      if (categoryData.dqf != null && categoryData.dqf.akqj != null && categoryData.dqf.akqj.tnq != null)
        this.categories.bfbm = categoryData.dqf.akqj.tnq.InnerText;
      references = ChartData2.ParseReferences(formula);
      foreach (object reference in references)
      {
        string sheetName = (string) ((object[]) reference)[0];
        int count = ((ArrayList) ((object[]) reference)[1]).Count;
        int levels = (int) ((object[]) reference)[3];
        // levels is the row count stored by ParseReferences, so perLevel is the number of columns.
        // With 2 columns by 3 rows, index 5 gets Level 2, the row it came from.
        int perLevel = count / levels;
        for (int index = 0; index < count; ++index)
        {
          int row = (int) ((ArrayList) ((object[]) reference)[1])[index];
          int column = (int) ((ArrayList) ((object[]) reference)[2])[index];
          CellRange2 sheet = this.Document.Relationships().ajrb(sheetName);
          CellData cell = sheet.amdd()[row, column];
          if (!cell.axwp())
          {
            ChartCategory category = new ChartCategory(this.Parent);
            category.InternalCell = cell;
            category.Level = index / perLevel;
            this.categories.bfbn(category);
          }
        }
      }
    }

    CellReference2 valueData = series.__n6b86b273ff34fce19d6b804e();
    if (valueData != null)
    {
      string formula = valueData.adjd();
      if (formula == "")
        throw new ValidationException(TextLineFormatCollection.b("", 7));
      references = ChartData2.ParseReferences(formula);
      // When limitValuesToCache is set, the cached point count caps how many cells are read from
      // each group.
      if (!this.limitValuesToCache)
        chartSeriesDataFormat.values = this.GetCellRanges(references);
      else
        chartSeriesDataFormat.values = this.GetCellRanges(references, valueData.adiu.akqj.tnr.Count);
      if (chartSeriesDataFormat.values != null)
      {
        for (int index = 0; index < chartSeriesDataFormat.values.bffp.Count; ++index)
        {
          // String-typed cells whose axwl() is the empty string literal, compared by reference,
          // are set to 0.0 so they read as numbers.
          if (chartSeriesDataFormat.values.bffp[index] is CellData && ((CellData) chartSeriesDataFormat.values.bffp[index]).axwf() == TextDirection.String && ((CellData) chartSeriesDataFormat.values.bffp[index]).axwl() == (object) "")
            ((CellData) chartSeriesDataFormat.values.bffp[index]).axwg(0.0d);
        }
      }
      if (valueData.adiu.akqj.tnq != null)
        chartSeriesDataFormat.seriesText = valueData.adiu.akqj.tnq.InnerText;
      chartSeriesDataFormat.values.bffl = this.Parent;
    }

    if (chartType == Spire.Presentation.Charts.ChartType.Bubble || chartType == Spire.Presentation.Charts.ChartType.Bubble3D || chartType == Spire.Presentation.Charts.ChartType.ScatterMarkers || chartType == Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers || chartType == Spire.Presentation.Charts.ChartType.ScatterSmoothLines || chartType == Spire.Presentation.Charts.ChartType.ScatterStraightLines || chartType == Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers)
    {
      CellReference2 xData = (CellReference2) null;
      CellReference2 yData = (CellReference2) null;
      CellReference2 sizeData = (CellReference2) null;
      // Bubble series supply X, Y and size through ChartLegend2; the scatter types supply only X
      // and Y, through ContainerSerializer.
      if (chartType == Spire.Presentation.Charts.ChartType.Bubble3D || chartType == Spire.Presentation.Charts.ChartType.Bubble)
      {
        xData = ((ChartLegend2) (object) series).akrp;
        yData = ((ChartLegend2) (object) series).akrq;
        sizeData = ((ChartLegend2) (object) series).akrk;
      }
      else
      {
        xData = ((ContainerSerializer) (object) series).LineValue2;
        yData = ((ContainerSerializer) (object) series).FillValue2;
      }
      if (xData != null)
      {
        string formula = xData.adjd();
        if (formula == "")
          throw new ValidationException(TextLineFormatCollection.b("", 7));
        references = ChartData2.ParseReferences(formula);
        chartSeriesDataFormat.xValues = this.GetCellRanges(references);
        chartSeriesDataFormat.xValues.bffl = this.Parent;
      }
      if (yData != null)
      {
        string formula = yData.adjd();
        if (formula == "")
          throw new ValidationException(TextLineFormatCollection.b("", 7));
        references = ChartData2.ParseReferences(formula);
        chartSeriesDataFormat.yValues = this.GetCellRanges(references);
        chartSeriesDataFormat.yValues.bffl = this.Parent;
      }
      if (sizeData != null)
      {
        string formula = sizeData.adjd();
        if (formula != "")
        {
          references = ChartData2.ParseReferences(formula);
          chartSeriesDataFormat.bubbles = this.GetCellRanges(references);
        }
        else if (references.Count == 1)
        {
          string cachedSize = ((CellElement) sizeData.adit.aevt[0]).pox.InnerText;
          object reference = references[0];
          string sheetName = (string) ((object[]) reference)[0];
          if (((ArrayList) ((object[]) reference)[1]).Count == 1)
          {
            int row = (int) ((ArrayList) ((object[]) reference)[1])[0];
            int column = (int) ((ArrayList) ((object[]) reference)[2])[0];
            CellRange2 sheet = this.Document.Relationships().ajrb(sheetName);
            int offset = 0;
            CellData cell;
            // Walks right along the same row until it finds a cell whose axwl() is null. If the
            // source is at column 3 and column 4 holds a value, the size goes into column 5. The
            // reference is then pointed at that cell so the bubble range reads the new value.
            do
            {
              ++offset;
              cell = sheet.amdd()[row, column + offset];
            }
            while (cell.axwl() != null);
            cell.axwg(double.Parse(cachedSize, (IFormatProvider) CultureInfo.InvariantCulture));
            ((ArrayList) ((object[]) reference)[2])[0] = (object) (column + offset);
            chartSeriesDataFormat.bubbles = this.GetCellRanges(references);
          }
        }
        chartSeriesDataFormat.bubbles.bffl = this.Parent;
      }
    }

    if (chartType == Spire.Presentation.Charts.ChartType.LineMarkers || chartType == Spire.Presentation.Charts.ChartType.LineMarkers100PercentStacked || chartType == Spire.Presentation.Charts.ChartType.RadarMarkers || chartType == Spire.Presentation.Charts.ChartType.ScatterMarkers || chartType == Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers || chartType == Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers || chartType == Spire.Presentation.Charts.ChartType.LineMarkersStacked)
    {
      // Marker size and style are copied only for chart types that draw markers.
      ChartMarkerSettings markerSettings = series.__n4fc82b26aecb47d2868c4efb();
      if (markerSettings != null)
        chartSeriesDataFormat.markerSize = markerSettings.rrh;
      ChartMarkerFormat markerFormat = series.__n19581e27de7ced00ff1ce50b();
      if (markerFormat != null)
        chartSeriesDataFormat.markerStyle = markerFormat.aiis;
    }

    // The type test is exact, so subclasses of spr8621 are not treated this way.
    if (typeof (spr8621) == series.GetType())
    {
      spr8621 pieSeries = (spr8621) (object) series;
      if (pieSeries.dpi != null)
        chartSeriesDataFormat.distance = pieSeries.dpi.tpb;
      for (int index = 0; index < pieSeries.dpd.Count; ++index)
      {
        ShapePropertiesSerializer point = pieSeries.dpd[index] as ShapePropertiesSerializer;
        // Points whose andk is null take the series-level Distance; points with their own andk
        // keep theirs.
        if (point != null && point.andk == null)
          chartSeriesDataFormat.DataPoints[index].Distance = chartSeriesDataFormat.Distance;
      }
    }
    this.seriesFormats.bfix(chartSeriesDataFormat);
  }

  public IEnumerator EnumerateSeries() => this.seriesFormats.GetEnumerator();

  /// <summary>
  /// Creates a new ChartDataCells over the current package on each call.
  /// </summary>
  internal ChartDataCells Reader() => new ChartDataCells(this.Document);

  public ChartSeriesFormatCollection SeriesFormats() => this.seriesFormats;

  public ChartCategoryCollection Categories() => this.categories;

  /// <summary>
  /// The returned stream is rewound to 0 so the caller can read it from the start. Returns null
  /// when no package is loaded.
  /// </summary>
  public MemoryStream SaveToStream()
  {
    if (this.Document != null)
    {
      MemoryStream memoryStream = new MemoryStream();
      this.Document.Save((Stream) memoryStream);
      memoryStream.Position = 0L;
      return memoryStream;
    }
    return (MemoryStream) null;
  }

  /// <summary>
  /// A null stream is ignored. A new stream replaces the package, but categories and series formats
  /// already read are kept as they are.
  /// </summary>
  public void LoadFromStream(MemoryStream stream)
  {
    if (stream == null)
      return;
    this.Document = new PresentationPackage((Stream) stream);
  }
}
