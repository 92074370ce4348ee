/*
 * Error bar settings for a chart series are held here, along with their XML reading and writing
 * and lazy defaults for each setting. ReadElement fills the optional child parts from an element
 * node and builds the effect format, and WriteElement emits whichever parts are non-null under one
 * new element. The interface properties create a missing part on first access, so reading a
 * property can add a part that WriteElement will later write. AttachSeriesData copies this
 * object's line formatting onto the owning series' X and Y error bars. ToggleSerializer and
 * AxisPositionSerializer each read and write a single child element: a boolean and an indexed
 * enumeration value.
 */
using System;
using System.Xml;
using Collections = Spire.Presentation.Collections.TextLineFormatCollection;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing;

internal class ErrorBarsFormat : PptObject, IErrorBarsFormat
{
    /// <summary>
    /// Each part below stays null unless ReadElement found its element or a property or setter
    /// created it; WriteElement skips null parts.
    /// </summary>
    internal ErrorBarSimpleData SimpleBarData;
    internal AnchorSerializer AnchorData;
    internal ErrorBarSerializer ErrorBarTypeFormat;
    internal ElementNode ChildNode;
    internal ToggleElement NoEndCapFormat;
    internal ColorModeSettings ElementHolder;
    /// <summary>
    /// Built by ReadElement, the series constructor or GetEffectFormat; AttachSeriesData
    /// dereferences it without a null check.
    /// </summary>
    private ChartEffectFormat effectFormat;
    internal ErrorValueData ValueData;
    internal CellReference2 MinusAmountFormat;
    internal CellReference2 PlusAmountFormat;
    private ChartSeriesDataFormat seriesData;
    private PresentationChart chart;
    internal static string ChartNamespace;

    /// <summary>
    /// Each optional part is created only when node.Read finds its child name, so absent children
    /// leave the matching field null. ChildNode and ElementHolder are kept as raw nodes and are
    /// appended back unchanged on write.
    /// </summary>
    internal void ReadElement(ElementNode node)
    {
        if (node.Read(ErrorBarSimpleData.ElementName, node.NamespaceURI) != null)
        {
            SimpleBarData = new ErrorBarSimpleData();
            SimpleBarData.Read(node);
        }

        if (node.Read(AnchorSerializer.AnchorName, node.NamespaceURI) != null)
        {
            AnchorData = new AnchorSerializer();
            AnchorData.ReadAnchor(node);
        }

        if (node.Read(ErrorBarSerializer.ErrorBarName, node.NamespaceURI) != null)
        {
            ErrorBarTypeFormat = new ErrorBarSerializer();
            ErrorBarTypeFormat.ReadErrorBar(node);
        }

        ChildNode = node.Read(Collections.b("", 12), node.NamespaceURI);

        if (node.Read(ToggleElement.ElementName, node.NamespaceURI) != null)
        {
            NoEndCapFormat = new ToggleElement();
            NoEndCapFormat.ReadIsActive(node);
        }

        ElementHolder = (ColorModeSettings)node.Read(Collections.b("", 12), node.NamespaceURI);
        // A fresh effect format replaces any earlier one on every read; when a holder element
        // exists, it is handed to the effect format.
        effectFormat = new ChartEffectFormat();
        if (ElementHolder != null)
        {
            effectFormat.WriteTo(ElementHolder);
        }

        if (node.Read(ErrorValueData.ElementName, node.NamespaceURI) != null)
        {
            ValueData = new ErrorValueData();
            ValueData.Read(node);
        }

        if (node.Read(CellReference2.PlusName, node.NamespaceURI) != null)
        {
            PlusAmountFormat = new CellReference2();
            PlusAmountFormat.Read(node, CellReference2.PlusName);
        }

        if (node.Read(CellReference2.MinusName, node.NamespaceURI) != null)
        {
            MinusAmountFormat = new CellReference2();
            MinusAmountFormat.Read(node, CellReference2.MinusName);
        }
    }

