#region usings
using System.Collections;
using System.Drawing;

#endregion

/// <summary>
/// A collection of TextSegment objects.
/// </summary>
internal class TextSegmentCollection : CollectionBase, IStyledItemList
{
    /// <summary>
    /// Gets the value at the specified index.
    /// </summary>
    public IStyledItem this[int index]
    {
        // Throws if the index is out of range; items are only added through Add, so every entry is
        // a TextSegment.
        get { return (IStyledItem)InnerList[index]; }
    }

    /// <summary>
    /// adds a label to the collection.
    /// </summary>
    /// <returns>The added label.</returns>
    /// <param name="_Text">Text of label</param>
    /// <param name="_Font">Label's font</param>
    /// <param name="_Color">Label's color</param>
    /// <param name="position">Segment kind</param>
    public IStyledItem Add(string _Text, Font _Font, Color _Color, SegmentKind position)
    {
        // The segment's constructor may change its kind, so callers should read Style from the
        // returned item rather than assume the kind they passed.
        TextSegment textLabel = new TextSegment(_Text, _Font, _Color, position);
        InnerList.Add(textLabel);
        return textLabel;
    }
}
