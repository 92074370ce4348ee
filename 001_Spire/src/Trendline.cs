/*
 * Holds the settings of one chart trendline as optional part objects and exposes them through
 * explicit ITrendlines members. Each getter and setter creates its part on first access, so even
 * reading a property makes that part non-null. ReadFromElement fills only the parts whose child
 * tags it finds under the given node. WriteToElement then creates a child named by TrendlinesTag
 * and writes every non-null part into it in a fixed order, so a part left null is left out of the
 * output.
 */
using System.Xml;

using Spire.Presentation.Charts;
internal class Trendline : ITrendlines
{
    /// <summary>
    /// Null until ReadFromElement finds its tag or the backward property is touched; while null,
    /// WriteToElement skips it.
    /// </summary>
    internal BackwardForecastElement BackwardData;
    /// <summary>
    /// The getter creates BackwardData as well as the setter, so reading the property also causes
    /// the part to be written later; every ITrendlines member below follows this pattern.
    /// </summary>
    float ITrendlines.backward
    {
        get
        {
            if (BackwardData == null)
            {
                BackwardData = new BackwardForecastElement();
            }

            return BackwardData.aqdd;
        }
        set
        {
            if (BackwardData == null)
            {
                BackwardData = new BackwardForecastElement();
            }

            BackwardData.aqdd = value;
        }
    }

    /// <summary>
    /// Backs displayEquation; created on demand like the other parts.
    /// </summary>
    internal EquationDisplayElement EquationData;
    /// <summary>
    /// Uses ForwardData, declared further down, and keeps its value in that object's tpd member.
    /// </summary>
    float ITrendlines.forward
    {
        get
        {
            if (ForwardData == null)
            {
                ForwardData = new ForwardForecastElement();
            }

            return ForwardData.tpd;
        }
        set
        {
            if (ForwardData == null)
            {
                ForwardData = new ForwardForecastElement();
            }

            ForwardData.tpd = value;
        }
    }
    /// <summary>
    /// Stored in InterceptData.akqz; a first read yields the value of a freshly constructed
    /// InterceptElement.
    /// </summary>
    float ITrendlines.intercept
    {
        get
        {
            if (InterceptData == null)
            {
                InterceptData = new InterceptElement();
            }

            return InterceptData.akqz;
        }
        set
        {
            if (InterceptData == null)
            {
                InterceptData = new InterceptElement();
            }

            InterceptData.akqz = value;
        }
    }

    bool ITrendlines.displayEquation
    {
        get
        {
            if (EquationData == null)
            {
                EquationData = new EquationDisplayElement();
            }

            return EquationData.akrh;
        }
        set
        {
            if (EquationData == null)
            {
                EquationData = new EquationDisplayElement();
            }

            EquationData.akrh = value;
        }
    }
    /// <summary>
    /// Backs displayRSquaredValue; null means no R-squared part is written.
    /// </summary>
    internal RSquaredElement RSquaredData;

    /// <summary>
    /// Name of the child that WriteToElement creates under the caller's node; assigned once in the
    /// static constructor.
    /// </summary>
    internal static string TrendlinesTag;
    bool ITrendlines.displayRSquaredValue
    {
        get
        {
            if (RSquaredData == null)
            {
                RSquaredData = new RSquaredElement();
            }

            return RSquaredData.aqcz;
        }
        set
        {
            if (RSquaredData == null)
            {
                RSquaredData = new RSquaredElement();
            }

            RSquaredData.aqcz = value;
        }
    }
    /// <summary>
    /// Node copied from the source during reading and appended unchanged on write; it is never
    /// parsed.
    /// </summary>
    internal XmlElementNode CustomElement;

    internal ForwardForecastElement ForwardData;
    internal InterceptElement InterceptData;
    /// <summary>
    /// Filled by the same lookup as CustomElement and appended first on write.
    /// </summary>
    internal XmlElementNode RawElement;
    internal PolynomialOrderElement PolynomialData;

    /// <summary>
    /// Stored in PolynomialData.aevs; like the other members, accessing it makes the part non-null.
    /// </summary>
    int ITrendlines.polynomialTrendlineOrder
    {
        get
        {
            if (PolynomialData == null)
            {
                PolynomialData = new PolynomialOrderElement();
            }
            return PolynomialData.aevs;
        }
        set
        {
            if (PolynomialData == null)
            {
                PolynomialData = new PolynomialOrderElement();
            }
            PolynomialData.aevs = value;
        }
    }
    /// <summary>
    /// Read from the tag named by IntAttribute.AttributeName; the period value lives in CountValue.
    /// </summary>
    internal IntAttribute PeriodData;
    int ITrendlines.period
    {
        get
        {
            if (PeriodData == null)
            {
                PeriodData = new IntAttribute();
            }
            return PeriodData.CountValue;
        }
        set
        {
            if (PeriodData == null)
            {
                PeriodData = new IntAttribute();
            }
            PeriodData.CountValue = value;
        }
    }
    /// <summary>
    /// Node kept from reading and appended on write, after RawElement and before all the typed
    /// parts.
    /// </summary>
    internal BlackWhiteModeAttribute ExtensionList;
    /// <summary>
    /// No ITrendlines member exposes this part; within this class only ReadFromElement sets it.
    /// </summary>
    internal ParagraphSerializer TextData;
    internal TrendlinesTypeSerializer TypeData;
    /// <summary>
    /// Trendline kind, kept in TypeData.avur and created on demand.
    /// </summary>
    Spire.Presentation.Charts.TrendlinesType ITrendlines.type
    {
        get
        {
            if (TypeData == null)
            {
                TypeData = new TrendlinesTypeSerializer();
            }
            return TypeData.avur;
        }
        set
        {
            if (TypeData == null)
            {
                TypeData = new TrendlinesTypeSerializer();
            }
            TypeData.avur = value;
        }
    }

