/*
 * Holds the child settings of a chart trendline element, each in its own serializer object that
 * stays null until read from XML or touched through ITrendlines. The interface properties create
 * their backing object on first get or set, so even reading a property makes that element appear
 * on the next write. ReadChildElements looks each known child up under the node's own namespace
 * and keeps three of them as raw nodes. WriteChildElements creates a "trendline" child and emits
 * the non-null pieces in a fixed order that differs from the read order.
 */
using Spire.Presentation.Charts;

internal class TrendlinesPart : ITrendlines
{
    /// <summary>
    /// Like each typed field below, this is written by WriteChildElements only when it is non-null.
    /// </summary>
    internal BackwardTrendline BackwardData;

    internal DisplayEquationTrendline DisplayEquationData;

    internal RSquaredTrendline RSquaredData;

    /// <summary>
    /// Holds the raw "trendlineLbl" child node as read; it is appended back unparsed.
    /// </summary>
    internal ElementNode ExtensionElement;

    internal OffsetSerializer ForwardData;

    internal InterceptTrendline InterceptData;

    /// <summary>
    /// Holds the raw "extLst" child node, which WriteChildElements appends before anything else.
    /// </summary>
    internal ElementNode UnknownElement;

    internal PolynomialOrderTrendline PolynomialOrderData;

    internal PeriodTrendline PeriodData;

    /// <summary>
    /// Holds the raw "name" child node, cast through object to ColorModeSettings, and is appended
    /// second on write.
    /// </summary>
    internal ColorModeSettings ExtensionList;

    internal TrendlineLabel LabelData;

    internal TrendlineTypeSerializer TypeData;

    /// <summary>
    /// Set to "trendline" by the static constructor; names the child that WriteChildElements
    /// creates under the node it receives.
    /// </summary>
    internal static string TrendlinesElementName;

    /// <summary>
    /// The getter creates BackwardData as the setter does, so merely reading the value makes
    /// WriteChildElements emit that element with whatever aqcy the new object holds.
    /// </summary>
    float ITrendlines.backward
    {
        get
        {
            if (BackwardData == null)
            {
                BackwardData = new BackwardTrendline();
            }
            return BackwardData.aqcy;
        }
        set
        {
            if (BackwardData == null)
            {
                BackwardData = new BackwardTrendline();
            }
            BackwardData.aqcy = value;
        }
    }

    /// <summary>
    /// Backed by OffsetSerializer.Offset, the child that ReadChildElements finds under
    /// OffsetSerializer.OffsetName.
    /// </summary>
    float ITrendlines.forward
    {
        get
        {
            if (ForwardData == null)
            {
                ForwardData = new OffsetSerializer();
            }
            return ForwardData.Offset;
        }
        set
        {
            if (ForwardData == null)
            {
                ForwardData = new OffsetSerializer();
            }
            ForwardData.Offset = value;
        }
    }

    float ITrendlines.intercept
    {
        get
        {
            if (InterceptData == null)
            {
                InterceptData = new InterceptTrendline();
            }
            return InterceptData.akqt;
        }
        set
        {
            if (InterceptData == null)
            {
                InterceptData = new InterceptTrendline();
            }
            InterceptData.akqt = value;
        }
    }

    /// <summary>
    /// Reading a boolean through this lazy pattern also creates its element, so reading false still
    /// leads to the element being written.
    /// </summary>
    bool ITrendlines.displayEquation
    {
        get
        {
            if (DisplayEquationData == null)
            {
                DisplayEquationData = new DisplayEquationTrendline();
            }
            return DisplayEquationData.akrb;
        }
        set
        {
            if (DisplayEquationData == null)
            {
                DisplayEquationData = new DisplayEquationTrendline();
            }
            DisplayEquationData.akrb = value;
        }
    }

    bool ITrendlines.displayRSquaredValue
    {
        get
        {
            if (RSquaredData == null)
            {
                RSquaredData = new RSquaredTrendline();
            }
            return RSquaredData.aqcu;
        }
        set
        {
            if (RSquaredData == null)
            {
                RSquaredData = new RSquaredTrendline();
            }
            RSquaredData.aqcu = value;
        }
    }

    int ITrendlines.polynomialTrendlineOrder
    {
        get
        {
            if (PolynomialOrderData == null)
            {
                PolynomialOrderData = new PolynomialOrderTrendline();
            }
            return PolynomialOrderData.aevm;
        }
        set
        {
            if (PolynomialOrderData == null)
            {
                PolynomialOrderData = new PolynomialOrderTrendline();
            }
            PolynomialOrderData.aevm = value;
        }
    }

    /// <summary>
    /// Same lazy creation; the value is stored as given, with no range check here.
    /// </summary>
    int ITrendlines.period
    {
        get
        {
            if (PeriodData == null)
            {
                PeriodData = new PeriodTrendline();
            }
            return PeriodData.rru;
        }
        set
        {
            if (PeriodData == null)
            {
                PeriodData = new PeriodTrendline();
            }
            PeriodData.rru = value;
        }
    }