    /// <summary>
    /// The parts are written in a fixed order that differs from the read order: anchor, simple
    /// type, value type, end cap toggle, minus, plus, value, then the two raw nodes.
    /// </summary>
    internal void WriteElement(ElementNode node)
    {
        node = node.Write(ChartNamespace, node.NamespaceURI);

        if (AnchorData != null)
        {
            AnchorData.WriteAnchor(node);
        }

        if (SimpleBarData != null)
        {
            SimpleBarData.Write(node);
        }

        if (ErrorBarTypeFormat != null)
        {
            ErrorBarTypeFormat.WriteErrorBar(node);
        }

        if (NoEndCapFormat != null)
        {
            NoEndCapFormat.WriteIsActive(node);
        }

        if (MinusAmountFormat != null)
        {
            MinusAmountFormat.Write(node, CellReference2.MinusName);
        }

        if (PlusAmountFormat != null)
        {
            PlusAmountFormat.Write(node, CellReference2.PlusName);
        }

        if (ValueData != null)
        {
            ValueData.Write(node);
        }

        if (ElementHolder != null)
        {
            node.AppendChild((XmlNode)ElementHolder);
        }

        if (ChildNode != null)
        {
            node.AppendChild((XmlNode)ChildNode);
        }
    }

    /// <summary>
    /// Copies the line formatting onto the series' X and Y error bars, but only those whose end-cap
    /// state equals endCapEnabled. Nothing is copied when the series is null or the line fill is
    /// undefined or none.
    /// </summary>
    internal void AttachSeriesData(ChartSeriesDataFormat format, bool endCapEnabled)
    {
        string namespaceUri;
        string prefix;

        seriesData = format;
        if (seriesData == null)
        {
            return;
        }

        if (effectFormat.Line.FillType == FillFormatType.UnDefined)
        {
            return;
        }

        if (effectFormat.Line.FillType == FillFormatType.None)
        {
            return;
        }

        namespaceUri = Collections.b("", 0);
        // The prefix is looked up on the document root, so the new element uses the prefix already
        // declared there for this namespace.
        prefix = seriesData.OwnerSpace.Document.GetRootElement().GetPrefixOfNamespace(namespaceUri);

        // A matching bar gets a newly created, initialized holder with the formatting written into
        // it. Without formatting, its holder is cleared, so WriteElement omits it.
        if (seriesData.errorBarsX != null && seriesData.errorBarsX.GetEndCapEnabled() == endCapEnabled)
        {
            if (effectFormat.HasFormatting())
            {
                seriesData.errorBarsX.ElementHolder = (ColorModeSettings)seriesData.OwnerSpace.Document.CreateElement(prefix, Collections.b("", 0), namespaceUri);
                seriesData.errorBarsX.ElementHolder.Initialize();
                effectFormat.WriteTo(seriesData.errorBarsX.ElementHolder);
            }
            else
            {
                seriesData.errorBarsX.ElementHolder = null;
            }
        }

        // The Y bar follows the same rule as the X bar; the early return just skips it when it is
        // absent or its end-cap state differs.
        if (seriesData.errorBarsY == null || seriesData.errorBarsY.GetEndCapEnabled() != endCapEnabled)
        {
            return;
        }

        if (effectFormat.HasFormatting())
        {
            seriesData.errorBarsY.ElementHolder = (ColorModeSettings)seriesData.OwnerSpace.Document.CreateElement(prefix, Collections.b("", 0), namespaceUri);
            seriesData.errorBarsY.ElementHolder.Initialize();
            effectFormat.WriteTo(seriesData.errorBarsY.ElementHolder);
        }
        else
        {
            seriesData.errorBarsY.ElementHolder = null;
        }
    }

    /// <summary>
    /// The getter lazily creates the serializer, so reading this value adds a part that will be
    /// written.
    /// </summary>
    ErrorValueType IErrorBarsFormat.ErrorBarvType
    {
        get
        {
            if (ErrorBarTypeFormat == null)
            {
                ErrorBarTypeFormat = new ErrorBarSerializer();
            }
            return ErrorBarTypeFormat.ErrorValue;
        }
        set
        {
            if (ErrorBarTypeFormat == null)
            {
                ErrorBarTypeFormat = new ErrorBarSerializer();
            }
            ErrorBarTypeFormat.ErrorValue = value;
        }
    }