    static Trendline()
    {
        TrendlinesTag = Spire.Presentation.Collections.TextLineFormatCollection.b("", 5);
    }
    /// <summary>
    /// Expects the trendline node itself. A part is created only when its tag is present; an absent
    /// tag leaves that field as it was, without resetting it to null.
    /// </summary>
    internal void ReadFromElement(XmlElementNode element)
    {
        if (element.dck(BackwardForecastElement.aqde, element.NamespaceURI) != null)
        {
            BackwardData = new BackwardForecastElement();
            BackwardData.aqdf(element);
        }
        if (element.dck(EquationDisplayElement.akri, element.NamespaceURI) != null)
        {
            EquationData = new EquationDisplayElement();
            EquationData.akrj(element);
        }
        if (element.dck(RSquaredElement.aqda, element.NamespaceURI) != null)
        {
            RSquaredData = new RSquaredElement();
            RSquaredData.aqdb(element);
        }
        // Assigned without a presence check, so this field takes whatever the lookup returns,
        // including null when nothing matches, as the checks around it assume can happen.
        CustomElement = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), element.NamespaceURI);
        if (element.dck(ForwardForecastElement.tpe, element.NamespaceURI) != null)
        {
            ForwardData = new ForwardForecastElement();
            ForwardData.tpf(element);
        }
        if (element.dck(InterceptElement.akra, element.NamespaceURI) != null)
        {
            InterceptData = new InterceptElement();
            InterceptData.akrb(element);
        }
        // Same tag argument as CustomElement, so both fields hold the result of the same lookup.
        RawElement = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), element.NamespaceURI);
        if (element.dck(PolynomialOrderElement.aevt, element.NamespaceURI) != null)
        {
            PolynomialData = new PolynomialOrderElement();
            PolynomialData.aevu(element);
        }
        if (element.dck(IntAttribute.AttributeName, element.NamespaceURI) != null)
        {
            PeriodData = new IntAttribute();
            PeriodData.ReadCount(element);
        }
        // Assigned unconditionally, like CustomElement and RawElement, using the same tag
        // argument.
        ExtensionList = (BlackWhiteModeAttribute)(object)element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), element.NamespaceURI);
        if (element.dck(ParagraphSerializer.bbep, element.NamespaceURI) != null)
        {
            TextData = new ParagraphSerializer();
            TextData.ReadContent(element);
        }
        if (element.dck(TrendlinesTypeSerializer.avus, element.NamespaceURI) != null)
        {
            TypeData = new TrendlinesTypeSerializer();
            TypeData.ReadValue(element);
        }

    }
    /// <summary>
    /// The order of these calls fixes the order of children in the output, which differs from the
    /// order used in ReadFromElement.
    /// </summary>
    internal void WriteToElement(XmlElementNode element)
    {
        // element now refers to the newly created trendline child, so every write below goes into
        // it and not into the caller's node.
        element = element.dcl(TrendlinesTag, element.NamespaceURI);
        if (RawElement != null)
        {
            element.AppendChild(RawElement);
        }
        if (ExtensionList != null)
        {
            element.AppendChild((System.Xml.XmlNode)ExtensionList);
        }
        // Each part writes itself only when it exists, so untouched parts stay out of the output.
        if (TypeData != null)
        {
            TypeData.WriteValue(element);
        }
        if (PolynomialData != null)
        {
            PolynomialData.aevv(element);
        }
        if (PeriodData != null)
        {
            PeriodData.WriteCount(element);
        }
        if (ForwardData != null)
        {
            ForwardData.tpg(element);
        }
        if (BackwardData != null)
        {
            BackwardData.aqdg(element);
        }
        if (InterceptData != null)
        {
            InterceptData.akrc(element);
        }
        if (RSquaredData != null)
        {
            RSquaredData.aqdc(element);
        }
        if (EquationData != null)
        {
            EquationData.akrk(element);
        }
        if (CustomElement != null)
        {
            element.AppendChild(CustomElement);
        }
        if (TextData != null)
        {
            TextData.WriteContent(element);
        }
        if (CustomElement != null)
        {
            element.AppendChild(CustomElement);
        }
    }
}
