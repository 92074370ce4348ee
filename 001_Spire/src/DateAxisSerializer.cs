/// <summary>
/// Reads and writes one axis element made of optional child parts. ReadXmlContent works on A_0
/// itself: it calls fsd, then for each child that dcg finds it creates the matching serializer and
/// lets it read from A_0, and keeps one more child as a raw ElementNode. WriteXmlContent instead
/// treats A_0 as the parent, moves into the element dch returns, calls fse, then writes each
/// non-null part and appends the raw child.
/// </summary>
internal class DateAxisSerializer : ChartElementSerializer
{
    internal const string DateAxisElementName = "dateAx";

    internal NumberFormatSerializer NumberFormatPart;
    internal ScalingSerializer ScalingPart;
    internal ElementNode ChildElement;
    internal PercentageSerializer MajorGridlinesPart;
    internal TickLabelSerializer TickLabelPart;
    internal TickMarkSerializer TickMarkPart;
    internal AxisPositionSerializer2 AxisPositionPart;
    internal ScaleSerializer AxisTitlePart;

    internal override void ReadXmlContent(ElementNode A_0)
    {
        fsd(A_0);

        if (A_0.dcg(NumberFormatSerializer.dqm, A_0.NamespaceURI) != null)
        {
            NumberFormatPart = new NumberFormatSerializer();
            NumberFormatPart.dqn(A_0);
        }

        if (A_0.dcg(ScalingSerializer.aewt, A_0.NamespaceURI) != null)
        {
            ScalingPart = new ScalingSerializer();
            ScalingPart.aewv(A_0);
        }

        // Unlike the parts, this field is reassigned on every read, so it becomes null when the
        // child is absent; the node is kept unparsed and the same object is appended back on
        // write.
        ChildElement = A_0.dcg(ncd(""), A_0.NamespaceURI);

        if (A_0.dcg(PercentageSerializer.adht, A_0.NamespaceURI) != null)
        {
            MajorGridlinesPart = new PercentageSerializer();
            MajorGridlinesPart.ReadPercentage(A_0);
        }

        if (A_0.dcg(TickLabelSerializer.agvl, A_0.NamespaceURI) != null)
        {
            TickLabelPart = new TickLabelSerializer();
            TickLabelPart.agvn(A_0);
        }

        if (A_0.dcg(TickMarkSerializer.asaq, A_0.NamespaceURI) != null)
        {
            TickMarkPart = new TickMarkSerializer();
            TickMarkPart.asar(A_0);
        }

        if (A_0.dcg(AxisPositionSerializer2.akqp, A_0.NamespaceURI) != null)
        {
            AxisPositionPart = new AxisPositionSerializer2();
            AxisPositionPart.akqr(A_0);
        }

        if (A_0.dcg(ScaleSerializer.ScaleName, A_0.NamespaceURI) != null)
        {
            AxisTitlePart = new ScaleSerializer();
            AxisTitlePart.ReadScale(A_0);
        }
    }

    internal override void WriteXmlContent(ElementNode A_0)
    {
        A_0 = A_0.dch(ncd(""), A_0.NamespaceURI);
        fse(A_0);

        // Write order differs from read order: MajorGridlinesPart comes before ScalingPart,
        // TickMarkPart before TickLabelPart, and AxisTitlePart before AxisPositionPart.
        if (NumberFormatPart != null)
        {
            NumberFormatPart.dqo(A_0);
        }

        if (MajorGridlinesPart != null)
        {
            MajorGridlinesPart.WritePercentage(A_0);
        }

        if (ScalingPart != null)
        {
            ScalingPart.aeww(A_0);
        }

        if (TickMarkPart != null)
        {
            TickMarkPart.asas(A_0);
        }

        if (TickLabelPart != null)
        {
            TickLabelPart.agvo(A_0);
        }

        if (AxisTitlePart != null)
        {
            AxisTitlePart.WriteScale(A_0);
        }

        if (AxisPositionPart != null)
        {
            AxisPositionPart.akqs(A_0);
        }

        // The raw child is appended after all parts, whatever its position was when it was read.
        if (ChildElement != null)
        {
            A_0.AppendChild(ChildElement);
        }
    }
}
