/*
 * Builds a cell format registered as a child of a parent format, with a font created from the
 * parent's and the parent's settings applied.
 */
using MellaRio.Core;

internal class ChildFont : CellFormat {
    public ChildFont(CellFormat parentFormat) : base((FontImplementation)parentFormat.AppImplementation, parentFormat.Parent) {
        parentFormat.AddChild(this);
        // The font built here is the one the Font property returns.
        font = AppImplementation.CreateFont(parentFormat.GetFont());
        this.SetIndex(-1);
        this.Initialize();
        this.CopyFrom(parentFormat);
    }

    public override IFont Font
    {
        get
        {
            return font;
        }
    }
}
