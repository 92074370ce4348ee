/*
 * Rebuilds every chart group's series from the active builder's series formats, then saves the
 * builder's data into a new package part and points the chart at it. Each group in
 * ChartData.aewj.avva has its series list (fsu) and axis list (fsv) emptied and is refilled from
 * the formats whose groupIndex equals its position, covering axes, ranges, markers, trend lines,
 * error bars, categories and values. After the groups are rebuilt, groups left without series are
 * dropped when more than one group exists, and entries of avvf that no group's fsv references are
 * removed. The pruning depends on the group loop having filled fsu and fsv first, and the relation
 * swap at the end reads the old relation id before it replaces pqa.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class PresentationChart : ChartElementBase, IChart
{
    /// <summary>
    /// Runs in three phases that must stay in this order: rebuild groups, prune unused groups and
    /// axis entries, then write and relink the embedded data part.
    /// </summary>
    internal void RebuildChartSeries()
    {
        // The same key value is passed to every TextLineFormatCollection.b lookup in this method.
        int stringKey = 10;
        // Walks groups by index because the slot at groupPosition is written back once the group's
        // series are rebuilt.
        for (int groupPosition = 0; groupPosition < ChartData.aewj.avva.Count; groupPosition++)
        {
            ChartGroup group = (ChartGroup)ChartData.aewj.avva[groupPosition];
            ChartType chartType = group.__n5feceb66ffc86f38d952786c();
            // Cache maps each chart type to a constructor; a chart type with no entry throws
            // DocumentReadException before the group is changed.
            ConstructorInfo constructor = (ConstructorInfo)Cache[chartType];
            if (constructor == null)
            {
                throw new DocumentReadException(TextLineFormatCollection.b("", stringKey));
            }
            group = (ChartGroup)constructor.Invoke(Defaults);
            // The group worked on from here is the one already stored at this position, so its own
            // settings are kept while its series and axis lists are emptied below.
            group = (ChartGroup)ChartData.aewj.avva[groupPosition];
            // fsu must start empty because an empty fsu later marks the group for removal, and fsv
            // must start empty because its references decide which avvf entries survive.
            group.fsu.Clear();
            group.fsv.Clear();
            // Makes axis references get added once per group, from the first matching format, even
            // when several formats share the group.
            bool axesAdded = false;
            // For bubble groups a positive chart-level value wins; otherwise a value of zero or
            // below is replaced by 100. Example: chart value 0 and group value -5 gives 100, chart
            // value 0 and group value 150 keeps 150, chart value 80 gives 80.
            if (chartType == ChartType.Bubble || chartType == ChartType.Bubble3D)
            {
                ChartScale scale = group as ChartScale;
                if (__n35135aaa6cc23891b40cb3f3() > 0)
                {
                    scale.asaz.aiju = __n35135aaa6cc23891b40cb3f3();
                }
                else if (scale.asaz.aiju <= 0)
                {
                    scale.asaz.aiju = 100;
                }
            }
            // A format is used only by the group whose position equals its groupIndex, so a format
            // whose groupIndex matches no position produces no series.
            for (int formatIndex = 0; formatIndex < ActiveBuilder.bbhs().Count; formatIndex++)
            {
                ChartSeriesDataFormat format = ActiveBuilder.bbhs()[formatIndex];
                if (format.groupIndex != groupPosition)
                {
                    continue;
                }
                // The series is created through the group so it is added to that group, and its
                // visibility is copied from the format.
                ChartSeries3 series = group.__n6b86b273ff34fce19d6b804e();
                series.dpf = format.isVisible;
                // Axis references are added only when avvf has entries; useSecondAxis picks
                // between the two pairs, and the depth axis, when present, is appended as a third
                // reference.
                if (ChartData.aewj.avvf.Count != 0 && !axesAdded)
                {
                    if (AxisX != null || AxisY != null)
                    {
                        if (!format.useSecondAxis)
                        {
                            group.fsv.Add(ChartData.aewj.avvh(AxisX.bii()));
                            group.fsv.Add(ChartData.aewj.avvh(AxisZ.bii()));
                        }
                        else
                        {
                            group.fsv.Add(ChartData.aewj.avvh(AxisY.bii()));
                            group.fsv.Add(ChartData.aewj.avvh(SecondaryAxis.bii()));
                        }
                    }
                    else
                    {
                        group.fsv.Add(ChartData.aewj.avvh(AxisZ.bii()));
                        group.fsv.Add(ChartData.aewj.avvh(SecondaryAxis.bii()));
                    }
                    axesAdded = true;
                    if (DepthAxis != null)
                    {
                        group.fsv.Add(ChartData.aewj.avvh(DepthAxis.bii()));
                    }
                }
                format.ApplyLineFormat(series);
                // The range text and named range are applied after the line format, with oyk
                // passed along as the owning document.
                series.__n5feceb66ffc86f38d952786c(format.GetRangeText(), format.namedRange.bffq(), oyk);
                if (IsSelected)
                {
                    series.dov.avur.fre = false;
                }
                // Fresh index and ordering elements carry the format's lastPointIndex and
                // seriesIndex into the series.
                series.dox = new IndexElement();
                series.dox.Priority = format.lastPointIndex;
                series.doy = new BlipSerializer();
                series.doy.bben = format.seriesIndex;
                // Existing trend lines are replaced only when the format has at least one and the
                // series exposes a collection; otherwise the series keeps what it had.
                if (format.TrendLines != null && format.TrendLines.Count > 0 && series.__nd4735e3a265e16eee03f5971() != null)
                {
                    series.__nd4735e3a265e16eee03f5971().Clear();
                    for (int trendIndex = 0; trendIndex < format.TrendLines.Count; trendIndex++)
                    {
                        series.__nd4735e3a265e16eee03f5971().Add(format.TrendLines[trendIndex]);
                    }
                }
                // Bubble and scatter series get three new references, then each one is filled from
                // xValues, yValues or bubbles through WriteTextFields, each guarded by a null
                // check on its source.
                if (format.SeriesType == ChartType.Bubble
                    || format.SeriesType == ChartType.Bubble3D
                    || format.SeriesType == ChartType.ScatterMarkers
                    || format.SeriesType == ChartType.ScatterSmoothLinesAndMarkers
                    || format.SeriesType == ChartType.ScatterSmoothLines
                    || format.SeriesType == ChartType.ScatterStraightLines
                    || format.SeriesType == ChartType.ScatterStraightLinesAndMarkers)
                {
                    series.__nd4735e3a265e16eee03f5971(new CellReference2());
                    series.__n6b86b273ff34fce19d6b804e(new CellReference2());
                    series.__n4e07408562bedb8b60ce05c1(new CellReference2());
                    if (series.__n4b227777d4dd1fc61c6f884f() != null)
                    {
                        series.__nd4735e3a265e16eee03f5971(WriteTextFields(series.__n4b227777d4dd1fc61c6f884f(), format.xValues, format.seriesText));
                    }
                    if (series.__n4e07408562bedb8b60ce05c1() != null)
                    {
                        series.__n6b86b273ff34fce19d6b804e(WriteTextFields(series.__n4e07408562bedb8b60ce05c1(), format.yValues, format.seriesText));
                    }
                    if (series.__n7902699be42c8a8e46fbbb45() != null)
                    {
                        series.__n4e07408562bedb8b60ce05c1(WriteTextFields(series.__n7902699be42c8a8e46fbbb45(), format.bubbles, format.seriesText));
                    }
                }
                // For marker-capable types the marker settings and format are recreated; the size
                // is applied only when nonzero and the style only when it is not UnDefined.
                if (format.SeriesType == ChartType.LineMarkers
                    || format.SeriesType == ChartType.LineMarkers100PercentStacked
                    || format.SeriesType == ChartType.RadarMarkers
                    || format.SeriesType == ChartType.ScatterMarkers
                    || format.SeriesType == ChartType.StockHighLowClose
                    || format.SeriesType == ChartType.StockOpenHighLowCase
                    || format.SeriesType == ChartType.StockVolumeHighLowCase
                    || format.SeriesType == ChartType.StockVolumeOpenHighLowCase
                    || format.SeriesType == ChartType.ScatterSmoothLinesAndMarkers
                    || format.SeriesType == ChartType.ScatterStraightLinesAndMarkers
                    || format.SeriesType == ChartType.ScatterSmoothLines
                    || format.SeriesType == ChartType.LineMarkersStacked
                    || format.SeriesType == ChartType.Line)
                {
                    series.__n5feceb66ffc86f38d952786c(new ChartMarkerSettings());
                    if (format.markerSize != 0)
                    {
                        series.__n5feceb66ffc86f38d952786c(new ChartMarkerSettings());
                        series.__n4fc82b26aecb47d2868c4efb().rrh = format.markerSize;
                    }
                    series.__n5feceb66ffc86f38d952786c(new ChartMarkerFormat());
                    if (series.__n19581e27de7ced00ff1ce50b() != null && format.markerStyle != ChartMarkerType.UnDefined)
                    {
                        series.__n5feceb66ffc86f38d952786c(new ChartMarkerFormat());
                        series.__n19581e27de7ced00ff1ce50b().aiis = format.markerStyle;
                    }
                    // A marker fill needs its own element created in oyk's document, using the
                    // prefix already bound to the namespace, before markerFill writes its settings
                    // into it.
                    if (format.markerFill != null)
                    {
                        string namespaceUri = TextLineFormatCollection.b("", stringKey);
                        string prefix = oyk.dan().GetPrefixOfNamespace(namespaceUri);
                        series.dpc.ayeu = (ColorModeSettings)oyk.CreateElement(prefix, TextLineFormatCollection.b("", stringKey), namespaceUri);
                        series.dpc.ayeu.__nd4735e3a265e16eee03f5971();
                        format.markerFill.beu(series.dpc.ayeu);
                    }
                }
                // The error bars are first bound to this format; when no value is set or it is 0,
                // a default follows the value type: FixedValue 0.1, Percentage 5,
                // StandardDeviation 1, and any other type keeps a new ErrorValueData as created.
                if (format.errorBarsX != null)
                {
                    format.errorBarsX.aydu(format, format.errorBarsX.aydv());
                    if (format.errorBarsX.aydo == null || format.errorBarsX.aydo.asat == 0f)
                    {
                        format.errorBarsX.aydo = new ErrorValueData();
                        switch (format.errorBarsX.aydj.adhw)
                        {
                            case ErrorValueType.FixedValue:
                                format.errorBarsX.aydo.asat = 0.1f;
                                break;
                            case ErrorValueType.Percentage:
                                format.errorBarsX.aydo.asat = 5f;
                                break;
                            case ErrorValueType.StandardDeviation:
                                format.errorBarsX.aydo.asat = 1f;
                                break;
                        }
                    }
                }
                // Same rule as for the X error bars, applied to the Y error bars with the same
                // default values.
                if (format.errorBarsY != null)
                {
                    format.errorBarsY.aydu(format, format.errorBarsY.aydv());
                    if (format.errorBarsY.aydo == null || format.errorBarsY.aydo.asat == 0f)
                    {
                        format.errorBarsY.aydo = new ErrorValueData();
                        switch (format.errorBarsY.aydj.adhw)
                        {
                            case ErrorValueType.FixedValue:
                                format.errorBarsY.aydo.asat = 0.1f;
                                break;
                            case ErrorValueType.Percentage:
                                format.errorBarsY.aydo.asat = 5f;
                                break;
                            case ErrorValueType.StandardDeviation:
                                format.errorBarsY.aydo.asat = 1f;
                                break;
                        }
                    }
                }
                // Each type test below stands alone; container and legend series take both X and Y
                // error bars, while the remaining kinds take only the Y bars.
                if (series is ContainerSerializer)
                {
                    ContainerSerializer containerSerializer = (ContainerSerializer)series;
                    if (format.errorBarsX != null)
                    {
                        containerSerializer.ListItems.Add(format.errorBarsX);
                    }
                    if (format.errorBarsY != null)
                    {
                        containerSerializer.ListItems.Add(format.errorBarsY);
                    }
                }
                if (series is ChartLegend2)
                {
                    ChartLegend2 legend = (ChartLegend2)series;
                    if (format.errorBarsX != null)
                    {
                        legend.akrl.Add(format.errorBarsX);
                    }
                    if (format.errorBarsY != null)
                    {
                        legend.akrl.Add(format.errorBarsY);
                    }
                }
                if (series is TextBodySerializer)
                {
                    TextBodySerializer textBody = (TextBodySerializer)series;
                    if (format.errorBarsY != null)
                    {
                        textBody.Effects = format.errorBarsY;
                    }
                }
                if (series is ErrorBarsList)
                {
                    ErrorBarsList errorBarsList = (ErrorBarsList)series;
                    if (format.errorBarsY != null)
                    {
                        errorBarsList.fui.Add(format.errorBarsY);
                    }
                }
                if (series is SlidePartSerializer)
                {
                    SlidePartSerializer partSerializer = (SlidePartSerializer)series;
                    if (format.errorBarsY != null)
                    {
                        // aydi is cleared before the Y error bars are added to the slide part's
                        // runs.
                        format.errorBarsY.aydi = null;
                        partSerializer.Runs.Add(format.errorBarsY);
                    }
                }
                // Optional per-series extras and per-point data are written straight into the
                // series, using oyk as the document.
                if (format.bit != null)
                {
                    format.bit.bfik(series, oyk);
                }
                if (format.dataPoints != null)
                {
                    format.dataPoints.bfcc(series, oyk);
                }
                // A new category table is set before the categories are written into it.
                series.__n5feceb66ffc86f38d952786c(new CellTableContext());
                int cellCount = ActiveBuilder.bbhp().Count;
                // Cell fields are written only when the first and last categories differ in both
                // row and column. Example: row 1 column 1 to row 4 column 2 takes this branch,
                // while row 1 column 1 to row 4 column 1 falls through to WriteCellValues.
                if (cellCount > 0
                    && ActiveBuilder.bbhp()[0].DataRange.Row != ActiveBuilder.bbhp()[cellCount - 1].DataRange.Row
                    && ActiveBuilder.bbhp()[0].DataRange.Column != ActiveBuilder.bbhp()[cellCount - 1].DataRange.Column)
                {
                    CellRanges ranges = new CellRanges();
                    foreach (ChartCategory category in ActiveBuilder.bbhp())
                    {
                        ranges.Add(category.DataRange);
                    }
                    series.__n5feceb66ffc86f38d952786c(WriteCellFields(series.__n5feceb66ffc86f38d952786c(), ranges, ActiveBuilder.bbhp().bfbm, true));
                    if (__n5f9c4ab08cac7457e9111a30().HasMultiLvlLbl)
                    {
                        // With merging on, the first label level is scanned from its end; when an
                        // entry's text equals the one before it, the category at index aiix*2 is
                        // blanked. Example: texts A, A, B blank the category for the second A,
                        // after which the table is rebuilt from the updated ranges.
                        if (__n5f9c4ab08cac7457e9111a30().IsMergeSameLabel)
                        {
                            EntryCollection entries = (EntryCollection)series.__n5feceb66ffc86f38d952786c().dqd.bbfj.fsp[0];
                            for (int entryIndex = entries.andb.Count - 1; entryIndex > 0; entryIndex--)
                            {
                                ChartCellRange current = (ChartCellRange)entries.andb[entryIndex];
                                ChartCellRange previous = (ChartCellRange)entries.andb[entryIndex - 1];
                                if (current.aiiy.InnerText.Equals(previous.aiiy.InnerText))
                                {
                                    ActiveBuilder.bbhp()[current.aiix * 2].DataRange.Value = null;
                                }
                            }
                            series.__n5feceb66ffc86f38d952786c(new CellTableContext());
                            series.__n5feceb66ffc86f38d952786c(WriteCellFields(series.__n5feceb66ffc86f38d952786c(), ranges, ActiveBuilder.bbhp().bfbm, true));
                        }
                        else
                        {
                            EntryCollection firstEntries = (EntryCollection)series.__n5feceb66ffc86f38d952786c().dqd.bbfj.fsp[0];
                            EntryCollection secondEntries = (EntryCollection)series.__n5feceb66ffc86f38d952786c().dqd.bbfj.fsp[1];
                            // Without merging, only a second level longer than the first is
                            // checked; each second-level entry from index 1 whose aiix matches no
                            // first-level entry copies the category value two places back.
                            // Example: secondIndex 3 copies category 4 into category 6.
                            if (secondEntries.Count() > firstEntries.Count())
                            {
                                ArrayList missingEntries = new ArrayList();
                                for (int secondIndex = 1; secondIndex < secondEntries.Count(); secondIndex++)
                                {
                                    bool notFound = true;
                                    for (int firstIndex = 1; firstIndex < firstEntries.Count(); firstIndex++)
                                    {
                                        if (secondEntries.andd(secondIndex).aiix == firstEntries.andd(firstIndex).aiix)
                                        {
                                            notFound = false;
                                        }
                                    }
                                    if (notFound)
                                    {
                                        ChartCellRange missing = new ChartCellRange();
                                        int rowIndex = secondIndex * 2;
                                        ActiveBuilder.bbhp()[rowIndex].DataRange.Value = ActiveBuilder.bbhp()[rowIndex - 2].DataRange.Value;
                                        missingEntries.Add(missing);
                                    }
                                }
                                // The category table is rebuilt only when at least one category
                                // value was copied.
                                if (missingEntries.Count > 0)
                                {
                                    series.__n5feceb66ffc86f38d952786c(new CellTableContext());
                                    series.__n5feceb66ffc86f38d952786c(WriteCellFields(series.__n5feceb66ffc86f38d952786c(), ranges, ActiveBuilder.bbhp().bfbm, true));
                                }
                            }
                        }
                    }
                }
                else if (series.__n5feceb66ffc86f38d952786c() != null)
                {
                    CellRanges rowRanges = new CellRanges();
                    foreach (ChartCategory category in ActiveBuilder.bbhp())
                    {
                        rowRanges.Add(category.DataRange);
                    }
                    series.__n5feceb66ffc86f38d952786c(WriteCellValues(series.__n5feceb66ffc86f38d952786c(), rowRanges, ActiveBuilder.bbhp().bfbm));
                }
                // The series values come from format.values through a fresh reference, written
                // only when that reference is available.
                series.__n5feceb66ffc86f38d952786c(new CellReference2());
                if (series.__n6b86b273ff34fce19d6b804e() != null)
                {
                    series.__n5feceb66ffc86f38d952786c(WriteTextFields(series.__n6b86b273ff34fce19d6b804e(), format.values, format.seriesText));
                }
                // A distance of 0 leaves the count setting unset.
                if (format.distance != 0)
                {
                    series.__n5feceb66ffc86f38d952786c(new CountSerializer());
                    series.__n2c624232cdd221771294dfbb().ItemCount = format.distance;
                }
                // TriState.Null leaves smoothing unset; True and False become the flag akpm.
                if (format.smoothState != TriState.Null)
                {
                    series.dpa = new ChartDisplayOptions();
                    series.dpa.akpm = format.smoothState == TriState.True;
                }
                if (series is SlidePartSerializer)
                {
                    SlidePartSerializer fillSerializer = (SlidePartSerializer)series;
                    // Slide part series take a fill built from the format's markerShape.
                    fillSerializer.Fill = new ChartFillFormat(format.markerShape);
                }
                // These group-level settings are called once for every matching format, all on the
                // same group.
                group.__n5feceb66ffc86f38d952786c(format.IsVaryColor);
                group.__n5feceb66ffc86f38d952786c(format.FirstSliceAngleInPieChart);
                group.__n6b86b273ff34fce19d6b804e(format.HasSeriesLines);
            }
            // The rebuilt group is stored back at its slot and then finished with its chart type
            // and the chart data.
            ChartData.aewj.avva[groupPosition] = group;
            group.__n5feceb66ffc86f38d952786c(chartType, ChartData.aewj);
        }
        // A lone group is kept even without series; with several, empty ones are removed walking
        // backwards so removals don't shift indices still to be visited.
        if (ChartData.aewj.avva.Count > 1)
        {
            for (int position = ChartData.aewj.avva.Count - 1; position >= 0; position--)
            {
                if ((ChartData.aewj.avva[position] as ChartGroup).fsu.Count == 0)
                {
                    ChartData.aewj.avva.Remove(ChartData.aewj.avva[position]);
                }
            }
        }
        // An avvf entry survives only if some group's fsv holds its frm as the same object, since
        // ReferenceEquals is used rather than value equality.
        for (int elementIndex = ChartData.aewj.avvf.Count - 1; elementIndex >= 0; elementIndex--)
        {
            int referenceCount = 0;
            foreach (ChartGroup chartGroup in ChartData.aewj.avva)
            {
                foreach (FrameRef frame in chartGroup.fsv)
                {
                    if (object.ReferenceEquals(frame, (ChartData.aewj.avvf[elementIndex] as ChartElementSerializer).frm))
                    {
                        referenceCount++;
                    }
                }
            }
            if (referenceCount == 0)
            {
                ChartData.aewj.avvf.Remove(ChartData.aewj.avvf[elementIndex]);
            }
        }
        // A new Guid in the part name keeps each call's part name distinct from earlier ones.
        string partName = string.Concat(TextLineFormatCollection.b("", stringKey), Guid.NewGuid(), TextLineFormatCollection.b("", stringKey));
        PartEntry partEntry = new PartEntry(partName);
        // The builder's data is written to memory, then the stream is rewound to 0 so the single
        // Read copies all of it into aeqz.
        MemoryStream stream = new MemoryStream();
        ActiveBuilder.bbhk.ames(stream);
        partEntry.aeqz = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(partEntry.aeqz, 0, (int)stream.Length);
        partEntry.aeqy = TextLineFormatCollection.b("", stringKey);
        // The new part is registered with the presentation before the chart's relation is pointed
        // at it.
        Spire.Presentation.Presentation.ccg.akeh.dgm(partEntry);
        // The old relation id is read from pqa and removed if it resolves, before pqa is replaced.
        string relationId = oyk.axzu.ayda.pqa.avwl;
        if (oyk.daj().axyf(relationId) != null)
        {
            oyk.daj().axye(relationId);
        }
        // The new relation targets the new part's aeqx, and its id is stored on a new
        // ChartPackage.
        PropertyEntry relation = oyk.daj().axyc(TextLineFormatCollection.b("", stringKey), partEntry.aeqx);
        oyk.axzu.ayda.pqa = new ChartPackage();
        oyk.axzu.ayda.pqa.avwl = relation.bayd();
    }
}
