/// <summary>
/// Node that exposes a string label and a LinkInfo.
/// </summary>
internal interface ILabeledNode
{
    // Methods
    string GetLabel();
    LinkInfo GetInfo();
}
