/*
 * Models a file node in a drawing tree that wraps a CellValue4 content object, which both getters
 * return. CopyFrom copies the base shape state and then passes the source content to content.tjo.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;

internal class File2 : DrawingShape
{
	[System.Runtime.CompilerServices.SpecialName]
	internal CellValue4 GetContent()
	{
		return content;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CellValue4 get_Content()
	{
		return content;
	}


	internal void CopyFrom(File2 source, RenderState state)
	{
		base.CopyFrom(source, state);
		content.tjo(source.content);
		
	}
		internal File2(ItemList2 owner, CellValue4 content)
		: base(owner, NodeKind.File, owner)
	{
		this.content = content;
		
		Helper = new AttributeInfo(this);
	}

	private CellValue4 content;
}
