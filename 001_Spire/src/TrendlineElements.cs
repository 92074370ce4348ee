// Elements of a trendline of the XmlElementNode chart model, each one value in its val attribute, written from their
// caller Trendline (Trendline.cs; this fragment holds no definition of them). Each reads itself from the
// trendline element and writes itself as a new child of it.

// The backward forecast of a trendline.
internal class BackwardForecastElement
{
    internal static string aqde;
    internal float aqdd;

    internal void aqdf(XmlElementNode parent)
    {
        XmlElementNode node = parent.dck(aqde, parent.NamespaceURI);
        aqdd = node.GetFloatAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 0f);
    }

    internal void aqdg(XmlElementNode parent)
    {
        XmlElementNode node = parent.dcl(aqde, parent.NamespaceURI);
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", aqdd, float.NaN);
    }

    static BackwardForecastElement() { aqde = Spire.Presentation.Collections.TextLineFormatCollection.b("", 20); }
}

// The forward forecast of a trendline.
internal class ForwardForecastElement
{
    internal static string tpe;
    internal float tpd;

    internal void tpf(XmlElementNode parent)
    {
        XmlElementNode node = parent.dck(tpe, parent.NamespaceURI);
        tpd = node.GetFloatAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 0f);
    }

    internal void tpg(XmlElementNode parent)
    {
        XmlElementNode node = parent.dcl(tpe, parent.NamespaceURI);
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", tpd, float.NaN);
    }

    static ForwardForecastElement() { tpe = Spire.Presentation.Collections.TextLineFormatCollection.b("", 21); }
}

// The intercept of a trendline.
internal class InterceptElement
{
    internal static string akra;
    internal float akqz;

    internal void akrb(XmlElementNode parent)
    {
        XmlElementNode node = parent.dck(akra, parent.NamespaceURI);
        akqz = node.GetFloatAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 0f);
    }

    internal void akrc(XmlElementNode parent)
    {
        XmlElementNode node = parent.dcl(akra, parent.NamespaceURI);
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", akqz, float.NaN);
    }

    static InterceptElement() { akra = Spire.Presentation.Collections.TextLineFormatCollection.b("", 22); }
}

// Whether a trendline shows its equation.
internal class EquationDisplayElement
{
    internal static string akri;
    internal bool akrh = true;

    internal void akrj(XmlElementNode parent)
    {
        XmlElementNode node = parent.dck(akri, parent.NamespaceURI);
        akrh = node.GetBoolAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", true);
    }

    internal void akrk(XmlElementNode parent)
    {
        XmlElementNode node = parent.dcl(akri, parent.NamespaceURI);
        node.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", akrh, !akrh);
    }

    static EquationDisplayElement() { akri = Spire.Presentation.Collections.TextLineFormatCollection.b("", 23); }
}

// Whether a trendline shows its R-squared value.
internal class RSquaredElement
{
    internal static string aqda;
    internal bool aqcz = true;

    internal void aqdb(XmlElementNode parent)
    {
        XmlElementNode node = parent.dck(aqda, parent.NamespaceURI);
        aqcz = node.GetBoolAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", true);
    }

    internal void aqdc(XmlElementNode parent)
    {
        XmlElementNode node = parent.dcl(aqda, parent.NamespaceURI);
        node.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", aqcz, !aqcz);
    }

    static RSquaredElement() { aqda = Spire.Presentation.Collections.TextLineFormatCollection.b("", 24); }
}

// The order of a polynomial trendline.
internal class PolynomialOrderElement
{
    internal static string aevt;
    internal int aevs = 2;

    internal void aevu(XmlElementNode parent)
    {
        XmlElementNode node = parent.dck(aevt, parent.NamespaceURI);
        aevs = node.GetIntAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", 2);
    }

    internal void aevv(XmlElementNode parent)
    {
        XmlElementNode node = parent.dcl(aevt, parent.NamespaceURI);
        node.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", aevs);
    }

    static PolynomialOrderElement() { aevt = Spire.Presentation.Collections.TextLineFormatCollection.b("", 25); }
}
