/*
 * Holds the error-bar settings of one chart series and moves them between XML and typed
 * sub-objects. ReadXml fills one sub-format per child element it finds and keeps the
 * shape-properties and error-value children as raw nodes. WriteXml emits whichever sub-formats are
 * non-null plus those raw nodes, and the IErrorBarsFormat members read and change the sub-formats.
 * Most getters create a missing sub-format on first access, so just reading such a property makes
 * WriteXml emit that element afterwards. BindSeriesData copies the line style kept in style onto
 * the series' X or Y error bars.
 */
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class ChartErrorBarsFormat : PptObject, IErrorBarsFormat
{
    internal ErrorBarTypeSerializer SimpleFormat;
    internal ErrorBarEndCapFormat EndCapFormat;
    internal ErrorValueTypeFormat ValueTypeFormat;
    /// <summary>
    /// Raw child node kept as read, so WriteXml can append it back unchanged.
    /// </summary>
    internal XmlElementNode ErrorValueNode;
    internal ErrorBarNoCapFormat NoCapFormat;
    internal BlackWhiteModeAttribute ShapeProperties;
    /// <summary>
    /// Formatting bound to ShapeProperties, rebuilt on each ReadXml and used by BindSeriesData and
    /// the Line property.
    /// </summary>
    private ChartEffectFormat style;
    internal ErrorBarValueFormat ValueFormat;
    internal ErrorBarAmountFormat MinusFormat;
    internal ErrorBarAmountFormat PlusFormat;
    private ChartSeriesDataFormat serie_format;
    private ChartHelper helper;
    internal static string ElementName;

    /// <summary>
    /// Expects A_0 to be the error-bars element itself; each optional child is parsed only when
    /// present, so absent children leave their fields unchanged.
    /// </summary>
    internal void ReadXml(XmlElementNode A_0)
    {
        if (A_0.Read(ErrorBarTypeSerializer.ElementName, A_0.NamespaceURI) != null)
        {
            SimpleFormat = new ErrorBarTypeSerializer();
            SimpleFormat.ReadErrorBarType(A_0);
        }

        if (A_0.Read(ErrorBarEndCapFormat.ElementName, A_0.NamespaceURI) != null)
        {
            EndCapFormat = new ErrorBarEndCapFormat();
            EndCapFormat.Read(A_0);
        }

        if (A_0.Read(ErrorValueTypeFormat.ElementName, A_0.NamespaceURI) != null)
        {
            ValueTypeFormat = new ErrorValueTypeFormat();
            ValueTypeFormat.Read(A_0);
        }

        ErrorValueNode = A_0.Read(TextLineFormatCollection.GetString("", 16), A_0.NamespaceURI);

        if (A_0.Read(ErrorBarNoCapFormat.ElementName, A_0.NamespaceURI) != null)
        {
            NoCapFormat = new ErrorBarNoCapFormat();
            NoCapFormat.Read(A_0);
        }

        ShapeProperties = (BlackWhiteModeAttribute)A_0.Read(TextLineFormatCollection.GetString("", 16), A_0.NamespaceURI);
        // A new effect is created on every read, even without shape properties, so BindSeriesData
        // can rely on style afterwards.
        style = new ChartEffectFormat();
        if (ShapeProperties != null)
            style.Attach(ShapeProperties);

        if (A_0.Read(ErrorBarValueFormat.ElementName, A_0.NamespaceURI) != null)
        {
            ValueFormat = new ErrorBarValueFormat();
            ValueFormat.Read(A_0);
        }

        if (A_0.Read(ErrorBarAmountFormat.PlusElementName, A_0.NamespaceURI) != null)
        {
            PlusFormat = new ErrorBarAmountFormat();
            PlusFormat.Read(A_0, ErrorBarAmountFormat.PlusElementName);
        }

        if (A_0.Read(ErrorBarAmountFormat.MinusElementName, A_0.NamespaceURI) != null)
        {
            MinusFormat = new ErrorBarAmountFormat();
            MinusFormat.Read(A_0, ErrorBarAmountFormat.MinusElementName);
        }
    }

    /// <summary>
    /// Creates the error-bars element under A_0 and writes children in this fixed order,
    /// independent of the order they were read in; the raw nodes, when present, come last.
    /// </summary>
    internal void WriteXml(XmlElementNode A_0)
    {
        A_0 = A_0.Write(ElementName, A_0.NamespaceURI);
        if (EndCapFormat != null)
            EndCapFormat.Write(A_0);
        if (SimpleFormat != null)
            SimpleFormat.WriteErrorBarType(A_0);
        if (ValueTypeFormat != null)
            ValueTypeFormat.Write(A_0);
        if (NoCapFormat != null)
            NoCapFormat.Write(A_0);
        if (MinusFormat != null)
            MinusFormat.Write(A_0, ErrorBarAmountFormat.MinusElementName);
        if (PlusFormat != null)
            PlusFormat.Write(A_0, ErrorBarAmountFormat.PlusElementName);
        if (ValueFormat != null)
            ValueFormat.Write(A_0);
        if (ShapeProperties != null)
            A_0.AppendChild(ShapeProperties);
        if (ErrorValueNode != null)
            A_0.AppendChild(ErrorValueNode);
    }

    /// <summary>
    /// Stores the series and, when the style's line has a fill type other than UnDefined or None,
    /// rebuilds the shape properties of each of the series' X and Y error bars whose enabled state
    /// equals A_1. style must already exist, through ReadXml, the series constructor or GetEffect.
    /// </summary>
    internal void BindSeriesData(ChartSeriesDataFormat A_0, bool A_1)
    {
        serie_format = A_0;
        if (serie_format == null)
            return;
        if (style.Line.FillType == FillFormatType.UnDefined)
            return;
        if (style.Line.FillType == FillFormatType.None)
            return;

        var namespace_uri = TextLineFormatCollection.GetString("", 12);
        // The prefix bound to the namespace at the document root is reused, so the new elements
        // share the document's existing prefix.
        var data_prefix = serie_format.Owner.Document.GetRoot().GetPrefixOfNamespace(namespace_uri);

        if (serie_format.XErrorBars != null && serie_format.XErrorBars.IsEnabled() == A_1)
        {
            // Without any formatting on style, the X bars lose their shape properties rather than
            // getting a new element.
            if (!style.HasFormatting())
            {
                serie_format.XErrorBars.ShapeProperties = null;
            }
            else
            {
                serie_format.XErrorBars.ShapeProperties =
                    (BlackWhiteModeAttribute)serie_format.Owner.Document.CreateElement(data_prefix, TextLineFormatCollection.GetString("", 12), namespace_uri);
                serie_format.XErrorBars.ShapeProperties.Initialize();
                style.Attach(serie_format.XErrorBars.ShapeProperties);
            }
        }

        // Unlike the X branch, a missing or non-matching Y error bar ends the method here.
        if (serie_format.YErrorBars == null || serie_format.YErrorBars.IsEnabled() != A_1)
            return;

        if (!style.HasFormatting())
        {
            serie_format.YErrorBars.ShapeProperties = null;
            return;
        }
        serie_format.YErrorBars.ShapeProperties =
            (BlackWhiteModeAttribute)serie_format.Owner.Document.CreateElement(data_prefix, TextLineFormatCollection.GetString("", 12), namespace_uri);
        serie_format.YErrorBars.ShapeProperties.Initialize();
        style.Attach(serie_format.YErrorBars.ShapeProperties);
    }

    ErrorValueType IErrorBarsFormat.ErrorBarvType
    {
        get
        {
            if (ValueTypeFormat == null)
                ValueTypeFormat = new ErrorValueTypeFormat();
            return ValueTypeFormat.ValueType;
        }
        set
        {
            if (ValueTypeFormat == null)
                ValueTypeFormat = new ErrorValueTypeFormat();
            ValueTypeFormat.ValueType = value;
        }
    }

    ErrorBarSimpleType IErrorBarsFormat.ErrorBarSimType
    {
        get
        {
            if (SimpleFormat == null)
                SimpleFormat = new ErrorBarTypeSerializer();
            return SimpleFormat.ErrorBarType;
        }
        set
        {
            if (SimpleFormat == null)
                SimpleFormat = new ErrorBarTypeSerializer();
            SimpleFormat.ErrorBarType = value;
        }
    }

    float IErrorBarsFormat.ErrorBarVal
    {
        get
        {
            if (ValueFormat == null)
                ValueFormat = new ErrorBarValueFormat();
            return ValueFormat.Value;
        }
        set
        {
            if (ValueFormat == null)
            {
                ValueFormat = new ErrorBarValueFormat();
            }
            // Zero, negative and NaN inputs fall back to 1: for example -2 or 0 stores 1, while
            // 0.5 is stored as given.
            if (value > 0f)
                ValueFormat.Value = value;
            else
                ValueFormat.Value = 1f;
        }
    }

    float IErrorBarsFormat.MinusVal
    {
        get
        {
            // Without a minus amount the value is 0; otherwise the first data point must exist,
            // and text that does not parse, such as an empty node, also yields 0 because TryParse
            // sets out_val to 0 on failure.
            if (MinusFormat == null)
                return 0f;
            var point = (DataPointSerializer)MinusFormat.Values.DataPoints[0];
            var out_val = 0f;
            float.TryParse(point.ValueNode.InnerText, out out_val);
            return out_val;
        }
        set
        {
            // Either creates the amount with an empty point list or clears the existing points, so
            // exactly one point with index 0 remains after the set.
            if (MinusFormat == null)
            {
                MinusFormat = new ErrorBarAmountFormat();
                MinusFormat.Values = new DataLabelsSerializer();
            }
            else
            {
                MinusFormat.Values.DataPoints.Clear();
            }
            var new_value_element = new DataPointSerializer();
            new_value_element.Index = 0;
            new_value_element.Name = TextLineFormatCollection.GetString("", 18);
            // NaN and 0 are stored as a fixed text instead of a number; other values use ToString
            // with the current culture, the same culture TryParse uses in the getter.
            if (float.IsNaN(value) || value == 0f)
                new_value_element.Text = TextLineFormatCollection.GetString("", 18);
            else
                new_value_element.Text = value.ToString();
            MinusFormat.Values.DataPoints.Add(new_value_element);
        }
    }

    float IErrorBarsFormat.PlusVal
    {
        get
        {
            // Same rules as MinusVal: 0 when absent, first point parsed, parse failure gives 0.
            if (PlusFormat == null)
                return 0f;
            var point = (DataPointSerializer)PlusFormat.Values.DataPoints[0];
            var out_val = 0f;
            float.TryParse(point.ValueNode.InnerText, out out_val);
            return out_val;
        }
        set
        {
            // Mirrors the MinusVal setter with the plus element's own strings, leaving a single
            // point with index 0.
            if (PlusFormat == null)
            {
                PlusFormat = new ErrorBarAmountFormat();
                PlusFormat.Values = new DataLabelsSerializer();
            }
            else
            {
                PlusFormat.Values.DataPoints.Clear();
            }
            var new_value_element = new DataPointSerializer();
            new_value_element.Index = 0;
            new_value_element.Name = TextLineFormatCollection.GetString("", 2);
            if (float.IsNaN(value) || value == 0f)
                new_value_element.Text = TextLineFormatCollection.GetString("", 2);
            else
                new_value_element.Text = value.ToString();
            PlusFormat.Values.DataPoints.Add(new_value_element);
        }
    }

    /// <summary>
    /// Creates the end-cap format if missing, so calling this makes WriteXml emit it; any state
    /// other than Off counts as enabled.
    /// </summary>
    public bool IsEnabled()
    {
        if (EndCapFormat == null)
            EndCapFormat = new ErrorBarEndCapFormat();
        if (EndCapFormat.State == EndCapState.Off)
            return false;
        return true;
    }

    /// <summary>
    /// True sets On and false sets Off; no other state is written here.
    /// </summary>
    public void SetEnabled(bool A_0)
    {
        if (EndCapFormat == null)
            EndCapFormat = new ErrorBarEndCapFormat();
        if (A_0)
            EndCapFormat.State = EndCapState.On;
        else
            EndCapFormat.State = EndCapState.Off;
    }

    bool IErrorBarsFormat.ErrorBarNoEndCap
    {
        get
        {
            if (NoCapFormat == null)
                NoCapFormat = new ErrorBarNoCapFormat();
            return NoCapFormat.NoEndCap;
        }
        set
        {
            if (NoCapFormat == null)
                NoCapFormat = new ErrorBarNoCapFormat();
            NoCapFormat.NoEndCap = value;
        }
    }

    internal ChartErrorBarsFormat()
    {
    }

    internal ChartErrorBarsFormat(ChartSeriesDataFormat A_0)
    {
        // ShapeProperties is still null at this point, so the effect starts unattached; A_0 must
        // not be null because its Owner is read.
        style = new ChartEffectFormat(ShapeProperties, A_0.Owner);
        serie_format = A_0;
    }

    internal ChartEffectFormat GetEffect()
    {
        // Creates a detached effect on demand, with no owner when no series has been bound yet.
        if (style == null)
            style = new ChartEffectFormat((BlackWhiteModeAttribute)null, serie_format == null ? null : serie_format.Owner);
        return style;
    }

    internal void SetEffect(ChartEffectFormat A_0)
    {
        style = A_0;
    }

    IChartGridLine IErrorBarsFormat.Line
    {
        get { return GetEffect().Line; }
    }

    static ChartErrorBarsFormat()
    {
        ElementName = TextLineFormatCollection.GetString("", 2);
    }
}
