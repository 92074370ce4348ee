/*
 * An XML element that holds three helper objects and a list of integer pairs kept in one
 * attribute. ProcessDescendants builds the helpers from the element after base processing.
 * ProcessChildElements writes them back before base child processing, so it must run after
 * ProcessDescendants or the helpers are null. GetPoints splits the attribute text on spaces and
 * commas and pairs the numbers up. For example, "10,20 30,40" becomes [10,20] and [30,40].
 */
using System.Xml;
using System.Collections;
using Spire.Presentation.Collections;
internal class PointListElement2 : PresentationXmlElement2
{
    protected AnimationXmlState timingNode;
    protected PaddingValues listNode;
    protected RectangleAttributes pointNode;
    internal static readonly string AttributeKey;
    public PointListElement2(string Parameter_0, string Parameter_1, string Parameter_2, XmlDocument Parameter_3) : base(Parameter_0, Parameter_1, Parameter_2, Parameter_3)
    {
    }
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        // Built after base.ProcessDescendants so each helper is created from the already processed
        // element.
        timingNode = new AnimationXmlState(this);
        listNode = new PaddingValues(this);
        pointNode = new RectangleAttributes(this);
    }
    internal override void ProcessChildElements()
    {
        // Helper state is written into the element before the base class handles its children.
        timingNode.Save(this);
        listNode.Save(this);
        pointNode.SaveTo(this);
        base.ProcessChildElements();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public AnimationXmlState GetTimingNode()
    {
        return timingNode;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTimingNode(AnimationXmlState VarValue)
    {
        timingNode = VarValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PaddingValues GetListNode()
    {
        return listNode;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetListNode(PaddingValues VarValue)
    {
        listNode = VarValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public RectangleAttributes GetPointNode()
    {
        return pointNode;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPointNode(RectangleAttributes VarValue)
    {
        pointNode = VarValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList GetPoints()
    {
        string att_by = GetAttribute(AnimationEffectCollection.getBy(1), this.NamespaceURI);
        ArrayList arrby = new ArrayList();
        if (att_by != "")
        {
            // Split is called without options, so two separators in a row give an empty token, and
            // Convert.ToInt32 throws FormatException on it.
            char[] separators = new char[2];
            separators[0] = ' ';
            separators[1] = ',';
            string[] stringby = att_by.Split(separators);
            // Steps two tokens at a time. An odd token count makes the last stringby[k + 1] throw
            // IndexOutOfRangeException.
            for (int k = 0; k < stringby.Length; k = k + 2)
            {
                int[] intnums = new int[2];
                intnums[0] = System.Convert.ToInt32(stringby[k]);
                intnums[1] = System.Convert.ToInt32(stringby[k + 1]);
                arrby.Add(intnums);
            }
        }
        return arrby;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPoints(ArrayList VarValue)
    {
        // An empty list leaves the attribute as it was instead of clearing it.
        if (VarValue.Count > 0)
        {
            string att_by = "";
            // Each entry must be an int[] with at least two elements, otherwise the cast or the
            // indexing throws.
            foreach (int[] intnums in VarValue)
            {
                object[] parts = new object[5];
                parts[0] = att_by;
                parts[1] = intnums[0];
                parts[2] = AnimationEffectCollection.getMaohaoGG(17);
                parts[3] = intnums[1];
                parts[4] = AnimationEffectCollection.getMaohaoGG(17);
                // Appends x, separator, y, separator to the text built so far. Trim then strips
                // only leading and trailing whitespace from the result.
                att_by = string.Concat(parts);
            }
            SetAttribute(AnimationEffectCollection.getBy(17), this.NamespaceURI, att_by.Trim());
        }
    }
    static PointListElement2()
    {
        AttributeKey = AnimationEffectCollection.getBy(13);
    }
}
