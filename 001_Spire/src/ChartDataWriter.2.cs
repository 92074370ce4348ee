/*
 * Turns a chart's stored parts and related resources into a series data source, then writes the
 * chart's current settings back into the document model before saving. LoadSeries builds
 * DataSource either by reading every chart part or from a related cached resource, and falls back
 * to reading the parts when the resource is unusable. It then builds one series format per series.
 * PptxPrepareForSaving copies text, walls, rotation, data table, blanks mode, effects, legend and
 * plot area into ChartData. Axis slots and WriteChart run only once IsCompleted has been set by
 * LoadSeries.
 */
using System;
using System.Collections;

using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class ChartDataWriter : ShapeBase, IChart
{
    /// <summary>
    /// Runs at most once, because IsCompleted stays true after the first full run; fromDocument
    /// chooses between reading the chart parts directly and trying the document's relationships
    /// first.
    /// </summary>
    private void LoadSeries(bool fromDocument)
    {
        if (IsCompleted)
            return;

        if (fromDocument)
        {
            // One reader is threaded through all parts: each LoadSeriesData call receives the
            // reader returned for the previous part, so the data of every part builds up in a
            // single reader.
            PresentationReader reader = new PresentationReader();
            for (int index = 0; index < Document.ChartSpace.Content.Chart.ChildTimelineWriter.Parts.Count; index++)
            {
                reader = ChartDataSource.LoadSeriesData((ChartPartBase)Document.ChartSpace.Content.Chart.ChildTimelineWriter.Parts[index], reader);
            }
            DataSource = new ChartDataSource(this, reader);
        }
        else
        {
            // Scans the relationships for one of the wanted type; the break after the try ends the
            // scan at the first match whose resource loads without an exception.
            foreach (AnimationItem item in Document.GetRelationships())
            {
                if (item.GetRelationshipType() != AnimationEffectCollection.GetString("", 2))
                    continue;

                try
                {
                    DataSource = new ChartDataSource(this, (CachedResource)Spire.Presentation.Presentation.Current.Resources.Table[item.GetTargetId()]);
                    // Every series of every part is checked for data references; when one has
                    // none, DataSource is cleared so the block below rebuilds it from the chart
                    // parts.
                    foreach (ChartPartBase part in ChartData.ChildTimelineWriter.Parts)
                    {
                        foreach (AnimationNodeBase series in part.Series)
                        {
                            if (!DataSource.HasDataReferences(series))
                            {
                                DataSource = null;
                                break;
                            }
                        }
                    }
                    break;
                }
                catch (Exception ex)
                {
                    // A failing resource is logged and the scan moves on to the next matching
                    // relationship instead of stopping the load.
                    GraphicsUtils.LogException(ex);
                }
            }
        }

        // Reached when no relationship gave a usable source or the resource lacked series
        // references; it reads the parts exactly as the document path does.
        if (DataSource == null)
        {
            PresentationReader fallbackReader = new PresentationReader();
            for (int index = 0; index < Document.ChartSpace.Content.Chart.ChildTimelineWriter.Parts.Count; index++)
            {
                fallbackReader = ChartDataSource.LoadSeriesData((ChartPartBase)Document.ChartSpace.Content.Chart.ChildTimelineWriter.Parts[index], fallbackReader);
            }
            DataSource = new ChartDataSource(this, fallbackReader);
        }

        // For each series, a missing TextRange is taken from its part, and a stock part supplies
        // its frame part when the series has no settings, before the series format is built.
        foreach (ChartPartBase part in ChartData.ChildTimelineWriter.Parts)
        {
            foreach (AnimationNodeBase series in part.Series)
            {
                if (series.TextRange == null)
                    series.TextRange = part.TextRange;

                if (series.Settings() == null && part is StockChartPart)
                    series.SetFramePart(((StockChartPart)part).FramePart);

                DataSource.BuildSeriesFormat(series, part.GetChartType());
                // The entry at index Count - 1 is taken to be the format just built for this
                // series, so it receives the part's style, group and extra options.
                DataSource.GetSeriesFormats()[DataSource.GetSeriesFormats().Count - 1].StyleOption = part.GetStyleOption();
                DataSource.GetSeriesFormats()[DataSource.GetSeriesFormats().Count - 1].GroupOption = part.GetGroupOption();
                DataSource.GetSeriesFormats()[DataSource.GetSeriesFormats().Count - 1].ExtraOption = part.GetExtraOption();
            }
        }

        // Marks the load as done, so later calls return at once and PptxPrepareForSaving goes on
        // to write axes and the chart.
        IsCompleted = true;
    }

    internal override void PptxPrepareForSaving(PropertyBag writer)
    {
        base.PptxPrepareForSaving(writer);

        // The writer is set to null when there is no text, so a text element from an earlier save
        // is not written again.
        if (HasTextArea && TextArea.HasContent())
        {
            ChartData.CommandWriter = new CommandSerializer();
            TextArea.Save(ChartData.CommandWriter);
        }
        else
        {
            ChartData.CommandWriter = null;
        }

        Document.ChartSpace.Content.StyleCodec = new RowCountCodec();
        // The stored count is the style's numeric value plus one; a style whose value is 3 is
        // stored as 4.
        Document.ChartSpace.Content.StyleCodec.RowCount = (int)Style + 1;

        // A wall is written only when it is customized; otherwise the behavior element already in
        // ChartData is left as it is.
        if (BackWall.IsCustomized())
        {
            ChartData.EntranceBehavior = new NamedElementReader(AnimationEffectCollection.GetString("", 0));
            BackWall.Save(ChartData.EntranceBehavior);
        }

        if (FloorWall.IsCustomized())
        {
            ChartData.ExitBehavior = new NamedElementReader(AnimationEffectCollection.GetString("", 0));
            FloorWall.Save(ChartData.ExitBehavior);
        }

        if (SideWall.IsCustomized())
        {
            ChartData.EmphasisBehavior = new NamedElementReader(AnimationEffectCollection.GetString("", 0));
            SideWall.Save(ChartData.EmphasisBehavior);
        }

        // The bar shape is replaced only when a shape is already present and ShapeType is not
        // None.
        if (ChartData.ChildTimelineWriter.GetBarOptions().GetShape() != null && ShapeType != ChartShapeType.None)
        {
            ChartData.ChildTimelineWriter.GetBarOptions().SetShape(new ShapeTypeHolder(ShapeType));
        }

        if (Rotation3D != null)
        {
            ChartData.ConditionListWriter = new EffectSerializer();
            Rotation3D.Save(ChartData.ConditionListWriter);
        }

        if (HasDataTable)
        {
            ChartData.ChildTimelineWriter.DataTableWriter = new SlideChildSerializer();
            DataTable.Save(ChartData.ChildTimelineWriter.DataTableWriter, this);
        }
        else
        {
            ChartData.ChildTimelineWriter.DataTableWriter = null;
        }

        // Zero writes no element, while every other blanks mode is stored in a new DisplayState.
        if (DisplayBlanksAs == DisplayBlanksAsType.Zero)
        {
            ChartData.ParameterListWriter = null;
        }
        else
        {
            ChartData.ParameterListWriter = new DisplayState();
            ChartData.ParameterListWriter.Value = DisplayBlanksAs;
        }

        if (EffectFormat.HasEffects())
        {
            string namespaceUri = AnimationEffectCollection.GetString("", 0);
            // The prefix comes from the root node, so the new extension element uses the prefix
            // the document already binds to that namespace.
            string prefix = Document.GetRootNode().GetPrefixOfNamespace(namespaceUri);
            Document.ChartSpace.Content.Extension = (ExtensionElement)Document.CreateElement(prefix, AnimationEffectCollection.GetString("", 0), namespaceUri);
            Document.ChartSpace.Content.Extension.Initialize();
            EffectFormat.Save(Document.ChartSpace.Content.Extension);
        }
        else
        {
            Document.ChartSpace.Content.Extension = null;
        }

        ChartData.ChildTimelineWriter.GetBarOptions().SetDepthGap(DepthGap);
        ChartData.ChildTimelineWriter.GetBarOptions().SetGapWidth(Gap);

        if (HasLegend)
        {
            ChartData.TimeNodeWriter = new TimeNodeSerializer();
            Legend.Save(ChartData.TimeNodeWriter, this);
        }
        else
        {
            ChartData.TimeNodeWriter = null;
        }

        // The plot area is written into the same timeline writer that holds the parts and axis
        // slots used below.
        PlotArea.Save(ChartData.ChildTimelineWriter);
        ChartData.ColorEffectWriter = new BooleanFlagSerializer();
        ChartData.ColorEffectWriter.HasValue = HasLegend2;

        // Axis slots and the chart body are written only after LoadSeries has completed.
        if (IsCompleted)
        {
            if (ChartData.ChildTimelineWriter.AxisSlots.Count != 0)
            {
                // Checks whether any existing slot already carries the value axis id or the
                // secondary axis id.
                bool hasValueAxisSlot = false;
                bool hasSecondaryAxisSlot = false;
                ArrayList slots = ChartData.ChildTimelineWriter.AxisSlots;
                for (int index = 0; index < slots.Count; index++)
                {
                    if (ValueAxis != null && (slots[index] as ElementDispatcher).BackgroundFill.AxisId == ValueAxis.GetId())
                        hasValueAxisSlot = true;

                    if (SecondaryAxis != null && (slots[index] as ElementDispatcher).BackgroundFill.AxisId == SecondaryAxis.GetId())
                        hasSecondaryAxisSlot = true;
                }

                // When slots exist but none has the value axis id, a new slot with that id is
                // appended; the same is done for the secondary axis below.
                if (!hasValueAxisSlot && ValueAxis != null)
                {
                    int slotIndex = slots.Add(new DateAxisData());
                    (slots[slotIndex] as ElementDispatcher).BackgroundFill = new AxisIdElement();
                    (slots[slotIndex] as ElementDispatcher).BackgroundFill.AxisId = ValueAxis.GetId();
                }

                if (!hasSecondaryAxisSlot && SecondaryAxis != null)
                {
                    int slotIndex = slots.Add(new AxisSlot());
                    (slots[slotIndex] as ElementDispatcher).BackgroundFill = new AxisIdElement();
                    (slots[slotIndex] as ElementDispatcher).BackgroundFill.AxisId = SecondaryAxis.GetId();
                }
            }

            // Each axis that is present prepares its own slot, in the order category, value,
            // series, secondary, depth.
            if (CategoryAxis != null)
                CategoryAxis.PrepareForSaving(ChartData.ChildTimelineWriter.AxisSlots, 1, this);

            if (ValueAxis != null)
                ValueAxis.PrepareForSaving(ChartData.ChildTimelineWriter.AxisSlots, 1, this);

            if (SeriesAxis != null)
                SeriesAxis.PrepareForSaving(ChartData.ChildTimelineWriter.AxisSlots, 0, this);

            if (SecondaryAxis != null)
                SecondaryAxis.PrepareForSaving(ChartData.ChildTimelineWriter.AxisSlots, 0, this);

            if (DepthAxis != null)
                DepthAxis.PrepareForSaving(ChartData.ChildTimelineWriter.AxisSlots, 2, this);

            // The chart is written last, after every axis has prepared its slot.
            WriteChart();
        }

        base.PptxPrepareForSaving(writer);
    }
}