    ErrorBarSimpleType IErrorBarsFormat.ErrorBarSimType
    {
        get
        {
            if (SimpleBarData == null)
            {
                SimpleBarData = new ErrorBarSimpleData();
            }
            return SimpleBarData.Type;
        }
        set
        {
            if (SimpleBarData == null)
            {
                SimpleBarData = new ErrorBarSimpleData();
            }
            SimpleBarData.Type = value;
        }
    }

    float IErrorBarsFormat.ErrorBarVal
    {
        get
        {
            if (ValueData == null)
            {
                ValueData = new ErrorValueData();
            }
            return ValueData.Value;
        }
        // Zero, negative and NaN values are stored as 1: for example 0.5 is kept, while 0 or -2
        // become 1, because NaN > 0 is false.
        set
        {
            if (ValueData == null)
            {
                ValueData = new ErrorValueData();
            }

            if (value > 0f)
            {
                ValueData.Value = value;
            }
            else
            {
                ValueData.Value = 1f;
            }
        }
    }

    float IErrorBarsFormat.MinusVal
    {
        // Returns 0 when no minus data exists. Otherwise only the first point is read, and a
        // failed parse also yields 0, since TryParse leaves the result at 0.
        get
        {
            CellElement point;
            float result;

            if (MinusAmountFormat == null)
            {
                return 0f;
            }

            point = (CellElement)MinusAmountFormat.Points.Items[0];
            result = 0f;
            float.TryParse(point.ValueElement.InnerText, out result);
            return result;
        }
        // The setter always leaves exactly one point at index 0, reusing the existing reference
        // but clearing its old points first.
        set
        {
            CellElement point;

            if (MinusAmountFormat == null)
            {
                MinusAmountFormat = new CellReference2();
                MinusAmountFormat.Points = new ErrorPointCollection();
            }
            else
            {
                MinusAmountFormat.Points.Items.Clear();
            }

            point = new CellElement();
            point.Index = 0;
            point.Format = Collections.b("", 4);
            // Zero and NaN both store the fixed text from the table instead of the number; any
            // other value is stored with float.ToString.
            if (float.IsNaN(value) || value == 0f)
            {
                point.Value = Collections.b("", 4);
            }
            else
            {
                point.Value = value.ToString();
            }
            MinusAmountFormat.Points.Items.Add(point);
        }
    }

    /// <summary>
    /// Works like MinusVal, but on the plus reference and with its own table text for the format
    /// and for zero or NaN.
    /// </summary>
    float IErrorBarsFormat.PlusVal
    {
        get
        {
            CellElement point;
            float result;

            if (PlusAmountFormat == null)
            {
                return 0f;
            }

            point = (CellElement)PlusAmountFormat.Points.Items[0];
            result = 0f;
            float.TryParse(point.ValueElement.InnerText, out result);
            return result;
        }
        set
        {
            CellElement point;

            if (PlusAmountFormat == null)
            {
                PlusAmountFormat = new CellReference2();
                PlusAmountFormat.Points = new ErrorPointCollection();
            }
            else
            {
                PlusAmountFormat.Points.Items.Clear();
            }

            point = new CellElement();
            point.Index = 0;
            point.Format = Collections.b("", 11);
            if (float.IsNaN(value) || value == 0f)
            {
                point.Value = Collections.b("", 11);
            }
            else
            {
                point.Value = value.ToString();
            }
            PlusAmountFormat.Points.Items.Add(point);
        }
    }

    /// <summary>
    /// True for any anchor value other than Disabled. When no anchor part exists, one is created
    /// and its default value decides the result.
    /// </summary>
    public bool GetEndCapEnabled()
    {
        if (AnchorData == null)
        {
            AnchorData = new AnchorSerializer();
        }
        return AnchorData.Anchor != AnchorType.Disabled;
    }

