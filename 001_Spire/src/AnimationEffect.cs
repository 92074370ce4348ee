/*
 * Reads and writes an animation effect's XML element. LoadFromXml opens the named child element
 * and passes its "Animate" part to the base timing reader and its "Behavior" child to the
 * EffectOptions registry. It then collects the text of each "value" element and reads the restart,
 * fill, calcmode and direction attributes through static name lists, plus four event attributes as
 * strings. SaveToXml writes the same pieces in the same order. ScaleEffect adds three float
 * attributes on top, with NaN meaning unset, and ApplyAttributes lets the base class run only when
 * the registry accepts the context.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation.Collections;

internal abstract class EffectBase : AnimationTimingNode
{
    #region Fields

    internal string NameAttribute;
    internal string TypeAttribute;
    internal string onend;

    internal string ModeAttribute;

    /// <summary>
    /// Shared name lists, built once in the static constructor, through which the enum-typed
    /// attributes are read and written.
    /// </summary>
    static readonly NamedIndexList restart;
    static readonly NamedIndexList fill;
    static readonly NamedIndexList calcmode;
    static readonly NamedIndexList direction;
    /// <summary>
    /// Options read from and written to the "Behavior" child element; they also decide whether
    /// ApplyAttributes proceeds.
    /// </summary>
    internal EffectOptions Registry = new EffectOptions();

    /// <summary>
    /// Inner text of each "value" element, kept in document order.
    /// </summary>
    internal ArrayList TextValues = new ArrayList();
    internal PresetClass PresetClassValue = PresetClass.unspecified;
    internal PresetId PresetIdValue = PresetId.unspecified;
    private SignState calcmode1 = SignState.unspecified;
    internal Balance DelayValue = Balance.unspecified;
    #endregion

    #region Methods

    internal void LoadFromXml(ElementNode reader, string localName, string uri)
    {
        ElementNode pr = reader.GetReader(localName, uri);
        this.ReadXmlFrom(pr, "Animate", uri);

        this.Registry.ReadElement(pr.GetReader("Behavior", uri));
        ElementNode fr1 = pr.GetReader("values", uri);
        // Cleared first so that loading into an existing object replaces the values instead of
        // appending; if there is no "values" element, the list stays empty.
        this.TextValues.Clear();
        if (fr1 != null)
        {
            foreach (XmlNode node in fr1)
            {
                ElementNode fr = node as ElementNode;

                // Non-element nodes and elements with any other local name are skipped.
                if (fr != null && fr.LocalName == "value")
                    this.TextValues.Add(fr.InnerText);
            }
        }
        // Each enum attribute is given its unspecified member as the default argument.
        PresetClassValue = (PresetClass)pr.GetAttrEnum(restart, "restart", "", (int)PresetClass.unspecified);
        PresetIdValue = (PresetId)pr.GetAttrEnum(fill, "fill", "", (int)PresetId.unspecified);
        this.calcmode1 = (SignState)pr.GetAttrEnum(calcmode, "calcmode", "", (int)SignState.unspecified);
        // Event attributes are read as plain strings, with null as the default.
        this.NameAttribute = pr.GetAttr("onclick", "", null);
        this.TypeAttribute = pr.GetAttr("onbegin", "", null);
        this.onend = pr.GetAttr("onend", "", null);
        this.ModeAttribute = pr.GetAttr("onmouseover", "", null);


        this.DelayValue = (Balance)pr.GetAttrEnum(direction, "direction", "", (int)Balance.unspecified);
    }
    internal void SaveToXml(ElementNode writer, string localName, string uri)
    {
        ElementNode pw = writer.GetWriter(localName, uri);

        this.WriteXmlTo(pw, "Animate", uri);
        this.Registry.WriteElement(pw, "Behavior", uri);
        // No "values" element is written for an empty list, and LoadFromXml reads that back as an
        // empty list.
        if (this.TextValues.Count > 0)
        {
            ElementNode fw1 = pw.GetWriter("values", uri);
            foreach (string s in this.TextValues)
            {
                fw1.GetWriter("value", uri).InnerText = s;
            }
        }

        // Each enum is cast to int and paired with its unspecified member as the default.
        pw.SetAttr(restart, "restart", "", (int)PresetClassValue, (int)PresetClass.unspecified);
        pw.SetAttr(fill, "fill", "", (int)PresetIdValue, (int)PresetId.unspecified);
        pw.SetAttr(calcmode, "calcmode", "", (int)calcmode1, (int)SignState.unspecified);
        pw.SetAttr("onclick", "", NameAttribute, "");
        pw.SetAttr("onbegin", "", TypeAttribute, "");
        pw.SetAttr("onend", "", onend, "");
        pw.SetAttr("onmouseover", "", ModeAttribute, "");


        pw.SetAttr(direction, "direction", "", (int)DelayValue, (int)Balance.unspecified);
    }


    /// <summary>
    /// Returns false without calling the base when Registry.IsValid rejects the context.
    /// </summary>
    internal override bool ApplyAttributes(Hashtable context)
    {

        if (Registry.IsValid(context))
        {
            return base.ApplyAttributes(context);
        }
        else return false;

    }

    /// <summary>
    /// Runs once before any use of the lists. The restart and fill arrays begin with an
    /// empty-string entry, while calcmode and direction begin with a named entry.
    /// </summary>
    static EffectBase()
    {
        int id = 9;
        restart = new NamedIndexList(new string[] { "", "always", "whenNotActive", "never", Spire.Presentation.Collections.AnimationEffectCollection.b("", id) });
        fill = new NamedIndexList(new string[] { "", "freeze" });
        calcmode = new NamedIndexList(new string[] { "linear", "discrete" });

        direction = new NamedIndexList(new string[] { "in", "out" });
    }
    #endregion
}
internal class ScaleEffect : EffectBase
{
    #region Fields

    /// <summary>
    /// NaN marks a component as unset and serves as the default for both reading and writing.
    /// </summary>
    internal float ValueX = float.NaN;
    internal float ValueY = float.NaN;
    internal float ValueZ = float.NaN;



    #endregion

    #region Methods

    internal ScaleEffect()
    {
    }

    /// <summary>
    /// Loads the shared effect data first, then reads the three floats from the same element, each
    /// falling back to NaN.
    /// </summary>
    internal override void WriteElement(ElementNode reader)
    {
        int id = 8;
        this.LoadFromXml(reader, Spire.Presentation.Collections.AnimationEffectCollection.b("", id), reader.NamespaceURI);
        ValueX = reader.GetAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", id), "", float.NaN);
        ValueY = reader.GetAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", id), "", float.NaN);
        ValueZ = reader.GetAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", id), "", float.NaN);
    }
    /// <summary>
    /// Mirrors WriteElement: writes the shared effect data first, then the three floats with NaN as
    /// the default.
    /// </summary>
    internal override void WriteXmlTo(ElementNode writer)
    {
        int id = 15;
        this.SaveToXml(writer, Spire.Presentation.Collections.AnimationEffectCollection.b("", id), writer.NamespaceURI);
        writer.SetAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", id), "", ValueX, float.NaN);
        writer.SetAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", id), "", ValueY, float.NaN);
        writer.SetAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", id), "", ValueZ, float.NaN);
    }

    #endregion
}