    TrendlinesType ITrendlines.type
    {
        get
        {
            if (TypeData == null)
            {
                TypeData = new TrendlineTypeSerializer();
            }
            return TypeData.TrendlineType;
        }
        // Same effect as the other setters despite the if/else form: the value is stored whether
        // or not TypeData existed before.
        set
        {
            if (TypeData != null)
            {
                TypeData.TrendlineType = value;
            }
            else
            {
                TypeData = new TrendlineTypeSerializer();
                TypeData.TrendlineType = value;
            }
        }
    }

    /// <summary>
    /// Expects the trendline element itself, while WriteChildElements expects its parent. A typed
    /// field is replaced only when its element is present, so fields set earlier survive a missing
    /// element. The three raw-node fields are always overwritten, with null when their child is
    /// absent.
    /// </summary>
    internal void ReadChildElements(ElementNode node)
    {
        if (node.dcg(BackwardTrendline.aqcz, node.NamespaceURI) != null)
        {
            BackwardData = new BackwardTrendline();
            BackwardData.aqda(node);
        }
        if (node.dcg(DisplayEquationTrendline.akrc, node.NamespaceURI) != null)
        {
            DisplayEquationData = new DisplayEquationTrendline();
            DisplayEquationData.akrd(node);
        }
        if (node.dcg(RSquaredTrendline.aqcv, node.NamespaceURI) != null)
        {
            RSquaredData = new RSquaredTrendline();
            RSquaredData.aqcw(node);
        }
        // The label element is kept as a node, not parsed, so its content round-trips unchanged.
        ExtensionElement = node.dcg("trendlineLbl", node.NamespaceURI);
        if (node.dcg(OffsetSerializer.OffsetName, node.NamespaceURI) != null)
        {
            ForwardData = new OffsetSerializer();
            ForwardData.ReadOffset(node);
        }
        if (node.dcg(InterceptTrendline.akqu, node.NamespaceURI) != null)
        {
            InterceptData = new InterceptTrendline();
            InterceptData.akqv(node);
        }
        UnknownElement = node.dcg("extLst", node.NamespaceURI);
        if (node.dcg(PolynomialOrderTrendline.aevn, node.NamespaceURI) != null)
        {
            PolynomialOrderData = new PolynomialOrderTrendline();
            PolynomialOrderData.aevo(node);
        }
        if (node.dcg(PeriodTrendline.rrv, node.NamespaceURI) != null)
        {
            PeriodData = new PeriodTrendline();
            PeriodData.rrw(node);
        }
        // The node returned for "name" is cast via object to the field's type rather than parsed.
        ExtensionList = (ColorModeSettings)(object)node.dcg("name", node.NamespaceURI);
        if (node.dcg(TrendlineLabel.bbek, node.NamespaceURI) != null)
        {
            LabelData = new TrendlineLabel();
            LabelData.bbel(node);
        }
        if (node.dcg(TrendlineTypeSerializer.avun, node.NamespaceURI) != null)
        {
            TypeData = new TrendlineTypeSerializer();
            TypeData.ReadTrendlineType(node);
        }
    }

    internal void WriteChildElements(ElementNode node)
    {
        // From here on, node is the new trendline child, so every piece below is written inside
        // it.
        node = node.dch(TrendlinesElementName, node.NamespaceURI);
        if (UnknownElement != null)
        {
            node.AppendChild(UnknownElement);
        }
        if (ExtensionList != null)
        {
            node.AppendChild(ExtensionList);
        }
        // The type is written right after the raw nodes and before the order and period values, a
        // different sequence from the one ReadChildElements uses.
        if (TypeData != null)
        {
            TypeData.WriteTrendlineType(node);
        }
        if (PolynomialOrderData != null)
        {
            PolynomialOrderData.aevp(node);
        }
        if (PeriodData != null)
        {
            PeriodData.rrx(node);
        }
        if (ForwardData != null)
        {
            ForwardData.WriteOffset(node);
        }
        if (BackwardData != null)
        {
            BackwardData.aqdb(node);
        }
        if (InterceptData != null)
        {
            InterceptData.akqw(node);
        }
        if (RSquaredData != null)
        {
            RSquaredData.aqcx(node);
        }
        if (DisplayEquationData != null)
        {
            DisplayEquationData.akre(node);
        }
        if (ExtensionElement != null)
        {
            node.AppendChild(ExtensionElement);
        }
        // The parsed TrendlineLabel is written after the raw "trendlineLbl" node.
        if (LabelData != null)
        {
            LabelData.bbem(node);
        }
        if (ExtensionElement != null)
        {
            node.AppendChild(ExtensionElement);
        }
    }

    static TrendlinesPart()
    {
        TrendlinesElementName = "trendline";
    }
}