    public void SetEndCapEnabled(bool enabled)
    {
        if (AnchorData == null)
        {
            AnchorData = new AnchorSerializer();
        }

        if (enabled)
        {
            AnchorData.Anchor = AnchorType.Enabled;
        }
        else
        {
            AnchorData.Anchor = AnchorType.Disabled;
        }
    }

    bool IErrorBarsFormat.ErrorBarNoEndCap
    {
        get
        {
            if (NoEndCapFormat == null)
            {
                NoEndCapFormat = new ToggleElement();
            }
            return NoEndCapFormat.IsActive;
        }
        set
        {
            if (NoEndCapFormat == null)
            {
                NoEndCapFormat = new ToggleElement();
            }
            NoEndCapFormat.IsActive = value;
        }
    }

    internal ErrorBarsFormat()
    {
    }

    /// <summary>
    /// ElementHolder is still null here, so the effect format starts without a holder element.
    /// </summary>
    internal ErrorBarsFormat(ChartSeriesDataFormat format)
    {
        effectFormat = new ChartEffectFormat(ElementHolder, format.OwnerSpace);
        seriesData = format;
    }

    /// <summary>
    /// Creates an effect format on demand and passes the series owner space when a series is
    /// attached, otherwise null.
    /// </summary>
    internal ChartEffectFormat GetEffectFormat()
    {
        if (effectFormat == null)
        {
            effectFormat = new ChartEffectFormat((ColorModeSettings)null, (seriesData == null) ? null : seriesData.OwnerSpace);
        }
        return effectFormat;
    }

    internal void SetEffectFormat(ChartEffectFormat format)
    {
        effectFormat = format;
    }

    IChartGridLine IErrorBarsFormat.Line
    {
        get
        {
            return GetEffectFormat().Line;
        }
    }

    static ErrorBarsFormat()
    {
        // The element name that WriteElement creates under the parent node.
        ChartNamespace = Collections.b("", 8);
    }
}

internal class ToggleSerializer
{
    internal static string ElementName;

    /// <summary>
    /// Moves to the child named ElementName, then reads a boolean from it, with true as the default
    /// when the value is missing.
    /// </summary>
    internal void ReadToggle(ElementNode node)
    {
        node = node.Read(ElementName, node.NamespaceURI);
        ToggleValue = node.Read(Collections.b("", 6), "", true);
    }

    internal void WriteToggle(ElementNode node)
    {
        node = node.Write(ElementName, node.NamespaceURI);
        node.WriteBool(Collections.b("", 3), "", ToggleValue);
    }

    /// <summary>
    /// Defaults to true, the same default ReadToggle uses.
    /// </summary>
    internal bool ToggleValue = true;

    public ToggleSerializer()
    { }

    static ToggleSerializer()
    {
        ElementName = Collections.b("", 17);
    }
}

internal partial class AxisPositionSerializer
{
    internal AxisPositionType Position;
    internal static string ElementName;
    internal static readonly NamedIndexList AxisPositionValues;

    internal void ReadAxisPosition(ElementNode node)
    {
        node = node.Read(ElementName, node.NamespaceURI);
        // The stored text is mapped to its index in AxisPositionValues, with 0 as the default, and
        // cast to the enum. This relies on the enum order matching the list order.
        Position = (AxisPositionType)node.Read(AxisPositionValues, Collections.b("", 11), "", 0);
    }

    internal void WriteAxisPosition(ElementNode node)
    {
        node = node.Write(ElementName, node.NamespaceURI);
        node.Write(AxisPositionValues, Collections.b("", 19), "", (int)Position);
    }

    public AxisPositionSerializer()
    { }

    static AxisPositionSerializer()
    {
        ElementName = Collections.b("", 19);
        // Four names, so valid positions are indices 0 to 3; WriteAxisPosition looks up the name
        // by the enum's integer value.
        AxisPositionValues = new NamedIndexList(new string[]
        {
            Collections.b("", 19),
            Collections.b("", 19),
            Collections.b("", 19),
            Collections.b("", 19)
        });
    }
}
