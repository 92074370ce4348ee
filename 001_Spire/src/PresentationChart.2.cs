/*
 * Fills a chart's save model from its in-memory settings just before a presentation is written.
 * The one method copies the text area, walls, 3D rotation, data table, blank-cell mode, effects,
 * legend and plot area into serializer objects on ChartData and on the chart document's ChartInfo.
 * Several of these are set to null when the feature is absent, so a value left from an earlier
 * save does not carry over. When a plot area exists, it first makes sure the axis-id list holds
 * the value axis and the secondary axis. Each axis then prepares itself against that shared list,
 * and the series are rebuilt.
 */
using System.Collections;
using System.Reflection;

using Spire.Presentation.Charts;

internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart
{
    /// <summary>
    /// Base preparation runs twice, once before and once after the writes below, so the second pass
    /// sees the filled-in ChartData.
    /// </summary>
    internal override void PptxPrepareForSaving(SaveContext context)
    {
        // The same key goes to every DecodeString call in this method.
        int stringKey = 13;

        base.PptxPrepareForSaving(context);

        if (HasTextArea && TextArea.HasContent())
        {
            // A fresh serializer is built on every save. The else branch clears it, so an emptied
            // text area writes nothing.
            ChartData.TextAreaSerializer = new ShapeSerializer();
            TextArea.WriteTo(ChartData.TextAreaSerializer);
        }
        else
        {
            ChartData.TextAreaSerializer = null;
        }

        ChartDocument.Content.ChartInfo.PropertiesBlock = new ChartPropertiesBlock();
        // The stored index is one-based, so a Style whose value is 0 is saved as 1.
        ChartDocument.Content.ChartInfo.PropertiesBlock.StyleIndex = (int)Style + 1;

        if (BackWall.HasFormatting())
        {
            // A wall with no formatting leaves its serializer property unassigned here; no else
            // branch clears it.
            ChartData.BackWallSerializer = new ElementNameSerializer(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", stringKey));
            BackWall.WriteTo(ChartData.BackWallSerializer);
        }

        if (FloorWall.HasFormatting())
        {
            ChartData.FloorSerializer = new ElementNameSerializer(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", stringKey));
            FloorWall.WriteTo(ChartData.FloorSerializer);
        }

        if (SideWall.HasFormatting())
        {
            ChartData.SideWallSerializer = new ElementNameSerializer(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", stringKey));
            SideWall.WriteTo(ChartData.SideWallSerializer);
        }

        // The fill is only re-applied when a fill format already exists and the shape type is not
        // None.
        if (ChartData.Chart.GetProperties().GetFillFormat() != null && ShapeType != ChartShapeType.None)
        {
            ChartData.Chart.GetProperties().Apply(new ChartFillFormat(ShapeType));
        }

        if (Rotation3D != null)
        {
            ChartData.View3D = new ChartGridlines();
            Rotation3D.WriteTo(ChartData.View3D);
        }

        if (HasDataTable)
        {
            ChartData.Chart.DataTableSerializer = new SlideContentSerializer();
            DataTable.WriteTo(ChartData.Chart.DataTableSerializer, this);
        }
        else
        {
            ChartData.Chart.DataTableSerializer = null;
        }

        // Zero is stored as an absent BlankCells element. Any other mode gets a settings object
        // that carries the mode.
        if (DisplayBlanksAs == DisplayBlanksAsType.Zero)
        {
            ChartData.BlankCells = null;
        }
        else
        {
            ChartData.BlankCells = new BlankCellSettings();
            ChartData.BlankCells.DisplayBlanksAs = DisplayBlanksAs;
        }

        if (EffectFormat.HasFormatting())
        {
            string namespaceUri = Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", stringKey);
            // The element is created with whatever prefix the document root already binds to this
            // namespace. It is cast to ColorModeSettings and initialised before the effects are
            // written into it.
            string prefix = ChartDocument.GetDocumentElement().GetPrefixOfNamespace(namespaceUri);
            ChartDocument.Content.ChartInfo.ColorMode = (ColorModeSettings)ChartDocument.CreateElement(prefix, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
            ChartDocument.Content.ChartInfo.ColorMode.Initialize();
            EffectFormat.WriteTo(ChartDocument.Content.ChartInfo.ColorMode);
        }
        else
        {
            ChartDocument.Content.ChartInfo.ColorMode = null;
        }

        // Category, scale and active index are applied on every save, whatever the other settings
        // are.
        ChartData.Chart.GetProperties().Apply(ChartCategory);
        ChartData.Chart.GetProperties().ApplyScale(ChartScale);
        ChartData.Chart.GetProperties().ApplyActiveIndex(ActiveIndex);

        if (HasLegend)
        {
            ChartData.LegendSerializer = new ShapeContainerSerializer();
            Legend.SaveToModel(ChartData.LegendSerializer, this);
        }
        else
        {
            ChartData.LegendSerializer = null;
        }

        PlotArea.WriteTo(ChartData.Chart);
        // PlotAreaOptions is rebuilt on every save and carries only the HasLegend2 flag.
        ChartData.PlotAreaOptions = new PlotAreaSettings();
        ChartData.PlotAreaOptions.HasLegend2 = HasLegend2;

        if (HasPlotArea)
        {
            // With an empty list, no ids are added. The axes below then prepare themselves against
            // that empty list.
            if (ChartData.Chart.AxisIds.Count != 0)
            {
                bool hasPrimaryAxis = false;
                bool hasSecondaryAxis = false;
                System.Collections.ArrayList axisIds = ChartData.Chart.AxisIds;

                // The scan compares each entry's Frame.AxisId with the ids of the value axis and
                // the secondary axis. For example, if the list holds ids for AxisX and AxisY and a
                // SecondaryAxis exists, only the secondary id is appended below.
                for (int index = 0; index < axisIds.Count; index++)
                {
                    if (AxisY != null && (axisIds[index] as ChartElementSerializer).Frame.AxisId == AxisY.GetAxisId())
                    {
                        hasPrimaryAxis = true;
                    }
                    if (SecondaryAxis != null && (axisIds[index] as ChartElementSerializer).Frame.AxisId == SecondaryAxis.GetAxisId())
                    {
                        hasSecondaryAxis = true;
                    }
                }

                if (!hasPrimaryAxis && AxisY != null)
                {
                    int added = axisIds.Add(new FrameFilter());
                    (axisIds[added] as ChartElementSerializer).Frame = new FrameRef();
                    (axisIds[added] as ChartElementSerializer).Frame.AxisId = AxisY.GetAxisId();
                }

                if (!hasSecondaryAxis && SecondaryAxis != null)
                {
                    int added = axisIds.Add(new FrameElement());
                    (axisIds[added] as ChartElementSerializer).Frame = new FrameRef();
                    (axisIds[added] as ChartElementSerializer).Frame.AxisId = SecondaryAxis.GetAxisId();
                }
            }

            // Each axis receives the same list with its own number argument. The primary axes pass
            // 1, Z and secondary pass 0, and depth passes 2.
            if (AxisX != null)
            {
                AxisX.PrepareForSaving(ChartData.Chart.AxisIds, 1, this);
            }
            if (AxisY != null)
            {
                AxisY.PrepareForSaving(ChartData.Chart.AxisIds, 1, this);
            }
            if (AxisZ != null)
            {
                AxisZ.PrepareForSaving(ChartData.Chart.AxisIds, 0, this);
            }
            if (SecondaryAxis != null)
            {
                SecondaryAxis.PrepareForSaving(ChartData.Chart.AxisIds, 0, this);
            }
            if (DepthAxis != null)
            {
                DepthAxis.PrepareForSaving(ChartData.Chart.AxisIds, 2, this);
            }

            // Series are rebuilt only after every axis has been prepared, and only when a plot
            // area exists.
            RebuildChartSeries();
        }

        base.PptxPrepareForSaving(context);
    }
}
