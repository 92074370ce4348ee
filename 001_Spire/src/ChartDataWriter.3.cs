/*
 * Rebuilds each chart-type part in SeriesParts from the data source's series format records, then
 * prunes parts whose PrimaryAxisIds is empty and axes that no remaining part references. For each
 * part, a constructor is looked up by chart type. Matching records are copied into the part's
 * series node: axis ids, format, value ranges, markers, trendlines, error bars, effects, labels
 * and flags. The part is then written back and initialized. Any exception in that phase is
 * rethrown as a ProcessingException. Afterwards the workbook is saved into a uniquely named cached
 * resource, and the chart part's image store is replaced by one that points at a newly added image
 * entry.
 */
#pragma warning disable 1591

internal partial class ChartDataWriter : ShapeBase, Spire.Presentation.Charts.IChart {

    /// <summary>
    /// The method dereferences ChartData, DataSource, Document and the axis properties without null
    /// checks, so they must be set before it is called.
    /// </summary>
    internal void WriteChart() {
        ChartPartBase chartSerie;
        Spire.Presentation.Charts.ChartType charttype;
        System.Reflection.ConstructorInfo constructor;
        bool flag;
        int irecord;
        Spire.Presentation.Charts.ChartSeriesDataFormat osdf;
        AnimationNodeBase sob;
        Spire.Presentation.Collections.CellRanges cellranges;
        try {
            int serieIndex = 0;
            // Count is read on every pass, but this loop only replaces the item at serieIndex, so
            // the count does not change during this phase.
            while ((serieIndex < ChartData.ChildTimelineWriter.SeriesParts.Count)) {
                chartSerie = ((ChartPartBase)(ChartData.ChildTimelineWriter.SeriesParts[serieIndex]));
                charttype = chartSerie.GetChartType();
                // A null entry for the chart type aborts with a DocumentReadException, and the
                // catch at the end of the try block rethrows it as a ProcessingException.
                constructor = ((System.Reflection.ConstructorInfo)(ConstructorMap[charttype]));
                if ((constructor == null)) {
                    throw new Spire.Presentation.DocumentReadException(Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("敒捵捤潗楲敧瑯潫晥慩汬摥瑆敪獬杛畫畞潞捦晥暗潬潳", 0x13));
                }
                chartSerie = ((ChartPartBase)(constructor.Invoke(EmptyArgs)));
                chartSerie = ((ChartPartBase)(ChartData.ChildTimelineWriter.SeriesParts[serieIndex]));
                // Both axis id lists start empty for this part. AxisIds is refilled from the
                // matching records below, and PrimaryAxisIds is what the pruning pass after this
                // loop checks.
                chartSerie.PrimaryAxisIds.Clear();
                chartSerie.AxisIds.Clear();
                // The flag keeps axis ids from being added more than once per part when several
                // records share the same group index.
                flag = false;
                irecord = 0;
                // Every format record is scanned for each part, and only records whose GroupIndex
                // equals the part's position are applied. For example, with records whose group
                // indices are 0, 1, 0, part 0 receives records 0 and 2, and part 1 receives record
                // 1.
                while ((irecord < DataSource.GetSeriesFormats().Count)) {
                    osdf = DataSource.GetSeriesFormats()[irecord];
                    if ((osdf.GroupIndex == serieIndex)) {
                        sob = chartSerie.GetSeriesNode();
                        // 坐标轴关联
                        if (((ChartData.ChildTimelineWriter.AxisParts.Count != 0) && !flag)) {
                            // If a category or value axis exists, a primary series gets the
                            // category and series axes and a secondary series gets the value and
                            // secondary axes; if neither exists, the series and secondary pair is
                            // used.
                            if (((CategoryAxis != null) || (ValueAxis != null))) {
                                if (!osdf.IsSecondary) {
                                    chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(CategoryAxis.GetAxisId()));
                                    chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(SeriesAxis.GetAxisId()));
                                }
                                else {
                                    chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(ValueAxis.GetAxisId()));
                                    chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(SecondaryAxis.GetAxisId()));
                                }
                            }
                            else {
                                chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(SeriesAxis.GetAxisId()));
                                chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(SecondaryAxis.GetAxisId()));
                            }
                            flag = true;
                            // A depth axis adds a third id after the pair, within the same
                            // once-per-part block.
                            if ((DepthAxis != null)) {
                                chartSerie.AxisIds.Add(ChartData.ChildTimelineWriter.FindAxis(DepthAxis.GetAxisId()));
                            }
                        }
                        // The record first applies itself to the node, then the node takes the
                        // record's shape properties and line element, which are built in this
                        // Document.
                        osdf.ApplyTo(sob);
                        sob.ApplyFormat(osdf.GetShapeProperties(), osdf.LineFormat.ToElement(), Document);
                        // With AutoFlag set, the node's timing options are disabled.
                        if (AutoFlag) {
                            sob.TimingWriter.Options.Enabled = false;
                        }
                        // The record's order and index are stored as fresh value nodes on the
                        // series node.
                        sob.OrderNode = new SoundEffectNode();
                        sob.OrderNode.Value = osdf.SeriesOrder;
                        sob.ShapeTarget = new IntegerAttributeWrapper();
                        sob.ShapeTarget.Value = osdf.SeriesIndex;
                        // 设置散点图与气泡图
                        if (((osdf.ChartKind == Spire.Presentation.Charts.ChartType.Bubble)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.Bubble3D)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterSmoothLines)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterStraightLines)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers))) {
                            // Empty nodes are attached first, and each one still present is filled
                            // by WriteSeries from the X, Y or bubble-size range, using the
                            // record's number format.
                            sob.SetXValues(new ChartElementNode());
                            sob.set_EndEffect(new ChartElementNode());
                            sob.SetBubbleSizes(new ChartElementNode());
                            if ((sob.GetXValues() != null)) {
                                sob.SetXValues(this.WriteSeries(sob.GetXValues(), osdf.XValueRange, osdf.NumberFormat));
                            }
                            if ((sob.EmphasisEffect() != null)) {
                                sob.set_EndEffect(this.WriteSeries(sob.EmphasisEffect(), osdf.YValueRange, osdf.NumberFormat));
                            }
                            if ((sob.GetBubbleSizes() != null)) {
                                sob.SetBubbleSizes(this.WriteSeries(sob.GetBubbleSizes(), osdf.BubbleSizeRange, osdf.NumberFormat));
                            }
                        }
                        // 设置Marker形状
                        if (((osdf.ChartKind == Spire.Presentation.Charts.ChartType.LineMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.LineMarkers100PercentStacked)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.RadarMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.ScatterSmoothLines)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.LineMarkersStacked)
                                    || (osdf.ChartKind == Spire.Presentation.Charts.ChartType.Line))) {
                            sob.SetNode(new BarSerializer());
                            // A BarValue of 0 keeps the default, and any other value is stored as
                            // the descriptor's AxisId.
                            if ((osdf.BarValue != 0)) {
                                sob.SetNode(new BarSerializer());
                                sob.Descriptor().AxisId = osdf.BarValue;
                            }
                            sob.SetNode(new MarkerProperties());
                            // The marker type is copied only when PresetInfo exists and the
                            // record's type is not UnDefined.
                            if (((sob.PresetInfo() != null)
                                        && (osdf.MarkerType != Spire.Presentation.Charts.ChartMarkerType.UnDefined))) {
                                sob.SetNode(new MarkerProperties());
                                sob.PresetInfo().MarkerType = osdf.MarkerType;
                            }
                            // 设置趋势线
                            if ((osdf.Trendlines != null)) {
                                string namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 0x13);
                                string prefix = Document.GetRootElement().GetPrefixOfNamespace(namespaceUri);
                                sob.CoreData.Extension = ((ExtensionElement)(Document.CreateElement(prefix, Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 0x13), namespaceUri)));
                                sob.CoreData.Extension.Initialize();
                                osdf.Trendlines.WriteTo(sob.CoreData.Extension);
                            }
                        }
                        // 设置误差线
                        if ((osdf.ErrorBars != null)) {
                            // Error bars and effects are written for every chart kind, not only
                            // scatter or marker kinds.
                            osdf.ErrorBars.Write(sob, Document);
                        }
                        // 设置系列效果
                        if ((osdf.Effects != null)) {
                            osdf.Effects.Write(sob, Document);
                        }
                        // 设置标签集
                        sob.SetNode(new DataLabelSerializer());
                        if ((sob.GetNode() != null)) {
                            // Label values come from the data range of every category, collected
                            // in category order into one CellRanges.
                            cellranges = new Spire.Presentation.Collections.CellRanges();
                            foreach (Spire.Presentation.Charts.ChartCategory temppcc in DataSource.GetCategories()) {
                                cellranges.Add(temppcc.DataRange);
                            }
                            sob.SetNode(this.WriteSeries(sob.GetNode(), cellranges, osdf.NumberFormat));
                        }
                        sob.SetNode(new ChartElementNode());
                        if ((sob.EnterEffect() != null)) {
                            // The series name node is filled from the record's NameRange.
                            sob.SetNode(this.WriteSeries(sob.EnterEffect(), osdf.NameRange, osdf.NumberFormat));
                        }
                        // An Explosion of 0 is skipped, so no explosion node is created for it.
                        if ((osdf.Explosion != 0)) {
                            sob.SetNode(new IntegerValueSerializer());
                            sob.Trigger().Value = osdf.Explosion;
                        }
                        // Null leaves the invert setting absent; True or False sets IsSet to
                        // match.
                        if ((osdf.InvertState != Spire.Presentation.TriState.Null)) {
                            sob.Delay = new ChartLegendNode();
                            sob.Delay.IsSet = (osdf.InvertState == Spire.Presentation.TriState.True);
                        }
                        // The shape type applies only when the series node is a ChartSeriesEntry.
                        ChartSeriesEntry entry = ((object)sob) as ChartSeriesEntry;
                        if ((entry != null)) {
                            entry.ShapeType = new ShapeTypeHolder(osdf.ShapeKind);
                        }
                        // These part-level settings are overwritten by each matching record, so
                        // the last one wins. If records 0 and 2 both match part 0, the part keeps
                        // record 2's values.
                        chartSerie.SetVaryColors(osdf.IsVaryColor);
                        chartSerie.SetFirstSliceAngle(osdf.FirstSliceAngleInPieChart);
                        chartSerie.SetSeriesLines(osdf.HasSeriesLines);
                    }
                    irecord = (irecord + 1);
                }
                // The part is stored back at its index before Initialize receives the chart type
                // and the writer.
                ChartData.ChildTimelineWriter.SeriesParts[serieIndex] = chartSerie;
                chartSerie.Initialize(charttype, ChartData.ChildTimelineWriter);
                serieIndex = (serieIndex + 1);
            }
            // 删除没有坐标轴的系列
            for (int i = ChartData.ChildTimelineWriter.SeriesParts.Count - 1; (i >= 0); i = (i - 1)) {
                if (((ChartData.ChildTimelineWriter.SeriesParts[i] as ChartPartBase).PrimaryAxisIds.Count == 0)) {
                    ChartData.ChildTimelineWriter.SeriesParts.Remove(ChartData.ChildTimelineWriter.SeriesParts[i]);
                }
            }
            // 删除未被引用的坐标轴
            for (int i_1 = ChartData.ChildTimelineWriter.AxisParts.Count - 1; (i_1 >= 0); i_1 = (i_1 - 1)) {
                // References are counted by object identity between each remaining part's AxisIds
                // entries and the axis's BackgroundFill. Because this pass runs after series
                // pruning, ids held only by removed parts do not keep an axis alive.
                int useCount = 0;
                foreach (ChartPartBase temp in ChartData.ChildTimelineWriter.SeriesParts) {
                    foreach (AxisIdElement temprange in temp.AxisIds) {
                        if (((object)temprange == (object)(ChartData.ChildTimelineWriter.AxisParts[i_1] as ElementDispatcher).BackgroundFill)) {
                            useCount = (useCount + 1);
                        }
                    }
                }
                if ((useCount == 0)) {
                    ChartData.ChildTimelineWriter.AxisParts.Remove(ChartData.ChildTimelineWriter.AxisParts[i_1]);
                }
            }
        }
        catch (System.Exception e) {
            // Any failure in the series or axis phase is rethrown with its message and the
            // original exception as the inner exception.
            throw new ProcessingException(e.Message, e);
        }
        // 随机名防止DOM中有重名问题
        string rdname = Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 0x13) + System.Guid.NewGuid() + Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 0x13);
        CachedResource resource = new CachedResource(rdname);
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        // The workbook is written into memory and then copied into a byte array sized to the
        // stream length. The cast to int limits that copy to lengths that fit in an int.
        DataSource.Workbook.SaveToStream(ms);
        resource.Data = new byte[ms.Length];
        // The position is reset to 0 because Read copies from the stream's current position, which
        // is past the data after saving.
        ms.Position = 0;
        ms.Read(resource.Data, 0, (int)ms.Length);
        resource.Location = Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 0x13);
        // The resource is registered before the image entry below is added from its Source.
        Presentation.Resources.ResourceRegistry.Register(resource);

        string img = this.Document.Package.ChartPart.ImageStore.ImageId;
        // Any image already stored under the old id is removed first, so only the new entry is
        // left.
        if (this.Document.GetImages().Find(img) != null) {
            this.Document.GetImages().Remove(img);
        }
        AnimationItem temp_image = Document.GetImages().Add(Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 0x13), resource.Source);
        // A new image store replaces the old one and takes the id of the image just added.
        this.Document.Package.ChartPart.ImageStore = new ChartImageStore();
        this.Document.Package.ChartPart.ImageStore.ImageId = temp_image.GetId();
    }
}
#pragma warning restore 1591
