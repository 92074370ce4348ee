// ErrorBarAmountFormat: its literal values (a DataLabelsSerializer with its points), read and written in the place of
// the child that holds them. See ErrorBarAmountFormat.cs.
internal partial class ErrorBarAmountFormat
{
    internal DataLabelsSerializer Values;

    partial void ReadValues(XmlElementNode node, XmlElementNode child, ref bool handled)
    {
        if (Values == null && child.LocalName == DataLabelsSerializer.ElementName)
        {
            Values = new DataLabelsSerializer();
            Values.ReadDataLabels(node);
            handled = true;
        }
    }

    partial void WriteValues(XmlElementNode node)
    {
        if (Values != null)
        {
            Values.WriteDataLabels(node);
        }
    }
}
