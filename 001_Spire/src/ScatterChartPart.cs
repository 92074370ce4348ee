/// <summary>
/// A scatter chart part that loads from and saves to an XML tree. ReadChart lets the base read
/// first, then takes a stored child node, optional scatter options, the series list in fsy and
/// optional visibility in fsx. WriteChart emits these in a fixed order after the base output.
/// GetChartType derives a ChartType from the scatter option and the first series' marker settings,
/// and SetChartType sets the option and adjusts series settings toward the requested type.
/// </summary>
internal class ScatterChartPart : ChartPartBase
{
    #region constants
    // internal constants
    internal const string ScatterChartElementName = "scatterChart";
    #endregion
    #region fields
    // internal fields
    internal XmlElementNode ChartNode;
    /// <summary>
    /// This stays null until ReadChart finds its child or SetChartType assigns it. GetChartType
    /// reads it directly, so it must be set before that call.
    /// </summary>
    internal TypedEnumAttribute ScatterOptions;
    #endregion

    #region methods
    // internal methods
    internal override void ReadChart(XmlElementNode A_0)
    {
        base.ReadChart(A_0);

        ChartNode = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), A_0.NamespaceURI);
        // When the child is missing, ScatterOptions keeps its earlier value. The same holds for
        // fsx further down.
        if (A_0.dck(TypedEnumAttribute.AttributeName, A_0.NamespaceURI) != null)
        {
            ScatterOptions = new TypedEnumAttribute();
            ScatterOptions.ReadAttribute(A_0);
        }
        // Clearing first keeps a second ReadChart on the same part from adding the series twice.
        fsy.Clear();
        XmlElementNode[] a = A_0.dco(ChartSeries2.aevo, A_0.NamespaceURI);
        for (int i = 0; i < a.Length; i++)
        {
            XmlElementNode b = a[i];
            ChartSeries2 c = new ChartSeries2();
            c.__n5feceb66ffc86f38d952786c(b);
            c.dpi = this;
            fsy.Add(c);
        }
        // ozh gets the stored node together with this part and the series just read, so it has to
        // run after the loop.
        if (ChartNode != null)
        {
            string e = string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
            ChartHelper.ozh(ChartNode, e, this, fsy);
        }
        if (A_0.dck(SeriesVisibility.VisibilityAttributeName, A_0.NamespaceURI) != null)
        {
            fsx = new SeriesVisibility();
            fsx.ReadVisibility(A_0);
        }
    }

    internal override void WriteChart(XmlElementNode A_0)
    {
        // From here on, A_0 is the node dcl returns, so all output below goes under it and not
        // under the caller's node.
        A_0 = A_0.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), A_0.NamespaceURI);

        // Children are written in this order: base output, scatter options, visibility, series,
        // stored node.
        base.WriteChart(A_0);
        if (ScatterOptions != null)
        {
            ScatterOptions.WriteAttribute(A_0);
        }
        if (fsx != null)
        {
            fsx.WriteVisibility(A_0);
        }
        foreach (ChartSeries2 a in fsy)
        {
            a.__n6b86b273ff34fce19d6b804e(A_0);
        }
        if (ChartNode != null)
        {
            A_0.AppendChild(ChartNode);
        }
        // This second pass runs only after every series and ChartNode have been appended. Series
        // whose dpj is true are skipped.
        foreach (ChartSeries2 b in fsy)
        {
            string c = string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
            if (!b.dpj)
            {
                ChartHelper.ozh(b, A_0, c);
            }
        }
    }

    internal override ChartElementSerializerBase AddSeries()
    {
        ChartSeries2 a = new ChartSeries2();
        fsy.Add(a);
        // It returns the same object that was added to fsy, so the caller fills in the series in
        // place.
        return a;
    }

    internal override bool IsVisible()
    {
        if (fsx == null)
        {
            // This reports false without a visibility object, even though a new SeriesVisibility
            // starts with IsVisible true.
            return false;
        }
        return fsx.IsVisible;
    }

    internal override void SetVisible(bool A_0)
    {
        if (fsx == null)
        {
            fsx = new SeriesVisibility();
        }
        fsx.IsVisible = A_0;
    }

    internal override Spire.Presentation.Charts.ChartType GetChartType()
    {
        // Only the first series is checked. For example, with a non-Line option, no series gives
        // ScatterSmoothLinesAndMarkers, and a first series marker of None gives
        // ScatterSmoothLines.
        if (ScatterOptions.AttributeValue != ChartAxisSetting.Line)
        {
            if (fsy == null || fsy.Count == 0)
            {
                return Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers;
            }
            if (((ChartSeries2)fsy[0]).dpg.ShapeHandler == null)
            {
                return Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers;
            }
            if (((ChartSeries2)fsy[0]).dpg.ShapeHandler.aiiy != Spire.Presentation.Charts.ChartMarkerType.None)
            {
                return Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers;
            }
            return Spire.Presentation.Charts.ChartType.ScatterSmoothLines;
        }
        if (fsy == null)
        {
            return Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers;
        }
        if (fsy.Count == 0)
        {
            return Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers;
        }
        // With the Line option, a first series marker of None gives ScatterStraightLines.
        // Otherwise a non-null dpf gives ScatterMarkers, and anything else gives
        // ScatterStraightLinesAndMarkers.
        if (((ChartSeries2)fsy[0]).dpg.ShapeHandler != null)
        {
            if (((ChartSeries2)fsy[0]).dpg.ShapeHandler.aiiy == Spire.Presentation.Charts.ChartMarkerType.None)
            {
                return Spire.Presentation.Charts.ChartType.ScatterStraightLines;
            }
        }
        if (((ChartSeries2)fsy[0]).dpf != null)
        {
            return Spire.Presentation.Charts.ChartType.ScatterMarkers;
        }
        return Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers;
    }

    internal override void SetChartType(Spire.Presentation.Charts.ChartType A_0, 
                                        ChartContext2 A_1)
    {
        // Only the option is set here. GetChartType then reports ScatterMarkers only if the first
        // series already has dpf set and a marker other than None. Types with no branch below
        // change nothing.
        if (A_0 == Spire.Presentation.Charts.ChartType.ScatterMarkers)
        {
            ScatterOptions = new TypedEnumAttribute();
            ScatterOptions.AttributeValue = ChartAxisSetting.Line;
        }
        else if (A_0 == Spire.Presentation.Charts.ChartType.ScatterSmoothLinesAndMarkers)
        {
            ScatterOptions = new TypedEnumAttribute();
            ScatterOptions.AttributeValue = ChartAxisSetting.SmoothMarker;
            // Markers are left as they are, so a first series whose marker is already None reads
            // back as ScatterSmoothLines.
            foreach (ChartSeries2 a in fsy)
            {
                a.dpe = new HyperlinkPart();
                a.dpe.akps = true;
            }
        }
        else if (A_0 == Spire.Presentation.Charts.ChartType.ScatterSmoothLines)
        {
            ScatterOptions = new TypedEnumAttribute();
            ScatterOptions.AttributeValue = ChartAxisSetting.SmoothMarker;
            foreach (ChartSeries2 b in fsy)
            {
                b.dpe = new HyperlinkPart();
                b.dpe.akps = true;
                // This reuses each series' existing dpg, so dpg must be non-null here. Setting the
                // marker to None is what makes GetChartType report ScatterSmoothLines.
                b.dpg.ShapeHandler = new GeometryWriter();
                b.dpg.ShapeHandler.aiiy = Spire.Presentation.Charts.ChartMarkerType.None;
            }
        }
        else if (A_0 == Spire.Presentation.Charts.ChartType.ScatterStraightLinesAndMarkers)
        {
            ScatterOptions = new TypedEnumAttribute();
            ScatterOptions.AttributeValue = ChartAxisSetting.Line;
        }
        else if (A_0 == Spire.Presentation.Charts.ChartType.ScatterStraightLines)
        {
            ScatterOptions = new TypedEnumAttribute();
            ScatterOptions.AttributeValue = ChartAxisSetting.Line;
            foreach (ChartSeries2 c in fsy)
            {
                // Here dpg is replaced with a new SlideXmlSerializer before the marker is set to
                // None, so any settings it held before are dropped.
                c.dpg = new SlideXmlSerializer();
                c.dpg.ShapeHandler = new GeometryWriter();
                c.dpg.ShapeHandler.aiiy = Spire.Presentation.Charts.ChartMarkerType.None;
            }
        }
    }
    #endregion
}
