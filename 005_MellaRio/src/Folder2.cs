using System.Collections;
using System.Drawing.Text;
using System.Drawing.Imaging;

internal class Folder2 : DrawingShape
{
	[System.Runtime.CompilerServices.SpecialName]
	internal Bounds get_Metadata() { return metadata; }
	[System.Runtime.CompilerServices.SpecialName]
	internal int get_Flags() { return flags; }
	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Flags(int value) { this.flags = value; }

	[System.Runtime.CompilerServices.SpecialName]
	internal int get_TotalSize()
	{
		// Starts from the padded size without its 8 bytes. For example, a padded size of 8 gives 0
		// before any children are counted.
		int size = this.GetPaddedSize() - 8;
		// Child sizes are added only when this node reports IsDefault; otherwise the result is
		// just its own size.
		if (this.IsDefault())
		{
			if (this.children != null && this.children.Count > 0)
			{
				foreach (DrawingShape child in this.children)
				{
					// A child that reports IsDefault is cast to Folder2 and adds its own total
					// plus 8, so the sum recurses through nested folders. Other children add their
					// padded size.
					size += child.IsDefault() ? ((Folder2)child).get_TotalSize() + 8 : child.GetPaddedSize();
				}
			}
		}
		
		return size;
	}

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList get_Children()
    {
        return children;
    }

	internal DrawingShape this[int index]
	{
		get { return (DrawingShape)children[index]; }
	}

	internal DrawingShape[] ToArray()
	{
		DrawingShape [] result = null;
		if (this.children != null)
		{
			result = new DrawingShape[this.children.Count];
			for (int index = 0; index < this.children.Count; index++)
				result[index] = (DrawingShape)children[index];
		}
		// This is null after Clear, not an empty array.
		return result; 
	}
    internal void Clear()
    {
        // After this call, AddChild and the indexer throw NullReferenceException until
        // ClearChildren creates a new list.
        this.children = null;
    }
    internal void ClearChildren()
    {
        this.children = new ArrayList();
    }

    internal void AddChild(DrawingShape child)
    {
        // The child is tagged with this folder before it is added to the list.
        child.Tag(this);
        children.Add((object)child);
    }
	internal void CopyFrom(Folder2 source, RenderState state)
	{
		base.CopyFrom(source, state);
		// Only the base state and metadata are copied; children and flags stay as they were.
		if (source.metadata != null)
		{
			this.metadata = new Bounds();
			this.metadata.CopyFrom(source.metadata);
		}
	}
	 internal Folder2(ItemList2 owner)
		: base(owner, NodeKind.Folder, owner)
    {
        children = new ArrayList();
        Commands().awyf().aomz(513);
        metadata = new Bounds();
    }
	private ArrayList children;
	private Bounds metadata;
	private int flags;
}
