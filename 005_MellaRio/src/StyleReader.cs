/// <summary>
/// Builds a chart on a workbook sheet from an XML description stored as an entry in the package
/// that referenceTables exposes. ReadStyleNodes is the entry point: it reads the current reader
/// element's attributes, creates the chart at the given row and column, and loads the referenced
/// entry as an XmlDocument. It first fills the shared `styles` table from that document's style
/// elements, then walks the chart elements. The walk runs ReadChartElements, ReadChartNodes,
/// ReadPlotArea, then ReadSeries with ReadAxes, ReadAxisTitle and ReadSeriesPoints; each looks up
/// CellFormat12 entries in `styles` by name, so ReadStyles must finish before the walk starts. The
/// remaining helpers turn lengths, angles, colors, ranges and type names into chart values; several
/// lookup dictionaries are built on first use and kept in static LookupTables fields.
/// </summary>
internal class StyleReader {
    /// <summary>
    /// Supplies Workbook, whose afnh() result feeds size conversions, series creation and
    /// IsExternalReference, and ayry, the RecordTable that GetEntryStream opens entries from.
    /// </summary>
    private ReferenceTables referenceTables;
    /// <summary>
    /// Maps a style name to the CellFormat12 that ReadStyleProperties built for it; ReadStyles
    /// clears and refills it for each chart read. The Hashtable indexer gives null for a name that
    /// is absent, and the readers cast that null straight to CellFormat12.
    /// </summary>
    private System.Collections.Hashtable styles;
    internal StyleReader(ReferenceTables tables) {
        referenceTables = tables;
        // The table stays empty until ReadStyleNodes reaches ReadStyles, so no chart reader should
        // run before that.
        styles = new System.Collections.Hashtable();
    }
    /// <summary>
    /// Reads one chart-bearing element at the reader's position; row and column fix where the chart
    /// is anchored and attributes holds the element's attributes already gathered by the caller.
    /// When the element has no attributes nothing is built, but the reader is still advanced past
    /// the element by the Skip at the end.
    /// </summary>
    internal void ReadStyleNodes(Workbook2 workbook, int row, int column, System.Collections.Hashtable attributes, System.Xml.XmlTextReader reader) {
        if (reader.HasAttributes) {
            // Collects the one attribute this method cares about; ValueConverter.abxi converts its
            // text and yus stores it, and yur() later hands back the value used to name the
            // package entry.
            CellFormat12 format = new CellFormat12();
            // Every attribute is visited, so if the matching name appears more than once, the last
            // one's value is the one kept.
            while (reader.MoveToNextAttribute()) {
                // The attribute name is lower-cased before comparing, so the match ignores the
                // case of the name in the XML.
                if (reader.LocalName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.yus(ValueConverter.abxi(reader.Value));
                }
            }
            // Moves the reader back from the last attribute to the element itself, so the Skip
            // below moves past the whole element and its children rather than starting from an
            // attribute node.
            reader.MoveToElement();
            // The chart is created from the caller's attributes hashtable and the format filled
            // above, not from the reader.
            SheetContext2 chart = this.CreateChart(workbook, attributes, format, row, column);
            // Sets rnu to false by default; ReadPlotArea switches it to true only when it meets
            // the element that calls ParseLegendPosition.
            chart.rnu(false);
            // The entry name is yur() followed by a fixed suffix; GetEntryStream yields null when
            // no such entry exists, and that null is passed on to ElementChecker.baxl unchanged.
            System.IO.Stream stream = this.GetEntryStream(format.yur() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            System.Xml.XmlDocument xmlDocument = ElementChecker.baxl(stream);
            // Style elements are gathered first, because every later chart reader looks its style
            // names up in `styles`.
            System.Xml.XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            // Replaces the contents of `styles` with this document's styles, so names from an
            // earlier chart do not carry over.
            this.ReadStyles(elementsByTagName);
            // The second element list holds the chart content proper; it is read only after the
            // style table is ready.
            System.Xml.XmlNodeList elementsByTagName2 = xmlDocument.GetElementsByTagName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            this.ReadChartElements(elementsByTagName2, chart);
        }
        // Runs whether or not a chart was built, leaving the reader on the node after this element
        // so the caller's loop can continue.
        reader.Skip();
    }
    /// <summary>
    /// Converts a length string to an int by checking for three markers in order; the first marker
    /// found decides the scale. With the first marker the last two characters are dropped and the
    /// number is multiplied by 96/72: for "9" plus a two-character marker, 9*96/72 = 12, and 12.005
    /// truncates to 12. The 0.005 lifts results such as 11.9999 from floating-point error back to
    /// 12 before truncation. IndexOf is used rather than EndsWith, so a marker anywhere in the text
    /// counts, yet the final two characters are always the ones removed.
    /// </summary>
    public static int ParseDimension(string value) {
        // Fails the test only when the first marker is absent; when it is present the bottom
        // branch applies the 96/72 scale.
        if (value.ToLower().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) <= -1) {
            // Second marker: the value without its last two characters is multiplied by 96, so 1.5
            // gives 144 and 0.25 gives 24.
            if (value.ToLower().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) <= -1) {
                // Third marker: the number is only stripped of two characters and truncated, so
                // "10.8" plus marker gives 10; with none of the markers the whole string is parsed
                // and truncated. double.Parse uses the current culture and throws FormatException
                // on text that is not a number.
                if (value.ToLower().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) <= -1)
                    return (int)double.Parse(value);
                else
                    return (int)double.Parse(value.Substring(0, value.Length - 2));
            } else
                return (int)(double.Parse(value.Substring(0, value.Length - 2)) * 96);
        } else
            return (int)(double.Parse(value.Substring(0, value.Length - 2)) * 96 / 72 + 0.005);
    }
    /// <summary>
    /// Creates the chart object and sets its placement. Four attributes are parsed with
    /// ParseDimension and must all be present, since ToString() is called on each lookup result. A
    /// fifth attribute decides between two creation paths: without it the chart is placed by its
    /// four sizes alone; with it, the text after its last separator is parsed as a cell address and
    /// the chart spans from (row, column) to that address. Both paths finish with the same fru
    /// call.
    /// </summary>
    private SheetContext2 CreateChart(Workbook2 workbook, System.Collections.Hashtable attributes, CellFormat12 format, int row, int column) {
        int num1 = -1;
        int num2 = -1;
        // GetAfterLastSeparator returns null when the attribute is missing, and that null selects
        // the size-only path below.
        string s = this.GetAfterLastSeparator((string)attributes[(object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)]);
        // The four dimension values are later passed to fru in the order 2, 1, 4, 3 around row and
        // column, so they are not interchangeable.
        int unitValue1 = StyleReader.ParseDimension(attributes[(object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)].ToString());
        int unitValue2 = StyleReader.ParseDimension(attributes[(object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)].ToString());
        int unitValue3 = StyleReader.ParseDimension(attributes[(object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)].ToString());
        int unitValue4 = StyleReader.ParseDimension(attributes[(object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)].ToString());
        int child;
        // Size-only placement: amml is called once with the format and four sizes to get an index,
        // then again with that index to get the SheetContext2.
        if (s == null) {
            child = workbook.lnt().amml(format.yut(), unitValue1, unitValue2, unitValue3, unitValue4);
            SheetContext2 chart = workbook.lnt().amml(child);
            // Argument order is row, second value, column, first value, fourth value, third value;
            // the other branch repeats this exact order, so the two must be changed together.
            chart.rnn().fru(row, unitValue2, column, unitValue1, unitValue4, unitValue3);
            return chart;
        }
        // AddressParser.avfc fills num1 and num2 from the address text; those two numbers are the
        // far corner passed to ammm.
        AddressParser.avfc(s, out num1, out num2);
        // ammm takes the anchor row and column plus the parsed corner and returns an index that
        // amml turns into the chart.
        child = workbook.lnt().ammm(format.yut(), row, column, num1, num2);
        SheetContext2 chart2 = workbook.lnt().amml(child);
        chart2.rnn().fru(row, unitValue2, column, unitValue1, unitValue4, unitValue3);
        return chart2;
    }
    /// <summary>
    /// Looks one level inside each given element and passes the children of every child element
    /// whose local name matches a fixed name to ReadChartNodes. Text nodes are skipped; matching
    /// children are handled in document order, each against the same chart.
    /// </summary>
    private void ReadChartElements(System.Xml.XmlNodeList nodes, SheetContext2 chart) {
        for (int index1 = 0; index1 < nodes.Count; ++index1) {
            // The cast to XmlElement means every node in the list must be an element, which holds
            // for a list from GetElementsByTagName.
            System.Xml.XmlNodeList childNodes = ((System.Xml.XmlElement)nodes[index1]).ChildNodes;
            for (int index2 = 0; index2 < childNodes.Count; ++index2) {
                object o = childNodes[index2];
                // The is-XmlText test runs first so that text nodes never reach the `as` cast and
                // LocalName access.
                if (!(o is System.Xml.XmlText) && (o as System.Xml.XmlElement).LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    this.ReadChartNodes((o as System.Xml.XmlElement).ChildNodes, chart);
            }
        }
    }
    /// <summary>
    /// Handles the chart-body element: it sets the chart type from a class attribute, two sizes, a
    /// background color, and then reads the plot area from the element's children. Only elements
    /// with the matching name are handled; text and other elements are passed over.
    /// </summary>
    private void ReadChartNodes(System.Xml.XmlNodeList nodes, SheetContext2 chart) {
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (!(o is System.Xml.XmlText)) {
                System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)o;
                string localName = xmlElement.LocalName;
                // Only this element name leads to chart setup; other child elements at this level
                // are ignored.
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                    string s1 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                    // When the class attribute equals this fixed value the method returns at once,
                    // so neither the sizes and color here nor any later nodes in this list are
                    // processed.
                    if (s1 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                        return;
                    // ParseChartClass maps the class text to a TokenKind2, falling back to Kind14
                    // for unknown or null text; ReadPlotArea may refine this type later.
                    chart.rnj(this.ParseChartClass(s1));
                    // The length is truncated to an int and widened back to double, so "12.7"
                    // becomes 12.0 before fuh receives it; fsz below is set the same way from
                    // another attribute.
                    chart.rnn().fuh((double)(int)this.ParseLength(ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))));
                    chart.rnn().fsz((double)(int)this.ParseLength(ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))));
                    string str = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                    // The background is set only when the element names a style, and that name
                    // must exist in `styles`, since yuu() is called on the result.
                    if (!this.IsNullOrEmpty(str)) {
                        CellFormat12 style = (CellFormat12)this.styles[(object)str];
                        System.Drawing.Color color = style.yuu();
                        // ParseColor returns Color.Empty when no color was given, so a style
                        // without a color leaves the background White rather than unset.
                        if (color.IsEmpty)
                            chart.ros().rjq().oqh(System.Drawing.Color.White);
                        else
                            chart.ros().rjq().oqh(style.yuu());
                    }
                    // Runs after the type and sizes are set, since position conversions in
                    // ReadPlotArea divide by the chart's size from fut() and fuz().
                    this.ReadPlotArea(xmlElement.ChildNodes, chart);
                }
            }
        }
    }
    /// <summary>
    /// Visits the plot-area children and handles three element names. The first sets the chart
    /// title's style, rotation, position and text; the second sets legend position and offset and
    /// turns rnu on; the third sets the plot area's bounds and name, adjusts the chart type from
    /// its style and then reads series. Each position goes through ParseLength, ValueConverter.abxj
    /// and ToChartX or ToChartY, so it ends up on the 0–4000 scale of the chart's size.
    /// </summary>
    private void ReadPlotArea(System.Xml.XmlNodeList nodes, SheetContext2 chart) {
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (o is System.Xml.XmlText)
                continue;
            System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)o;
            string localName = xmlElement.LocalName;
            // Title element; its style is optional, and title text is read by ReadTitle even when
            // no style is named.
            if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                string styleName = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                if (!this.IsNullOrEmpty(styleName)) {
                    CellFormat12 titleStyle = (CellFormat12)this.styles[(object)styleName];
                    // The title style may be missing from `styles`, so both uses are guarded by a
                    // null check.
                    if (titleStyle != null)
                        chart.rop().__n2c624232cdd221771294dfbb().xpo(titleStyle.yvh());
                    // yvc() holds a rotation text; NormalizeAngle folds it into the range the
                    // title takes, such as 120 becoming 60.
                    if (titleStyle != null && !this.IsNullOrEmpty(titleStyle.yvc()))
                        chart.rop().adwo(this.NormalizeAngle(titleStyle.yvc()));
                    // Left offset, converted through the length helpers and ToChartX; for an abxj
                    // result of 500 on a chart whose fut() is 2000, the title x becomes 1000.
                    string left = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    if (!this.IsNullOrEmpty(left))
                        chart.rop().__n4e07408562bedb8b60ce05c1((int)this.ToChartX(chart, ValueConverter.abxj(this.ParseLength(left))));
                    // Top offset, scaled against chart height via ToChartY in the same way.
                    string top = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    if (!this.IsNullOrEmpty(top))
                        chart.rop().rjw((int)this.ToChartY(chart, ValueConverter.abxj(this.ParseLength(top))));
                }
                // Reads the title text after the style, so text is set whether or not a style was
                // found.
                this.ReadTitle(xmlElement.ChildNodes, chart);
            } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                // Legend element; the position and both offsets are each applied only when
                // present.
                string position = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                if (!this.IsNullOrEmpty(position))
                    chart.rnt().abbg(this.ParseLegendPosition(position));
                string left = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                if (!this.IsNullOrEmpty(left))
                    chart.rnt().__n4e07408562bedb8b60ce05c1((int)this.ToChartX(chart, ValueConverter.abxj(this.ParseLength(left))));
                string top = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                if (!this.IsNullOrEmpty(top))
                    chart.rnt().rjw((int)this.ToChartY(chart, ValueConverter.abxj(this.ParseLength(top))));
                // Marks that this element was present; ReadStyleNodes set it to false before the
                // walk.
                chart.rnu(true);
            } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                // Plot-area element; the style name, data range and labels flag read here are
                // needed later by ReadSeries.
                string styleName = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                // ConvertRange rewrites the range text into the form the chart code uses, and
                // ReadSeries splits it into per-row series when a series has no range of its own.
                string cellRange = this.ConvertRange(ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)));
                string labels = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                string left = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                if (!this.IsNullOrEmpty(left))
                    chart.ror().__n4e07408562bedb8b60ce05c1((int)this.ToChartX(chart, ValueConverter.abxj(this.ParseLength(left))));
                string top = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                if (!this.IsNullOrEmpty(top))
                    chart.ror().rjw((int)this.ToChartY(chart, ValueConverter.abxj(this.ParseLength(top))));
                string right = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                // Width is right minus left before conversion: left 1 and right 5 give 4, which
                // then goes through abxj and ToChartX. Unlike the guarded reads above, right and
                // left are both parsed here without a check, so both attributes must be present on
                // this element.
                chart.ror().__nef2d127de37b942baad06145((int)this.ToChartX(chart, ValueConverter.abxj(this.ParseLength(right) - this.ParseLength(left))));
                string bottom = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                // Height is bottom minus top, converted and scaled on the y axis in the same way
                // as the width.
                chart.ror().__ne7f6c011776e8db7cd330b54((int)this.ToChartY(chart, ValueConverter.abxj(this.ParseLength(bottom) - this.ParseLength(top))));
                string name = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                // The name is set whether or not it is null.
                chart.ror().abad(name);
                // Without a style name the loop moves on at once, so the type adjustment and
                // ReadSeries are skipped and this element's series are never read.
                if (this.IsNullOrEmpty(styleName))
                    continue;
                CellFormat12 plotStyle = (CellFormat12)this.styles[(object)styleName];
                // When yvi() is true the chart type moves to a variant: Kind37 to Kind43, Kind44
                // to Kind45, Kind0 to Kind3, and Kind14 to Kind9 or Kind18 depending on yux().
                // ResolveChartType makes the same switch per series using the flag that ReadSeries
                // stores in threeDimensional.
                if (plotStyle.yvi()) {
                    TokenKind2 chartType = chart.rom();
                    // This splits the types by TokenKind2's underlying values, so which group a
                    // type falls into depends on the enum's ordering; types not named in either
                    // group keep their value.
                    if (chartType > TokenKind2.Kind14) {
                        if (chartType == TokenKind2.Kind37)
                            chart.rnj(TokenKind2.Kind43);
                        else if (chartType == TokenKind2.Kind44)
                            chart.rnj(TokenKind2.Kind45);
                    } else if (chartType == TokenKind2.Kind0)
                        chart.rnj(TokenKind2.Kind3);
                    else if (chartType == TokenKind2.Kind14) {
                        // For Kind14, yux() picks Kind9 when true and Kind18 otherwise.
                        if (!plotStyle.yux())
                            chart.rnj(TokenKind2.Kind18);
                        else
                            chart.rnj(TokenKind2.Kind9);
                    }
                }
                // Runs right after the adjustment, whether yvi() was true or not.
                chart.rnj(plotStyle.yvj());
                // Series read here inherit this element's plot style, range and labels flag, which
                // SplitRange uses for series without a range.
                this.ReadSeries(xmlElement.ChildNodes, chart, plotStyle, cellRange, labels);
            }
        }
    }
    /// <summary>
    /// Scales a length to a share of 4000 across the chart width from fut(): 500 on a width of 2000
    /// gives 1000. The callers truncate the result to int.
    /// </summary>
    private double ToChartX(SheetContext2 chart, double value) {
        return value * 4000 / chart.rnn().fut();
    }
    /// <summary>
    /// Same scaling against the height from fuz(): 300 on a height of 1200 gives 1000.
    /// </summary>
    private double ToChartY(SheetContext2 chart, double value) {
        return value * 4000 / chart.rnn().fuz();
    }
    /// <summary>
    /// Sets the title text from every child element with the matching name; when there are several,
    /// the last one's InnerText is the one kept.
    /// </summary>
    private void ReadTitle(System.Xml.XmlNodeList nodes, SheetContext2 chart) {
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (!(o is System.Xml.XmlText)) {
                System.Xml.XmlElement xmlElement = o as System.Xml.XmlElement;
                if (xmlElement.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                    chart.rop().adwb = xmlElement.InnerText;
            }
        }
    }
    /// <summary>
    /// Reads the plot area's children, recognizing six element names through a lookup table but
    /// acting on three of them: axes (case 2), series (case 3) and a styled area (case 4). Each
    /// series becomes a WorksheetCell joined to a group with the same type and axis flag, with its
    /// range, label, style and points applied. After the loop the first categories found on any
    /// axis are set on the series collection, and rob is set to false.
    /// </summary>
    private void ReadSeries(System.Xml.XmlNodeList nodes, SheetContext2 chart, CellFormat12 plotStyle, string cellRange, string labels) {
        // Starts at -1 because it is pre-incremented for each series, so the first series gets
        // index 0 and also indexes into `ranges`.
        int seriesIndex = -1;
        // The plot style's yvi() flag is read once here and passed to ResolveChartType for every
        // series.
        bool threeDimensional = plotStyle.yvi();
        // Holds the first non-null categories value found on any axis; later axes do not replace
        // it.
        string categories = null;
        string axisCategories = null;
        // Filled at most once, on the first series that lacks its own range, and then shared by
        // all later series.
        string[] ranges = null;
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (o is System.Xml.XmlText)
                continue;
            System.Xml.XmlElement node = (System.Xml.XmlElement)o;
            string localName = node.LocalName;
            // The name table is built on first use and stored in a static field, so later calls on
            // any instance reuse it.
            if (LookupTables.bcwp == null) {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 5);
                LookupTables.bcwp = dictionary;
            }
            int kind;
            // Names not in the table are skipped; names that map to 0, 1 or 5 pass this check but
            // have no case below, so they are also ignored.
            if (!LookupTables.bcwp.TryGetValue(localName, out kind))
                continue;
            switch (kind) {
                // Axis element: its style is applied to one of four axes chosen by `dimension`,
                // and ReadAxes then handles titles, grid lines and categories for that axis.
                case 2: {
                    // Result is not used.
                    ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    string dimension = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    string axisStyleName = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    if (!this.IsNullOrEmpty(axisStyleName)) {
                        CellFormat12 axisStyle = (CellFormat12)this.styles[(object)axisStyleName];
                        // Each branch below applies the same five settings to a different axis:
                        // rot(), rou(), rox() or rov(). A dimension that matches none of the four
                        // applies no style.
                        if (axisStyle != null && dimension != null) {
                            if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                                // ared is called with two different values, yuv() and yvf(), which
                                // select different overloads of ared.
                                chart.rot().txm().ared(axisStyle.yuv());
                                chart.rot().txm().ared(axisStyle.yvf());
                                chart.rot().txz().akqu().xpo(axisStyle.yvh().xpw());
                                chart.rot().twt(axisStyle.yvs());
                                // The rotation is set only when yvc() is non-null;
                                // NormalizeAngleValue turns 270 into -90, unlike NormalizeAngle
                                // used for titles.
                                if (axisStyle.yvc() != null)
                                    chart.rot().txz().akqx(this.NormalizeAngleValue(axisStyle.yvc()));
                            } else if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                                chart.rou().txm().ared(axisStyle.yuv());
                                chart.rou().txm().ared(axisStyle.yvf());
                                chart.rou().txz().akqu().xpo(axisStyle.yvh().xpw());
                                chart.rou().twt(axisStyle.yvs());
                                if (axisStyle.yvc() != null)
                                    chart.rou().txz().akqx(this.NormalizeAngleValue(axisStyle.yvc()));
                            } else if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                                chart.rox().txm().ared(axisStyle.yuv());
                                chart.rox().txm().ared(axisStyle.yvf());
                                chart.rox().txz().akqu().xpo(axisStyle.yvh().xpw());
                                chart.rox().twt(axisStyle.yvs());
                                if (axisStyle.yvc() != null)
                                    chart.rox().txz().akqx(this.NormalizeAngleValue(axisStyle.yvc()));
                            } else if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                                chart.rov().txm().ared(axisStyle.yuv());
                                chart.rov().txm().ared(axisStyle.yvf());
                                chart.rov().txz().akqu().xpo(axisStyle.yvh().xpw());
                                chart.rov().twt(axisStyle.yvs());
                                if (axisStyle.yvc() != null)
                                    chart.rov().txz().akqx(this.NormalizeAngleValue(axisStyle.yvc()));
                            }
                        }
                    }
                    // ReadAxes always assigns axisCategories, null included, so the check below is
                    // what keeps the first value found.
                    this.ReadAxes(node.ChildNodes, chart, dimension, out axisCategories);
                    if (categories == null)
                        categories = axisCategories;
                    break;
                }
                // Series element: builds one WorksheetCell, gives it a type, a group, a range and
                // style settings, adds it to roo(), and then reads its points.
                case 3: {
                    string seriesStyleName = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    // The style may be absent from `styles`; the style checks further down test
                    // for null, but ResolveChartType and ReadSeriesPoints use it as given.
                    CellFormat12 seriesStyle = (CellFormat12)this.styles[(object)seriesStyleName];
                    string valuesRange = this.ConvertRange(ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)));
                    string chartClass = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    string axisName = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    // ++seriesIndex gives each series its position in document order, counting
                    // only series elements.
                    WorksheetCell series = new WorksheetCell(this.referenceTables.Workbook.afnh(), chart.roo(), ++seriesIndex);
                    // Defaults the series type to the chart's current type; it changes below
                    // unless the chart type is Kind36.
                    TokenKind2 seriesType = chart.rom();
                    string labelAddress = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    // The label address is converted by ValueConverter.abww and prefixed with a
                    // fixed string before auio receives it.
                    if (!this.IsNullOrEmpty(labelAddress))
                        series.auio(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), ValueConverter.abww(labelAddress)));
                    // When the chart is Kind36, every series keeps that type; otherwise the
                    // series' own class and styles decide through ResolveChartType.
                    if (chart.rom() != TokenKind2.Kind36)
                        seriesType = this.ResolveChartType(chart, chartClass, plotStyle, seriesStyle, threeDimensional);
                    // The series goes on the secondary group only when its axis name equals this
                    // fixed value; a missing axis name gives false.
                    bool secondary = axisName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
                    for (int groupIndex = 0; groupIndex < chart.ron().Count; ++groupIndex) {
                        // Each group with the same type and secondary flag is assigned in turn, so
                        // when several match, the last one wins.
                        if (chart.ron().mjg(groupIndex).aktm() == seriesType && secondary == chart.ron().mjg(groupIndex).aktq())
                            series.auii(chart.ron().mjg(groupIndex));
                    }
                    // The null test on auhz() after the loop decides whether a new group with this
                    // type and flag must be created and added to ron().
                    if (series.auhz() == null) {
                        BiffRecord group = new BiffRecord(chart.ron(), seriesType, secondary);
                        chart.ron().mjf(group);
                        series.auii(group);
                    }
                    // auhy is called here with the type and below with a short angle; these are
                    // separate overloads.
                    series.auhy(seriesType);
                    // Angle handling: the value is replaced by 90 minus it, then wrapped once: 30
                    // gives 60, 120 gives -30 and then 330. Only one 360 is added, so inputs above
                    // 450 stay negative.
                    if (plotStyle.yvg() != null && !MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15).Equals(plotStyle.yvg())) {
                        // Text that int.Parse cannot read is dropped by the empty catch, leaving
                        // the series without an angle.
                        try {
                            int angle = int.Parse(plotStyle.yvg());
                            angle = 90 - angle;
                            if (angle < 0)
                                angle += 360;
                            series.auhy((short)angle);
                        } catch {
                        }
                    }
                    // Sets the series' own range first, even when null, so the fallback below only
                    // fills the gap.
                    series.auiu(valuesRange);
                    // Falls back to one row of the plot area's range per series: the series at
                    // index 2 takes ranges[2], and series past the end of the array keep a null
                    // range.
                    if (valuesRange == null && cellRange != null) {
                        if (ranges == null)
                            ranges = this.SplitRange(cellRange, labels);
                        if (ranges != null && seriesIndex < ranges.Length)
                            series.auiu(ranges[seriesIndex]);
                    }
                    // The series is added to roo() before its styles and points are applied.
                    chart.roo().akrl(series);
                    // Each style value is applied only when the style exists and the value differs
                    // from its unset form: an empty color, Alignment6 (ParseFill's default), or
                    // zero for yvl().
                    if (seriesStyle != null && !seriesStyle.yuu().IsEmpty)
                        series.auhw().oqh(seriesStyle.yuu());
                    if (seriesStyle != null && !seriesStyle.yuv().IsEmpty)
                        series.StyleInfo2().ared(seriesStyle.yuv());
                    if (seriesStyle != null && seriesStyle.yvf() != AlignmentKind.Alignment6)
                        series.StyleInfo2().ared(seriesStyle.yvf());
                    if (seriesStyle != null && seriesStyle.yvl() != 0)
                        series.StyleInfo2().aret((double)seriesStyle.yvl());
                    // Border-like settings on Hyperlinks(): Style8 counts as unset, yuz() is
                    // always passed on, and yvr() and yuw() only ever turn their settings on.
                    if (seriesStyle != null) {
                        if (seriesStyle.yvp() != BorderStyleKind.Style8)
                            series.Hyperlinks().aeac(seriesStyle.yvp());
                        series.Hyperlinks().adzx(seriesStyle.yuz());
                        if (seriesStyle.yvr())
                            series.Hyperlinks().aeaa(true);
                        if (seriesStyle.yuw())
                            series.Hyperlinks().adzx(BorderEdge2.Edge5, true);
                        // yvq() is compared with three fixed values: the first turns on both Edge1
                        // and Edge2, the second only Edge1, the third only Edge2; any other value
                        // changes neither.
                        if (seriesStyle.yvq() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                            series.Hyperlinks().adzx(BorderEdge2.Edge1, true);
                            series.Hyperlinks().adzx(BorderEdge2.Edge2, true);
                        } else if (seriesStyle.yvq() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                            series.Hyperlinks().adzx(BorderEdge2.Edge1, true);
                        else if (seriesStyle.yvq() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                            series.Hyperlinks().adzx(BorderEdge2.Edge2, true);
                    }
                    // Points are read with the series' own style, which ReadSeriesPoints uses
                    // without a null check.
                    this.ReadSeriesPoints(node.ChildNodes, chart, series, seriesStyle);
                    break;
                }
                // Area element: needs a style name, and that name must be in `styles`; its fill
                // and border go to the plot area or to rpq() depending on rqg().
                case 4: {
                    string areaStyleName = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    if (this.IsNullOrEmpty(areaStyleName))
                        break;
                    CellFormat12 areaStyle = (CellFormat12)this.styles[(object)areaStyleName];
                    // The style's color is used only when it is set and yvd() differs from a fixed
                    // value; in every other case the fill is White, so this element always sets
                    // some fill.
                    if (!areaStyle.yuu().IsEmpty && areaStyle.yvd() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                        // rqg() chooses the target: false writes to ror().rjq(), true to rpq().
                        if (!chart.rqg())
                            chart.ror().rjq().oqh(areaStyle.yuu());
                        else
                            chart.rpq().oqh(areaStyle.yuu());
                    } else {
                        if (!chart.rqg())
                            chart.ror().rjq().oqh(System.Drawing.Color.White);
                        else
                            chart.rpq().oqh(System.Drawing.Color.White);
                    }
                    // The border color is applied only when set; with no color the existing border
                    // is left unchanged.
                    if (!areaStyle.yuv().IsEmpty) {
                        if (!chart.rqg())
                            chart.ror().rjo().ared(areaStyle.yuv());
                        else
                            chart.rpq().oqs().ared(areaStyle.yuv());
                    }
                    break;
                }
            }
        }
        // Categories are applied only when found on an axis and not judged external by
        // IsExternalReference; they go through ConvertRange like the series ranges.
        if (!this.IsNullOrEmpty(categories) && !this.IsExternalReference(categories))
            chart.roo().akrk(this.ConvertRange(categories));
        // Runs once, after every child element has been handled.
        chart.rob(false);
    }
    /// <summary>
    /// Reads one axis element's children: a title (passed to ReadAxisTitle with its style name), a
    /// grid-line style applied to the axis named by `dimension`, and a categories attribute
    /// returned through the out parameter. When several categories elements occur, the last one's
    /// value is returned.
    /// </summary>
    private void ReadAxes(System.Xml.XmlNodeList nodes, SheetContext2 chart, string dimension, out string categories) {
        // Assigned first so the out value is null when no categories element is present.
        categories = (string)null;
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (!(o is System.Xml.XmlText)) {
                System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)o;
                string localName = xmlElement.LocalName;
                // Title child: the style name is read here and looked up inside ReadAxisTitle.
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
                    string anfm = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    this.ReadAxisTitle(xmlElement.ChildNodes, chart, dimension, anfm);
                } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
                    // Result is not used.
                    ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    string s = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    if (!this.IsNullOrEmpty(s)) {
                        // The named grid style must be present in `styles`, since yuv() is called
                        // on it directly.
                        CellFormat12 gridStyle = (CellFormat12)this.styles[(object)s];
                        // Only one of the four axes receives the grid color, chosen by the same
                        // four dimension values that ReadSeries uses.
                        if (dimension != null) {
                            if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                                chart.rot().tyo().ared(gridStyle.yuv());
                            else if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                                chart.rou().tyo().ared(gridStyle.yuv());
                            else if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                                chart.rox().tyo().ared(gridStyle.yuv());
                            else if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                                chart.rov().tyo().ared(gridStyle.yuv());
                        }
                    }
                } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
                    categories = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
            }
        }
    }
    /// <summary>
    /// Sets the text of the axis title from each matching child element, on the axis whose
    /// dimension value matches. The four tests are separate ifs, not else-ifs, so each is checked
    /// on every element; a dimension matching none sets nothing. The rotation is taken from the
    /// title style when that style exists and has a non-empty yvc().
    /// </summary>
    private void ReadAxisTitle(System.Xml.XmlNodeList nodes, SheetContext2 chart, string dimension, string styleName) {
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (o is System.Xml.XmlText)
                continue;
            System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)o;
            if (xmlElement.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                continue;
            // Looked up on every matching element; the result may be null, and every use below
            // checks for that.
            CellFormat12 titleStyle = (CellFormat12)this.styles[(object)styleName];
            if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
                // The text comes from InnerText, so any nested markup is flattened to its
                // characters.
                chart.rot().tyh().adwb = xmlElement.InnerText;
                if (titleStyle != null && !this.IsNullOrEmpty(titleStyle.yvc()))
                    chart.rot().tyh().adwo(this.NormalizeAngle(titleStyle.yvc()));
            }
            if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
                chart.rou().tyh().adwb = xmlElement.InnerText;
                if (titleStyle != null && !this.IsNullOrEmpty(titleStyle.yvc()))
                    chart.rou().tyh().adwo(this.NormalizeAngle(titleStyle.yvc()));
            }
            if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
                chart.rox().tyh().adwb = xmlElement.InnerText;
                if (titleStyle != null && !this.IsNullOrEmpty(titleStyle.yvc()))
                    chart.rox().tyh().adwo(this.NormalizeAngle(titleStyle.yvc()));
            }
            if (dimension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
                chart.rov().tyh().adwb = xmlElement.InnerText;
                if (titleStyle != null && !this.IsNullOrEmpty(titleStyle.yvc()))
                    chart.rov().tyh().adwo(this.NormalizeAngle(titleStyle.yvc()));
            }
        }
    }
    /// <summary>
    /// Applies per-point styling to a series by walking its point elements and tracking pointIndex,
    /// the position of the current point. Elements that pass the second name test are handled by
    /// whether they carry a repeat count, a style name, both, or neither. For Kind60, Kind37,
    /// Kind38 and Kind39 charts, settings go to DisplayStyle() once per point; for other chart
    /// types the color is set on the point found by RichText().kfs(pointIndex).
    /// </summary>
    private void ReadSeriesPoints(System.Xml.XmlNodeList nodes, SheetContext2 chart, WorksheetCell series, CellFormat12 seriesStyle) {
        int pointIndex = 0;
        for (int index = 0; index < nodes.Count; ++index) {
            object o = nodes[index];
            if (o is System.Xml.XmlText)
                continue;
            System.Xml.XmlElement node = (System.Xml.XmlElement)o;
            string localName = node.LocalName;
            // Elements matching this first name are skipped without moving pointIndex.
            if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
                continue;
            // Any other element that fails this second test counts as one point and advances
            // pointIndex without being styled.
            if (localName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                ++pointIndex;
                continue;
            }
            // styleName and repeated decide which of the four branches below runs.
            string styleName = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            string repeated = ValueFormatter.anfm((System.Xml.XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            // Applied at the current pointIndex, before the branch below advances it.
            if (seriesStyle.yve() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
                series.RichText().kfs(pointIndex).abcu().arev(false);
            // Computed per element from the chart type; it picks DisplayStyle() settings over
            // per-point colors.
            bool varyColors = chart.rom() == TokenKind2.Kind60 || chart.rom() == TokenKind2.Kind37 || chart.rom() == TokenKind2.Kind38 || chart.rom() == TokenKind2.Kind39;
            // Neither attribute: one point styled from the series style, then pointIndex advances
            // by one.
            if (this.IsNullOrEmpty(repeated) && this.IsNullOrEmpty(styleName)) {
                if (varyColors) {
                    if (!seriesStyle.yuv().IsEmpty)
                        series.DisplayStyle().aghr(seriesStyle.yuv());
                    if (!seriesStyle.yuu().IsEmpty)
                        series.DisplayStyle().aghq(seriesStyle.yuu());
                    // Pattern5 counts as unset here, so a pattern is passed on only when it
                    // differs from it.
                    if (seriesStyle.yuq() != PatternKind.Pattern5)
                        series.DisplayStyle().aghq(seriesStyle.yuq());
                    // yvn() is converted by ValueConverter.abww with the workbook's afnh() value
                    // and truncated to int.
                    if (seriesStyle.yvn() != 0)
                        series.DisplayStyle().aghr((int)ValueConverter.abww(this.referenceTables.Workbook.afnh(), seriesStyle.yvn()));
                    // The value is stored as its complement: a yvo() of 0.25 becomes 0.75.
                    if (seriesStyle.yvo() != 0)
                        series.DisplayStyle().agho().oqf(1 - seriesStyle.yvo());
                } else if (!seriesStyle.yuu().IsEmpty)
                    series.RichText().kfs(pointIndex).abcw().oqh(seriesStyle.yuu());
                ++pointIndex;
            } else if (this.IsNullOrEmpty(styleName)) {
                if (varyColors) {
                    // int.Parse runs on every pass of the loop test and throws FormatException
                    // when the count is not a number.
                    for (int count = 0; count < int.Parse(repeated); ++count) {
                        if (!seriesStyle.yuv().IsEmpty)
                            series.DisplayStyle().aghr(seriesStyle.yuv());
                        if (!seriesStyle.yuu().IsEmpty)
                            series.DisplayStyle().aghq(seriesStyle.yuu());
                        if (seriesStyle.yuq() != PatternKind.Pattern5)
                            series.DisplayStyle().aghq(seriesStyle.yuq());
                        if (seriesStyle.yvn() != 0)
                            series.DisplayStyle().aghr((int)ValueConverter.abww(this.referenceTables.Workbook.afnh(), seriesStyle.yvn()));
                        if (seriesStyle.yvo() != 0)
                            series.DisplayStyle().agho().oqf(1 - seriesStyle.yvo());
                        ++pointIndex;
                    }
                } else {
                    for (int count = 0; count < int.Parse(repeated); ++count) {
                        if (seriesStyle != null && !seriesStyle.yuu().IsEmpty)
                            series.RichText().kfs(pointIndex).abcw().oqh(seriesStyle.yuu());
                        ++pointIndex;
                    }
                }
            } else if (this.IsNullOrEmpty(repeated)) {
                CellFormat12 pointStyle = (CellFormat12)this.styles[(object)styleName];
                if (varyColors) {
                    if (!seriesStyle.yuv().IsEmpty)
                        series.DisplayStyle().aghr(seriesStyle.yuv());
                    if (!seriesStyle.yuu().IsEmpty)
                        series.DisplayStyle().aghq(seriesStyle.yuu());
                    if (seriesStyle.yuq() != PatternKind.Pattern5)
                        series.DisplayStyle().aghq(seriesStyle.yuq());
                    if (seriesStyle.yvn() != 0)
                        series.DisplayStyle().aghr((int)ValueConverter.abww(this.referenceTables.Workbook.afnh(), seriesStyle.yvn()));
                    if (seriesStyle.yvo() != 0)
                        series.DisplayStyle().agho().oqf(1 - seriesStyle.yvo());
                } else if (!seriesStyle.yuu().IsEmpty) {
                    if (!pointStyle.yuu().IsEmpty)
                        series.RichText().kfs(pointIndex).abcw().oqh(pointStyle.yuu());
                    else
                        series.RichText().kfs(pointIndex).abcw().oqh(seriesStyle.yuu());
                }
                // yvb() must be integer text; it is applied to the current point before pointIndex
                // advances.
                if (!this.IsNullOrEmpty(pointStyle.yvb()))
                    series.RichText().kfs(pointIndex).abcp(int.Parse(pointStyle.yvb()));
                ++pointIndex;
            } else {
                CellFormat12 pointStyle = (CellFormat12)this.styles[(object)styleName];
                if (varyColors) {
                    for (int count = 0; count < int.Parse(repeated); ++count) {
                        if (!seriesStyle.yuv().IsEmpty)
                            series.DisplayStyle().aghr(seriesStyle.yuv());
                        if (!seriesStyle.yuu().IsEmpty)
                            series.DisplayStyle().aghq(seriesStyle.yuu());
                        if (seriesStyle.yuq() != PatternKind.Pattern5)
                            series.DisplayStyle().aghq(seriesStyle.yuq());
                        if (seriesStyle.yvn() != 0)
                            series.DisplayStyle().aghr((int)ValueConverter.abww(this.referenceTables.Workbook.afnh(), seriesStyle.yvn()));
                        if (seriesStyle.yvo() != 0)
                            series.DisplayStyle().agho().oqf(1 - seriesStyle.yvo());
                        ++pointIndex;
                    }
                } else {
                    for (int count = 0; count < int.Parse(repeated); ++count) {
                        if (!seriesStyle.yuu().IsEmpty)
                            series.RichText().kfs(pointIndex).abcw().oqh(pointStyle.yuu());
                        ++pointIndex;
                    }
                }
                // Runs after the loop has already moved pointIndex past the run: starting at 2
                // with a count of 3, the value is applied at index 5.
                if (!this.IsNullOrEmpty(pointStyle.yvb()))
                    series.RichText().kfs(pointIndex).abcp(int.Parse(pointStyle.yvb()));
            }
        }
    }
    /// <summary>
    /// Rebuilds `styles` from the given style containers: each child element with the matching name
    /// is parsed by ReadStyleProperties and stored under its name attribute. Hashtable.Add throws
    /// ArgumentException when a name repeats and ArgumentNullException when it is null, so every
    /// style must have a unique, present name.
    /// </summary>
    private void ReadStyles(System.Xml.XmlNodeList nodes) {
        // Clearing first means only styles from the current document can be looked up during this
        // chart's walk.
        this.styles.Clear();
        for (int index1 = 0; index1 < nodes.Count; ++index1) {
            System.Xml.XmlNodeList childNodes = ((System.Xml.XmlElement)nodes[index1]).ChildNodes;
            for (int index2 = 0; index2 < childNodes.Count; ++index2) {
                object o = childNodes[index2];
                if (!(o is System.Xml.XmlText)) {
                    System.Xml.XmlElement xmlElement = o as System.Xml.XmlElement;
                    if (xmlElement.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                        string anfm1 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                        // Result is not used.
                        ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                        CellFormat12 format = this.ReadStyleProperties(xmlElement.ChildNodes);
                        this.styles.Add((object)anfm1, (object)format);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds one CellFormat12 from the property elements of a style; three element names are
    /// recognized, each reading a fixed set of attributes. Only attributes with non-empty values
    /// are stored, so unset properties keep the defaults of a new CellFormat12. When the same
    /// property element appears twice, the later values overwrite the earlier ones.
    /// </summary>
    private CellFormat12 ReadStyleProperties(System.Xml.XmlNodeList nodes) {
        CellFormat12 format = new CellFormat12();
        int num = 0;
        while (num < nodes.Count) {
            object o = nodes[num];
            if (!(o is System.Xml.XmlText)) {
                System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)o;
                string localName = xmlElement.LocalName;
                // First property kind; its values are stored with overloads of yuw, yus and yuz
                // chosen by argument type.
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string str1 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(str1))
                        format.yuw(str1);
                    string str2 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // ParseColor accepts the HTML form, the three-number form or a color name.
                    if (!this.IsNullOrEmpty(str2))
                        format.yus(StyleReader.ParseColor(str2));
                    string str3 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(str3))
                        format.yuz(str3);
                    string str4 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // ParseFill maps the text to an AlignmentKind, giving Alignment6 when no name
                    // matches.
                    if (!this.IsNullOrEmpty(str4))
                        format.yus(this.ParseFill(str4));
                    string e1 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e1))
                        format.yuw(StyleReader.ParseColor(e1));
                    string e2 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e2)) {
                        // The last two characters are removed before parsing, then the number is
                        // converted with the workbook's afnh() value and truncated to int.
                        double size = double.Parse(e2.Substring(0, e2.Length - 2));
                        format.yus((int)ValueConverter.abwv(this.referenceTables.Workbook.afnh(), size));
                    }
                    ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    string e3 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // The value must end with this fixed suffix; one character is removed, the
                    // rest is parsed by anhb and divided by 100, so 40 followed by the suffix
                    // becomes 0.4.
                    if (!this.IsNullOrEmpty(e3) && e3.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                        format.yuw(ValueFormatter.anhb(e3.Substring(0, e3.Length - 1)) / 100.0);
                } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    // Second property kind; yus receives afnh() as soon as this element is met,
                    // before any attribute is checked.
                    format.yus(this.referenceTables.Workbook.afnh());
                    string e4 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // The length is truncated to an int before xpo receives it; a later attribute
                    // passes xpo a string value through another overload.
                    if (!this.IsNullOrEmpty(e4))
                        format.yvh().xpo((int)this.ParseLength(e4));
                    string s = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s))
                        format.yvh().xpf(StyleReader.ParseColor(s));
                    string val = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(val))
                        format.yvh().xpo(val);
                    string strA = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // The flag is true only when the lower-cased value equals the fixed text, so
                    // matching ignores case.
                    if (!this.IsNullOrEmpty(strA))
                        format.yvh().xpi(strA.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                    string e5 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // bool.Parse accepts "true" or "false" in any case and throws FormatException
                    // on anything else, such as "1".
                    if (!this.IsNullOrEmpty(e5))
                        format.yus(bool.Parse(e5));
                    string s1 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s1))
                        format.yuz(bool.Parse(s1));
                    string s2 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s2))
                        format.yuq(bool.Parse(s2));
                    string e6 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e6))
                        format.yuu(bool.Parse(e6));
                    string s3 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s3))
                        format.yuu(s3);
                    ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    string e7 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // ParseSymbol maps the name to a PatternKind, falling back to Pattern0 for
                    // unknown names.
                    if (!this.IsNullOrEmpty(e7))
                        format.yus(this.ParseSymbol(e7));
                    string s4 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // Only a value ending with this fixed suffix is used; the last two characters
                    // are removed before anhb parses the rest.
                    if (!this.IsNullOrEmpty(s4) && s4.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))) {
                        string str5 = s4.Substring(0, s4.Length - 2);
                        format.yus(ValueFormatter.anhb(str5));
                    }
                    string e8 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e8))
                        format.yvd(e8);
                    string e9 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e9))
                        format.yvb(e9);
                    string s5 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s5))
                        format.yva(bool.Parse(s5));
                    string e10 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e10))
                        format.yuw(bool.Parse(e10));
                    string s6 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // ParseSolidType gives Style0 for unmatched text, which ResolveSolidChartType
                    // treats as its first case.
                    if (!this.IsNullOrEmpty(s6))
                        format.yus(this.ParseSolidType(s6));
                    string s7 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s7))
                        format.yus(ValueConverter.abxj(s7));
                    string invariantString = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(invariantString))
                        format.yus(ValueConverter.abwv(invariantString));
                    string e11 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(e11))
                        format.yva(e11);
                    string s8 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // This flag and the next are true only on an exact, case-sensitive match with
                    // their fixed values.
                    if (!this.IsNullOrEmpty(s8))
                        format.yvd(s8 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    string s9 = ValueFormatter.anfm((System.Xml.XmlNode)xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (!this.IsNullOrEmpty(s9))
                        format.yvb(s9 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    // When the element has exactly one child node with the matching name, that
                    // child's InnerText is parsed by anhp and stored as well.
                    if (xmlElement.ChildNodes.Count == 1) {
                        System.Xml.XmlNodeList childNodes = xmlElement.ChildNodes;
                        System.Xml.XmlNode xmlNode = childNodes[0];
                        if (xmlNode != null && xmlNode.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                            string str6 = xmlNode.InnerText;
                            if (!this.IsNullOrEmpty(str6))
                                format.yus(ValueFormatter.anhp(str6));
                        }
                    }
                }
            }
            ++num;
        }
        return format;
    }
    /// <summary>
    /// Parses a color given in one of three forms. Null gives Color.Empty, which the callers treat
    /// as no color. Text with the first prefix goes to ColorTranslator.FromHtml. Text with the
    /// second prefix is read as three comma-separated numbers: the first four characters and the
    /// final character are removed, so a value whose rest is "12, 34, 56)" gives an opaque RGB of
    /// 12, 34, 56. Any other text goes to Color.FromName.
    /// </summary>
    public static System.Drawing.Color ParseColor(string value) {
        if (value == null)
            return System.Drawing.Color.Empty;
        if (value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            return System.Drawing.ColorTranslator.FromHtml(value);
        if (value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))) {
            // Drops the first four characters, which the second prefix is expected to occupy.
            string s1 = value.Substring(4);
            // Drops the final character, which is expected to close the list.
            string s2 = s1.Substring(0, s1.Length - 1);
            string str1 = s2.Trim();
            char[] chArray1 = new char[1];
            chArray1[0] = ',';
            // At least three parts are needed, since the lines below index [0] to [2]; fewer
            // commas throw IndexOutOfRangeException.
            string[] strArray1 = str1.Split(chArray1);
            int rValue = ValueFormatter.anhc(strArray1[0].Trim());
            int gValue = ValueFormatter.anhc(strArray1[1].Trim());
            int bValue = ValueFormatter.anhc(strArray1[2].Trim());
            // Color.FromArgb with three components gives full opacity and throws ArgumentException
            // for a component outside 0–255.
            return System.Drawing.Color.FromArgb(rValue, gValue, bValue);
        } else
            return System.Drawing.Color.FromName(value);
    }
    /// <summary>
    /// Maps three fixed names to Style3, Style1 and Style4; null and any other text give Style0.
    /// </summary>
    private BorderStyle4 ParseSolidType(string value) {
        if (value != null) {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                return BorderStyle4.Style3;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                return BorderStyle4.Style1;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                return BorderStyle4.Style4;
        }
        return BorderStyle4.Style0;
    }
    /// <summary>
    /// Reads an entry as text with its line breaks removed, since ReadLine strips terminators:
    /// lines "a" and "b" come back as "ab".
    /// </summary>
    private string ReadEntryText(string entryName) {
        System.IO.Stream stream = this.GetEntryStream(entryName);
        System.IO.StreamReader reader = new System.IO.StreamReader(stream);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        string line;
        while ((line = reader.ReadLine()) != null)
            builder.Append(line);
        return builder.ToString();
    }
    /// <summary>
    /// Maps eight class names to chart types by exact, case-sensitive match. Null, unknown names
    /// and the third name all give Kind14.
    /// </summary>
    private TokenKind2 ParseChartClass(string chartClass) {
        int num1;
        if (chartClass != null) {
            // Built once on first use and kept in a static field shared by all instances.
            if (LookupTables.bcwq == null) {
                System.Collections.Generic.Dictionary<string, int> dictionary1 = new System.Collections.Generic.Dictionary<string, int>(8);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 0);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 1);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 2);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 3);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 4);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 5);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 6);
                dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 7);
                LookupTables.bcwq = dictionary1;
            }
            if (LookupTables.bcwq.TryGetValue(chartClass, out num1)) {
                switch (num1) {
                    case 0:
                        return TokenKind2.Kind0;
                    case 1:
                        return TokenKind2.Kind37;
                    case 2:
                        return TokenKind2.Kind14;
                    case 3:
                        return TokenKind2.Kind44;
                    case 4:
                        return TokenKind2.Kind35;
                    case 5:
                        return TokenKind2.Kind60;
                    case 6:
                        return TokenKind2.Kind57;
                    case 7:
                        return TokenKind2.Kind65;
                }
            }
        }
        return TokenKind2.Kind14;
    }
    /// <summary>
    /// Chooses one series' chart type from its class name, the plot and series styles, and the
    /// threeDimensional flag. An empty class keeps the chart's current type, while a class missing
    /// from the table gives Kind14. Within a case, yuy() and yva() select variants; in cases 0 and
    /// 2 yva() is tested after yuy(), so it wins when both are true, while in case 1 yuy() takes
    /// priority.
    /// </summary>
    private TokenKind2 ResolveChartType(SheetContext2 chart, string chartClass, CellFormat12 plotStyle, CellFormat12 seriesStyle, bool threeDimensional) {
        if (chartClass == null || chartClass == "")
            return chart.rom();
        TokenKind2 result = chart.rom();
        // Lower-cased before lookup, unlike ParseChartClass, so class text in any case matches
        // keys written in lower case.
        string key = chartClass.ToLower();
        if (LookupTables.bcwr == null) {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 8);
            LookupTables.bcwr = dictionary;
        }
        int num1;
        // An unknown class gives Kind14 straight away rather than keeping the chart's current
        // type.
        if (!LookupTables.bcwr.TryGetValue(key, out num1))
            return TokenKind2.Kind14;
        switch (num1) {
            case 0:
                // Case 0: Kind3/Kind4/Kind5 when threeDimensional, Kind0/Kind1/Kind2 otherwise,
                // for the base, yuy() and yva() in turn.
                if (threeDimensional) {
                    result = TokenKind2.Kind3;
                    if (plotStyle.yuy())
                        result = TokenKind2.Kind4;
                    if (plotStyle.yva())
                        result = TokenKind2.Kind5;
                } else {
                    result = TokenKind2.Kind0;
                    if (plotStyle.yuy())
                        result = TokenKind2.Kind1;
                    if (plotStyle.yva())
                        result = TokenKind2.Kind2;
                }
                break;
            // Case 1: yuy() gives Kind38 and yva() Kind39 regardless of threeDimensional; only
            // with neither set does the flag choose between Kind43 and Kind37.
            case 1:
                if (plotStyle.yuy())
                    result = TokenKind2.Kind38;
                else if (plotStyle.yva())
                    result = TokenKind2.Kind39;
                else if (threeDimensional)
                    result = TokenKind2.Kind43;
                else
                    result = TokenKind2.Kind37;
                break;
            // Case 2: with threeDimensional the choice moves to ResolveSolidChartType, which keys
            // on the series style; otherwise yux() picks the Kind6–Kind8 group over Kind14–Kind16.
            case 2:
                if (threeDimensional)
                    result = this.ResolveSolidChartType(plotStyle, seriesStyle, chart.rom());
                else if (plotStyle.yux()) {
                    result = TokenKind2.Kind6;
                    if (plotStyle.yuy())
                        result = TokenKind2.Kind7;
                    if (plotStyle.yva())
                        result = TokenKind2.Kind8;
                } else {
                    result = TokenKind2.Kind14;
                    if (plotStyle.yuy())
                        result = TokenKind2.Kind15;
                    if (plotStyle.yva())
                        result = TokenKind2.Kind16;
                }
                break;
            // Case 3: a chart already of Kind35 stays in the Kind35/Kind36 pair; otherwise
            // threeDimensional picks Kind45 or Kind44. A non-empty yvb() on the series style picks
            // the second kind of each pair, which also requires the series style to be present.
            case 3:
                if (chart.rom() == TokenKind2.Kind35) {
                    result = TokenKind2.Kind35;
                    if (!this.IsNullOrEmpty(seriesStyle.yvb()))
                        result = TokenKind2.Kind36;
                } else if (threeDimensional) {
                    result = TokenKind2.Kind45;
                    if (!this.IsNullOrEmpty(seriesStyle.yvb()))
                        result = TokenKind2.Kind48;
                } else {
                    result = TokenKind2.Kind44;
                    if (!this.IsNullOrEmpty(seriesStyle.yvb()))
                        result = TokenKind2.Kind47;
                }
                break;
            // Case 4: Kind35, or Kind36 when the series style has a non-empty yvb().
            case 4:
                result = TokenKind2.Kind35;
                if (!this.IsNullOrEmpty(seriesStyle.yvb()))
                    result = TokenKind2.Kind36;
                break;
            // Cases 5 to 7 give a fixed type, ignoring the styles and the flag.
            case 5:
                result = TokenKind2.Kind60;
                break;
            case 6:
                result = TokenKind2.Kind57;
                break;
            case 7:
                result = TokenKind2.Kind65;
                break;
            // Case 8: threeDimensional picks Kind13 over Kind12.
            case 8:
                if (threeDimensional)
                    result = TokenKind2.Kind13;
                else
                    result = TokenKind2.Kind12;
                break;
            default:
                result = TokenKind2.Kind14;
                break;
        }
        return result;
    }
    /// <summary>
    /// Picks a type from the series style's yvk() value, in four groups for Style0, Style1, Style3
    /// and Style4; any other value keeps `current`. Within a group yux() selects the first set of
    /// kinds; otherwise the base kind is replaced in turn by the yvm(), yuy() and yva() kinds, so
    /// the last true flag wins: for Style0 with yvm() and yuy() both true the result is Kind19.
    /// </summary>
    private TokenKind2 ResolveSolidChartType(CellFormat12 plotStyle, CellFormat12 seriesStyle, TokenKind2 current) {
        TokenKind2 result = current;
        switch (seriesStyle.yvk()) {
            case BorderStyle4.Style0:
                if (seriesStyle.yux()) {
                    result = TokenKind2.Kind9;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind10;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind11;
                } else {
                    result = TokenKind2.Kind18;
                    if (seriesStyle.yvm())
                        result = TokenKind2.Kind17;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind19;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind20;
                }
                break;
            case BorderStyle4.Style1:
                if (seriesStyle.yux()) {
                    result = TokenKind2.Kind53;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind54;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind55;
                } else {
                    result = TokenKind2.Kind50;
                    if (seriesStyle.yvm())
                        result = TokenKind2.Kind56;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind51;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind52;
                }
                break;
            case BorderStyle4.Style3:
                if (seriesStyle.yux()) {
                    result = TokenKind2.Kind31;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind32;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind33;
                } else {
                    result = TokenKind2.Kind28;
                    if (seriesStyle.yvm())
                        result = TokenKind2.Kind34;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind29;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind30;
                }
                break;
            case BorderStyle4.Style4:
                if (seriesStyle.yux()) {
                    result = TokenKind2.Kind24;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind25;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind26;
                } else {
                    result = TokenKind2.Kind21;
                    if (seriesStyle.yvm())
                        result = TokenKind2.Kind27;
                    if (seriesStyle.yuy())
                        result = TokenKind2.Kind22;
                    if (seriesStyle.yva())
                        result = TokenKind2.Kind23;
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// Treats only null and "" as empty; whitespace counts as a value.
    /// </summary>
    private bool IsNullOrEmpty(string value) {
        return value == null || value == "";
    }
    /// <summary>
    /// Rewrites range text into the form the chart code uses. Null or empty text is returned
    /// unchanged. Without the first marker, the text has one substring replaced and then gets a
    /// fixed separator and its second '!' part appended, so it must contain a '!'. Otherwise the
    /// text is split into parts, by a regex when a fixed separator is present, by spaces when
    /// another marker occurs more than once, or kept whole. Each part goes through ConvertAddress,
    /// the parts are joined with a fixed separator, and one fixed substring is removed from the
    /// result.
    /// </summary>
    private string ConvertRange(string range) {
        if (range == null || range == "")
            return range;
        if (range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) < 0) {
            range = range.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            string b = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            char[] chArray1 = new char[1];
            chArray1[0] = '!';
            // Split on '!' puts the text after the first '!' in [1]; text without a '!' makes that
            // index throw IndexOutOfRangeException.
            string[] strArray2 = range.Split(chArray1);
            return range + b + strArray2[1];
        }
        string[] strArray;
        if (range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) > -1) {
            // Regex.Split treats the separator as a regular-expression pattern, not plain text.
            strArray = System.Text.RegularExpressions.Regex.Split(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        } else if (range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) != range.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))) {
            char[] chArray = new char[1];
            chArray[0] = ' ';
            strArray = range.Split(chArray);
        } else {
            string[] strArray1 = new string[1];
            strArray1[0] = range;
            strArray = strArray1;
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        string empty = "";
        for (int index = 0; index < strArray.Length; ++index) {
            stringBuilder.Append(empty);
            stringBuilder.Append(this.ConvertAddress(strArray[index]));
            // The separator is empty before the first part and fixed after, so it appears only
            // between parts.
            empty = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }
        return stringBuilder.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), "").ToString();
    }
    /// <summary>
    /// Rewrites one "start:end" address. The text must contain ':', since [1] is read. When the
    /// marker sits at different positions in the two halves, the end loses its first character;
    /// otherwise the end keeps only what follows its last marker. The start has two fixed
    /// replacements applied, then a fixed separator and the end, with the marker removed, are
    /// appended.
    /// </summary>
    private string ConvertAddress(string address) {
        string[] strArray;
        {
            char[] chArray = new char[1];
            chArray[0] = ':';
            strArray = address.Split(chArray);
        }
        string s1 = strArray[0];
        string s2 = strArray[1];
        // Both positions are -1 when neither half has the marker; they are then equal and the else
        // branch keeps the whole end, since LastIndexOf gives -1 and -1 + 1 is 0.
        int startIndex = s1.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        if (startIndex != s2.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            s2 = s2.Substring(1);
        else
            s2 = s2.Substring(s2.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) + 1);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(s1.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)).Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), ""));
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        stringBuilder.Append(s2.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), ""));
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Returns the text after the last separator, or the whole text when there is none, since
    /// LastIndexOf gives -1 and Substring(0) follows; "abc" stays "abc". Null gives null.
    /// </summary>
    private string GetAfterLastSeparator(string value) {
        if (value != null)
            return value.Substring(value.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) + 1);
        return (string)null;
    }
    /// <summary>
    /// Reports true only when the range contains the fixed marker and no sheet's lnd() text
    /// contains it. A range without the marker is never external. With no sheets at all, a range
    /// containing the marker counts as external.
    /// </summary>
    private bool IsExternalReference(string range) {
        bool flag1 = false;
        // Stops at the first sheet whose lnd() text contains the marker; finding one makes the
        // method return false.
        for (int index = 0; index < this.referenceTables.Workbook.afnh().Count; ++index) {
            if (this.referenceTables.Workbook.afnh().tbz(index).lnd().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) > -1) {
                flag1 = true;
                break;
            }
        }
        if (range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) <= -1)
            return false;
        return !flag1;
    }
    /// <summary>
    /// Splits a rectangular range into one range per row. The text before and including the first
    /// separator is kept as a prefix, and the two addresses after it are parsed into row and
    /// column. The labels flag can move the start down a row, right a column, or both, to leave out
    /// header cells. The result has one entry per row from firstRow to lastRow, spanning
    /// firstColumn to lastColumn: rows 2 to 4 give three entries.
    /// </summary>
    private string[] SplitRange(string range, string labels) {
        if (this.IsNullOrEmpty(range))
            return (string[])null;
        int index1 = range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        int num1 = range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        // When the second separator is missing or not after the first, an empty array is returned,
        // so ReadSeries leaves every series without a range.
        if (num1 <= index1)
            return new string[0];
        string prefix = range.Substring(0, index1 + 1);
        string start = range.Substring(index1 + 1, num1 - index1 - 1);
        string end = range.Substring(num1 + 1);
        int firstRow = -1;
        int firstColumn = -1;
        int lastRow = -1;
        int lastColumn = -1;
        AddressParser.avfc(start, out firstRow, out firstColumn);
        AddressParser.avfc(end, out lastRow, out lastColumn);
        // The three labels values move the start by both row and column, by column only, or by row
        // only; any other value leaves it unchanged.
        if (labels != null) {
            if (labels == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) {
                ++firstRow;
                ++firstColumn;
            } else if (labels == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                ++firstColumn;
            else if (labels == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                ++firstRow;
        }
        // A negative start row or an end above the start gives an empty array.
        if (firstRow < 0 || lastRow < firstRow)
            return new string[0];
        string[] strArray = new string[lastRow - firstRow + 1];
        for (int offset = 0; offset < lastRow - firstRow + 1; ++offset)
            strArray[offset] = prefix + AddressParser.avfc(firstRow + offset, firstColumn) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + AddressParser.avfc(firstRow + offset, lastColumn);
        return strArray;
    }
    /// <summary>
    /// Maps eleven symbol names to PatternKind values by exact match; two pairs of names share a
    /// result (Pattern6 and Pattern10). Null and unknown names give Pattern0.
    /// </summary>
    private PatternKind ParseSymbol(string symbol) {
        int num1;
        if (symbol != null) {
            if (LookupTables.bcws == null) {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 10);
                LookupTables.bcws = dictionary;
            }
            if (LookupTables.bcws.TryGetValue(symbol, out num1)) {
                switch (num1) {
                    case 0:
                        return PatternKind.Pattern7;
                    case 1:
                        return PatternKind.Pattern1;
                    case 2:
                        return PatternKind.Pattern3;
                    case 3:
                        return PatternKind.Pattern9;
                    case 4:
                        return PatternKind.Pattern4;
                    case 5:
                        return PatternKind.Pattern2;
                    case 6:
                    case 7:
                        return PatternKind.Pattern6;
                    case 8:
                        return PatternKind.Pattern8;
                    case 9:
                    case 10:
                        return PatternKind.Pattern10;
                }
            }
        }
        return PatternKind.Pattern0;
    }
    /// <summary>
    /// Opens a package entry by name: gna finds its BlobInfo and gmq opens it, giving null when the
    /// entry is absent.
    /// </summary>
    private System.IO.Stream GetEntryStream(string entryName) {
        RecordTable table = this.referenceTables.ayry;
        BlobInfo entry = table.gna(entryName);
        if (entry != null)
            return table.gmq(entry);
        return (System.IO.Stream)null;
    }
    /// <summary>
    /// Folds an integer angle: values above 90 and below 270 become 180 minus the value, 270 and
    /// above become 360 minus it, and the rest are unchanged. So 120 gives 60, 270 gives 90, 300
    /// gives 60, and -30 stays -30. int.Parse throws on text that is not an integer.
    /// </summary>
    private int NormalizeAngle(string value) {
        int num = int.Parse(value);
        if (num > 90 && num < 270)
            return 180 - num;
        if (num >= 270)
            return 360 - num;
        return num;
    }
    /// <summary>
    /// Folds an angle parsed by ValueFormatter.anhc; it differs from NormalizeAngle only at 270,
    /// which lands in the first range and gives -90 instead of 90.
    /// </summary>
    private int NormalizeAngleValue(string value) {
        int num = ValueFormatter.anhc(value);
        if (num > 90 && num <= 270)
            return 180 - num;
        if (num > 270)
            return 360 - num;
        return num;
    }
    /// <summary>
    /// Maps five fixed names to Alignment1, Alignment0, Alignment3, Alignment2 and Alignment4. Null
    /// and other text give Alignment6, which ReadSeries treats as unset.
    /// </summary>
    private AlignmentKind ParseFill(string value) {
        if (value != null) {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                return AlignmentKind.Alignment1;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                return AlignmentKind.Alignment0;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                return AlignmentKind.Alignment3;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                return AlignmentKind.Alignment2;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                return AlignmentKind.Alignment4;
        }
        return AlignmentKind.Alignment6;
    }
    /// <summary>
    /// Parses a length, removing the last two characters when the text ends with either of two
    /// fixed suffixes: "2.5" plus a suffix gives 2.5, and plain "2.5" also gives 2.5. Null throws
    /// NullReferenceException at EndsWith, and non-numeric text throws FormatException.
    /// </summary>
    private double ParseLength(string value) {
        string s = value;
        if (!s.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) && !s.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
            return double.Parse(s);
        return double.Parse(s.Substring(0, s.Length - 2));
    }
    /// <summary>
    /// Maps five position names to ElementKind2 values. Null and unknown text give Element3, the
    /// same as the fourth name, so an unreadable position is indistinguishable from that one.
    /// </summary>
    private ElementKind2 ParseLegendPosition(string value) {
        if (value != null) {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                return ElementKind2.Element2;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                return ElementKind2.Element0;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                return ElementKind2.Element4;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                return ElementKind2.Element3;
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                return ElementKind2.Element1;
        }
        return ElementKind2.Element3;
    }
}
