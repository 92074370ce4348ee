/*
 * Mirrors chart series caches into worksheet cells and builds per-series range descriptions from
 * the cell references in series formulas. LoadSeriesData walks every series, turns each formula
 * into sheet/row/column groups with ParseRangeFormula, and writes cached names, categories and
 * numbers into those cells, adding sheets as needed. An instance wraps one workbook reader;
 * BuildSeriesFormat reads the same kind of formulas back into cell ranges, filling a category
 * collection shared by all series and adding one format per call. HasDataReferences can be called
 * first so that ToCellRanges never looks up a sheet that does not exist.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;
using System;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Holds a workbook reader with the chart's category and series-format collections; both
/// collections are created empty in each constructor and filled only by BuildSeriesFormat.
/// </summary>
internal class ChartDataSource {
    /// <summary>
    /// Passed to every category, format and collection this class creates, so they all share one
    /// owner.
    /// </summary>
    internal ChartDataWriter Owner;
    /// <summary>
    /// Replaced wholesale by LoadFromStream; categories already built keep the cells they were made
    /// from.
    /// </summary>
    internal PresentationReader Workbook;
    private ChartSeriesFormatCollection seriesFormats;
    /// <summary>
    /// Shared by all series: BuildSeriesFormat fills it only while it is empty, so the first series
    /// with a category source supplies the categories.
    /// </summary>
    private ChartCategoryCollection categories;

    /// <summary>
    /// Loads the resource's bytes from the presentation's archive before wrapping them in a stream,
    /// because resource.Data is read only after LoadData has run.
    /// </summary>
    internal ChartDataSource(ChartDataWriter owner, CachedResource resource) {
        Owner = owner;
        resource.LoadData(Owner.Presentation.DocumentContext.ResourceManager.Archive);
        MemoryStream stream = new MemoryStream(resource.Data);
        Workbook = new PresentationReader(stream);
        categories = new ChartCategoryCollection(owner);
        seriesFormats = new ChartSeriesFormatCollection(owner);
    }

    /// <summary>
    /// Wraps a reader that is already open; nothing is loaded or copied.
    /// </summary>
    internal ChartDataSource(ChartDataWriter owner, PresentationReader reader) {
        Workbook = reader;
        Owner = owner;
        categories = new ChartCategoryCollection(owner);
        seriesFormats = new ChartSeriesFormatCollection(owner);
    }

    /// <summary>
    /// Writes each series' cached values into the cells its formulas name and returns the same
    /// reader it was given, now changed; sheets named in formulas but absent are created.
    /// </summary>
    internal static PresentationReader LoadSeriesData(ChartPartBase chart, PresentationReader reader) {
        PresentationReader result = reader;
        foreach (AnimationNodeBase series in chart.Series) {
            if (series.TimingWriter != null && series.TimingWriter.NameReference != null) {
                // Each parsed group is an object array of sheet name, row list, column list and a
                // row count, in that order.
                ArrayList nameRanges = ParseRangeFormula(series.TimingWriter.NameReference.Formula.InnerText);
                foreach (object range in nameRanges) {
                    WorksheetPart sheet = GetOrCreateSheet(result, (string)((object[])range)[0]);
                    int row = (int)((ArrayList)((object[])range)[1])[0];
                    int column = (int)((ArrayList)((object[])range)[2])[0];
                    Cell2 cell = sheet.Content()[row, column];
                    // Only the first cell of the first range gets the cached name; the break
                    // leaves the range loop once a name has been written.
                    if (series.TimingWriter.NameReference.StringCache.Points.Count > 0) {
                        string name = ((CellNode)series.TimingWriter.NameReference.StringCache.Points[0]).Value.InnerText;
                        cell.SetText(name);
                        break;
                    }
                }
            }

            DataLabelSerializer categorySource = series.CategorySource();
            if (categorySource != null) {
                string categoryFormula = categorySource.GetTextValue();
                if (categoryFormula == "") {
                    throw new ProcessingException(AnimationEffectCollection.b("", 12));
                }
                ArrayList categoryRanges = ParseRangeFormula(categoryFormula);
                // Categories must resolve to exactly one sheet/range group, because rows and
                // columns are read from that single group below.
                if (categoryRanges.Count != 1) {
                    throw new ProcessingException(AnimationEffectCollection.b("", 12));
                }
                object categoryRange = categoryRanges[0];
                WorksheetPart sheet = GetOrCreateSheet(result, (string)((object[])categoryRange)[0]);
                ArrayList rows = (ArrayList)((object[])categoryRange)[1];
                ArrayList columns = (ArrayList)((object[])categoryRange)[2];
                int levelCount = 1;
                if (categorySource.Paragraph != null && categorySource.Paragraph.MultiLevelCache != null) {
                    levelCount = categorySource.Paragraph.MultiLevelCache.Levels.Count;
                }
                // With a multi-level cache the cells are split evenly between levels, e.g. 6 cells
                // and 2 levels give 3 cells per level.
                int pointsPerLevel = rows.Count / levelCount;
                for (int index = 0; index < rows.Count; index++) {
                    Cell2 cell = sheet.Content()[(int)rows[index], (int)columns[index]];
                    // A string cache takes precedence; otherwise a number cache is used only while
                    // it still has a point at this position.
                    if (categorySource.Parameter != null) {
                        string text = ((CellNode)categorySource.Parameter.StringCache.Points[index]).Value.InnerText;
                        cell.SetText(text);
                    } else if (categorySource.Break != null && index + 1 <= categorySource.Break.NumberCache.Points.Count) {
                        string value = ((AttributeSerializer)categorySource.Break.NumberCache.Points[index]).ChildElement.InnerText;
                        try {
                            cell.SetNumber(double.Parse(value, CultureInfo.InvariantCulture));
                        } catch (Exception ex) {
                            GraphicsUtils.LogException(ex);
                            cell.SetText(value);
                        }
                    }
                    // The level label, when present, overwrites whatever the string or number
                    // cache wrote; e.g. with 3 cells per level, index 4 is level 1 and matches the
                    // point whose Index is 1.
                    if (categorySource.Paragraph != null) {
                        int level = index / pointsPerLevel;
                        ColorItem levelItem = (ColorItem)categorySource.Paragraph.MultiLevelCache.Levels[level];
                        foreach (CellNode point in levelItem.Points) {
                            if (point.Index == index - level * pointsPerLevel) {
                                cell.SetText(point.Value.InnerText);
                                break;
                            }
                        }
                    }
                }
            }

            ChartElementNode values = series.EnterEffect();
            if (values != null) {
                string valueFormula = values.GetFormula();
                if (valueFormula == "") {
                    throw new ProcessingException(AnimationEffectCollection.b("", 12));
                }
                ArrayList valueRanges = ParseRangeFormula(valueFormula);
                foreach (object range in valueRanges) {
                    WorksheetPart sheet = GetOrCreateSheet(result, (string)((object[])range)[0]);
                    ArrayList rows = (ArrayList)((object[])range)[1];
                    ArrayList columns = (ArrayList)((object[])range)[2];
                    // The index restarts at 0 for each range, so points are matched by position
                    // within the range, not across the whole formula; cells without a point of
                    // that Index are left unchanged.
                    for (int index = 0; index < rows.Count; index++) {
                        Cell2 cell = sheet.Content()[(int)rows[index], (int)columns[index]];
                        foreach (AttributeSerializer point in values.NumberReference.NumberCache.Points) {
                            if (point.Index == index) {
                                cell.SetNumber(double.Parse(point.ChildElement.InnerText, CultureInfo.InvariantCulture));
                                break;
                            }
                        }
                    }
                }
            }

            WriteNumberCache(result, series.AlternateValues());
            WriteNumberCache(result, series.EmphasisEffect());
            WriteNumberCache(result, series.ExtraValues());
        }

        // Requires the workbook to hold at least one sheet and passes false to IsHidden on the
        // first entry.
        result.Entries()[0].IsHidden(false);
        return result;
    }

    /// <summary>
    /// Unlike the value cache above, points are taken by list position rather than by their Index,
    /// so the cache must have at least as many points as the range has cells.
    /// </summary>
    private static void WriteNumberCache(PresentationReader reader, ChartElementNode node) {
        // Series without this kind of data pass null and are skipped.
        if (node == null) {
            return;
        }
        string formula = node.GetFormula();
        if (formula == "") {
            throw new ProcessingException(AnimationEffectCollection.b("", 12));
        }
        ArrayList ranges = ParseRangeFormula(formula);
        foreach (object range in ranges) {
            WorksheetPart sheet = GetOrCreateSheet(reader, (string)((object[])range)[0]);
            ArrayList rows = (ArrayList)((object[])range)[1];
            ArrayList columns = (ArrayList)((object[])range)[2];
            for (int index = 0; index < rows.Count; index++) {
                Cell2 cell = sheet.Content()[(int)rows[index], (int)columns[index]];
                if (node.NumberReference != null && node.NumberReference.NumberCache.Points.Count > 0) {
                    string value = ((AttributeSerializer)node.NumberReference.NumberCache.Points[index]).ChildElement.InnerText;
                    cell.SetNumber(double.Parse(value, CultureInfo.InvariantCulture));
                }
            }
        }
    }

    /// <summary>
    /// Sheet names are used exactly as they come out of the formula, so a name that differs from an
    /// existing sheet's gives a new sheet.
    /// </summary>
    private static WorksheetPart GetOrCreateSheet(PresentationReader reader, string name) {
        NodeCollection sheets = reader.Entries();
        WorksheetPart sheet = sheets.FindItem(name);
        if (sheet == null) {
            sheet = sheets.CreateItem(name);
        }
        return sheet;
    }

    /// <summary>
    /// Turns one reference into zero-based column and row, adding into the column value passed in,
    /// so callers must pass 0. The reference is expected in the form with '$' before both the
    /// letters and the digits, so parts[0] holds the column letters and parts[1] the row number.
    /// </summary>
    private static void ParseCellReference(string reference, ref int column, ref int row) {
        string upper = reference.ToUpper();
        char[] separators = new char[1] { '$' };
        string[] parts = upper.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        string letters = AnimationEffectCollection.b("", 13);
        // Reads the letters as a base-N number with digits from 1 to N, where N is the letter
        // string's length: two letters at positions p0 and p1 give N*(p0+1) + (p1+1), and the
        // decrement below makes it zero-based.
        for (int x = 0; x < parts[0].Length; x++) {
            column = (int)(column + (Math.Pow(letters.Length, parts[0].Length - x - 1) * (letters.IndexOf(parts[0][x]) + 1)));
        }
        column--;
        // e.g. a row part of "2" gives row 1.
        row = int.Parse(parts[1]) - 1;
    }

    /// <summary>
    /// Splits on ',' and ';' so each part is one sheet!cell or sheet!cell:cell reference, then
    /// groups the results per part into {sheet, rows, columns, rowCount}.
    /// </summary>
    private static ArrayList ParseRangeFormula(string formula)
    {
        ArrayList items = new ArrayList();
        char[] separators = new char[2] { ',', ';' };
        string[] parts = formula.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        int rowCount = 1;
        for (int partIndex = 0; partIndex < parts.Length; partIndex++) {
            string part = parts[partIndex];
            string text = part.Replace(AnimationEffectCollection.b("", 15), "");
            text = text.Replace(AnimationEffectCollection.b("", 15), "");
            if (text.IndexOf(AnimationEffectCollection.b("", 15)) > -1
                && text.IndexOf(AnimationEffectCollection.b("", 15)) > text.IndexOf(AnimationEffectCollection.b("", 15))) {
                text = text.Remove(text.IndexOf(AnimationEffectCollection.b("", 15)), text.IndexOf(AnimationEffectCollection.b("", 15)) - text.IndexOf(AnimationEffectCollection.b("", 15)) + 1);
            }

            char[] sheetSeparator = new char[1] { '!' };
            string[] sheetAndRange = text.Split(sheetSeparator, StringSplitOptions.RemoveEmptyEntries);
            // The text before '!' becomes the sheet name; a string entry in items marks the start
            // of a new group in the pass below.
            items.Add(sheetAndRange[0]);
            char[] rangeSeparator = new char[1] { ':' };
            string[] corners = sheetAndRange[1].Split(rangeSeparator, StringSplitOptions.RemoveEmptyEntries);
            // A single cell adds one column/row pair; a two-corner range adds one pair per cell,
            // row by row.
            if (corners.Length <= 1) {
                int column = 0;
                int row = 0;
                ParseCellReference(sheetAndRange[1], ref column, ref row);
                items.Add(column);
                items.Add(row);
            }
            else {
                int firstColumn = 0;
                int firstRow = 0;
                int lastColumn = 0;
                int lastRow = 0;
                ParseCellReference(corners[0], ref firstColumn, ref firstRow);
                ParseCellReference(corners[1], ref lastColumn, ref lastRow);
                int columnCount = (lastColumn - firstColumn) + 1;
                int rows = (lastRow - firstRow) + 1;
                // Only the last multi-cell range's row count survives, and every group gets that
                // same value, or 1 if no part was a range.
                rowCount = rows;
                // e.g. corners at rows 1 and 2 and two columns emit (c,1),(c+1,1),(c,2),(c+1,2),
                // giving rows [1,1,2,2] and columns [c,c+1,c,c+1].
                for (int rowOffset = 0; rowOffset < rows; rowOffset++) {
                    for (int columnOffset = 0; columnOffset < columnCount; columnOffset++) {
                        items.Add(firstColumn + columnOffset);
                        items.Add(firstRow + rowOffset);
                    }
                }
            }
        }

        ArrayList result = new ArrayList();
        object[] current = null;
        // The pair counter is not reset per group; this works because each part adds an even
        // number of integers, so even positions are always columns and odd ones rows.
        int position = 0;
        foreach (object item in items) {
            if (item is string) {
                object[] group = new object[4] { (string)item, new ArrayList(), new ArrayList(), rowCount };
                current = group;
                result.Add(current);
            }
            else {
                if (position % 2 == 0) {
                    ((ArrayList)current[2]).Add((int)item);
                }
                else {
                    ((ArrayList)current[1]).Add((int)item);
                }
                position++;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds one CellRange per non-blank cell in the groups' order; the sheet must exist, which
    /// HasDataReferences checks beforehand.
    /// </summary>
    internal CellRanges ToCellRanges(ArrayList ranges) {
        CellRanges cellRanges = new CellRanges();
        foreach (object range in ranges) {
            string sheetName = (string)((object[])range)[0];
            int count = ((ArrayList)((object[])range)[1]).Count;
            for (int index = 0; index < count; index++) {
                int row = (int)((ArrayList)((object[])range)[1])[index];
                int column = (int)((ArrayList)((object[])range)[2])[index];
                WorksheetPart sheet = Workbook.Entries().FindItem(sheetName);
                Cell2 cell = sheet.Content()[row, column];
                if (cell.IsBlank()) {
                    continue;
                }

                cellRanges.Add(new CellRange(cell));
            }
        }
        return cellRanges;
    }

    /// <summary>
    /// Returns true on an empty list, since no sheet is looked up.
    /// </summary>
    private bool SheetsExist(ArrayList ranges) {
        foreach (object range in ranges) {
            string sheetName = (string)((object[])range)[0];
            if (Workbook.Entries().FindItem(sheetName) == null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks that the sheets named by the series name, its categories (only while no categories
    /// are loaded yet), its values and its EmphasisEffect formula all exist. An empty formula
    /// throws instead of returning false.
    /// </summary>
    internal bool HasDataReferences(AnimationNodeBase series) {
        if (series.TimingWriter != null && series.TimingWriter.NameReference != null) {
            if (!SheetsExist(ParseRangeFormula(series.TimingWriter.NameReference.Formula.InnerText))) {
                return false;
            }
        }

        DataLabelSerializer categorySource = series.CategorySource();
        if (categorySource != null && categories.Count == 0) {
            string categoryFormula = categorySource.GetTextValue();
            if (categoryFormula == "") {
                throw new ProcessingException(AnimationEffectCollection.b("", 4));
            }
            if (!SheetsExist(ParseRangeFormula(categoryFormula))) {
                return false;
            }
        }

        ChartElementNode values = series.EnterEffect();
        if (values != null) {
            string valueFormula = values.GetFormula();
            if (valueFormula == "") {
                throw new ProcessingException(AnimationEffectCollection.b("", 4));
            }
            if (!SheetsExist(ParseRangeFormula(valueFormula))) {
                return false;
            }
        }

        ChartElementNode otherValues = series.EmphasisEffect();
        if (otherValues != null) {
            string otherFormula = otherValues.GetFormula();
            if (otherFormula == "") {
                throw new ProcessingException(AnimationEffectCollection.b("", 4));
            }
            if (!SheetsExist(ParseRangeFormula(otherFormula))) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds one series format from the workbook cells the series' formulas point to and adds it
    /// to seriesFormats; categories are read only for the first qualifying series.
    /// </summary>
    internal void BuildSeriesFormat(AnimationNodeBase series, ChartType chartType) {
        ChartSeriesDataFormat format = new ChartSeriesDataFormat(Owner, series, chartType);
        ArrayList ranges;
        // Without a name reference, the value formula's cells serve as the name ranges; with
        // neither, the name ranges are empty.
        if (series.TimingWriter != null && series.TimingWriter.NameReference != null) {
            ranges = ParseRangeFormula(series.TimingWriter.NameReference.Formula.InnerText);
        }
        else if (series.EnterEffect() != null) {
            ranges = ParseRangeFormula(series.EnterEffect().GetFormula());
        }
        else {
            ranges = new ArrayList();
        }
        format.NameRanges = this.ToCellRanges(ranges);

        DataLabelSerializer categorySource = series.CategorySource();
        if (categorySource != null && categories.Count == 0) {
            string categoryFormula = categorySource.GetTextValue();
            if (categoryFormula == "") {
                throw new ProcessingException(AnimationEffectCollection.b("", 7));
            }
            // The collection's level count comes from the category source, while each cell's level
            // below comes from the parsed row count.
            categories.LevelCount = categorySource.ItemCount();
            ranges = ParseRangeFormula(categoryFormula);
            foreach (object range in ranges) {
                string sheetName = (string)((object[])range)[0];
                int count = ((ArrayList)((object[])range)[1]).Count;
                int levelCount = (int)((object[])range)[3];
                // Row count acts as the level count, e.g. a 3-row, 2-column range has 6 cells, 2
                // per level, so indexes 0..5 map to levels 0,0,1,1,2,2.
                int pointsPerLevel = count / levelCount;
                for (int index = 0; index < count; index++) {
                    int row = (int)((ArrayList)((object[])range)[1])[index];
                    int column = (int)((ArrayList)((object[])range)[2])[index];
                    WorksheetPart sheet = Workbook.Entries().FindItem(sheetName);
                    Cell2 cell = sheet.Content()[row, column];
                    // Blank cells are skipped but still count toward the index, so levels stay
                    // tied to cell position.
                    if (cell.IsBlank()) {
                        continue;
                    }
                    ChartCategory category = new ChartCategory(Owner);
                    category.InternalCell = cell;
                    category.Level = index / pointsPerLevel;
                    categories.AddCategory(category);
                }
            }
        }

        ChartElementNode values = series.EnterEffect();
        if (values != null) {
            string valueFormula = values.GetFormula();
            if (valueFormula == "") {
                throw new ProcessingException(AnimationEffectCollection.b("", 7));
            }
            ranges = ParseRangeFormula(valueFormula);
            format.ValueRanges = this.ToCellRanges(ranges);
            // The cache's format code is copied only when present; otherwise the format keeps
            // whatever NumberFormat it starts with.
            if (values.NumberReference.NumberCache.FormatCode != null) {
                format.NumberFormat = values.NumberReference.NumberCache.FormatCode.InnerText;
            }
            format.ValueRanges.Owner = Owner;
        }

        // Scatter and bubble types carry separate X and Y value ranges, and bubble types also
        // carry bubble sizes.
        if (chartType == ChartType.Bubble
            || chartType == ChartType.Bubble3D
            || chartType == ChartType.ScatterMarkers
            || chartType == ChartType.ScatterSmoothLinesAndMarkers
            || chartType == ChartType.ScatterSmoothLines
            || chartType == ChartType.ScatterStraightLines
            || chartType == ChartType.ScatterStraightLinesAndMarkers) {
            ChartElementNode xValues = null;
            ChartElementNode yValues = null;
            ChartElementNode bubbleSizes = null;
            if (chartType == ChartType.Bubble3D || chartType == ChartType.Bubble) {
                // These casts throw if the series object is not of the type expected for the chart
                // type.
                BuildListElement bubbleSeries = (BuildListElement)series;
                xValues = bubbleSeries.ActionEffect;
                yValues = bubbleSeries.EndEffect;
                bubbleSizes = bubbleSeries.StartEffect;
            }
            else {
                AnimationEffectNode scatterSeries = (AnimationEffectNode)series;
                xValues = scatterSeries.EntranceEffect;
                yValues = scatterSeries.EmphasisTimeline;
            }

            if (xValues != null) {
                string xFormula = xValues.GetFormula();
                if (xFormula == "") {
                    throw new ProcessingException(AnimationEffectCollection.b("", 7));
                }
                ranges = ParseRangeFormula(xFormula);
                format.XValueRanges = this.ToCellRanges(ranges);
                format.XValueRanges.Owner = Owner;
            }
            if (yValues != null) {
                string yFormula = yValues.GetFormula();
                if (yFormula == "") {
                    throw new ProcessingException(AnimationEffectCollection.b("", 7));
                }
                ranges = ParseRangeFormula(yFormula);
                format.YValueRanges = this.ToCellRanges(ranges);
                format.YValueRanges.Owner = Owner;
            }
            if (bubbleSizes != null) {
                string sizeFormula = bubbleSizes.GetFormula();
                if (sizeFormula == "") {
                    throw new ProcessingException(AnimationEffectCollection.b("", 7));
                }
                ranges = ParseRangeFormula(sizeFormula);
                format.BubbleSizeRanges = this.ToCellRanges(ranges);
                format.BubbleSizeRanges.Owner = Owner;
            }
        }

        // Only marker-bearing line, radar and scatter types record the axis identifier and marker
        // style.
        if (chartType == ChartType.LineMarkers
            || chartType == ChartType.LineMarkers100PercentStacked
            || chartType == ChartType.RadarMarkers
            || chartType == ChartType.ScatterMarkers
            || chartType == ChartType.ScatterSmoothLinesAndMarkers
            || chartType == ChartType.ScatterStraightLinesAndMarkers
            || chartType == ChartType.LineMarkersStacked) {
            BarSerializer descriptor = series.Descriptor();
            if (descriptor != null) {
                format.AxisIdentifier = descriptor.AxisId;
            }
            MarkerProperties marker = series.PresetInfo();
            if (marker != null) {
                format.MarkerStyle = marker.Style;
            }
        }

        // An exact type match, so subclasses of ChartSeriesGroup are not given a group name.
        if (series.GetType() == typeof(ChartSeriesGroup)) {
            ChartSeriesGroup group = (ChartSeriesGroup)series;
            if (group.GroupInfo != null) {
                format.GroupName = group.GroupInfo.Name;
            }
        }

        seriesFormats.AddFormat(format);
    }

    public IEnumerator EnumerateSeriesFormats() {
        return seriesFormats.GetEnumerator();
    }

    /// <summary>
    /// Each call returns a new accessor over the current workbook.
    /// </summary>
    internal ChartDataAccessor GetWorkbookView() {
        return new ChartDataAccessor(Workbook);
    }

    public ChartSeriesFormatCollection GetSeriesFormats() {
        return seriesFormats;
    }

    public ChartCategoryCollection GetCategories() {
        return categories;
    }

    /// <summary>
    /// Hands a new empty stream to Workbook.Load and rewinds it to 0 so the caller reads from the
    /// start; returns null when there is no workbook.
    /// </summary>
    public MemoryStream SaveToStream() {
        if (Workbook != null) {
            MemoryStream stream = new MemoryStream();
            Workbook.Load(stream);
            stream.Position = 0L;
            return stream;
        }
        return null;
    }

    /// <summary>
    /// A null stream leaves the current workbook in place; existing categories and formats are not
    /// rebuilt.
    /// </summary>
    public void LoadFromStream(MemoryStream stream) {
        if (stream != null) {
            Workbook = new PresentationReader(stream);
        }
    }
}
