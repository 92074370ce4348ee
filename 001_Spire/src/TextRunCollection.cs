/*
 * Keeps styled text runs: Add wraps its arguments in a TextElement3, appends it to the inner list
 * and returns it, and the indexer casts items back to IStyledItem.
 */
using System.Drawing;

internal class TextRunCollection : System.Collections.CollectionBase, ITextRunList
{
    public IStyledItem this[int index]
    {
        get
        {
            return ((IStyledItem)(base.InnerList[index]));
        }
    }

    public IStyledItem Add(string text,
             System.Drawing.Font font,
             System.Drawing.Color color,
             RunOptions options)
    {
        IStyledItem run = new TextElement3(text, font, color, options);
        base.InnerList.Add(run);
        return run;
    }
}
