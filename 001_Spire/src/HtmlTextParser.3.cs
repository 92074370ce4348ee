/*
 * Builds one rectangle shape from a block of parsed paragraphs and adds it to the shared shapes
 * collection. Null or blank paragraphs are dropped first, and if none remain no shape is added.
 * Position, size, fill, line color and paragraph alignment start from defaults and are then
 * adjusted from the styles dictionary and from fields of the shared state. Positive state values
 * override everything else at the end. A nonzero index places the new shape below the last shape
 * already in the collection, so it relies on earlier calls having added theirs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using Spire.Presentation;

internal partial class HtmlTextParser : ElementHandler
{
	/// <summary>
	/// Index 0 keeps the default top of 50 and takes the ahag color before styles, so style colors
	/// win over it. Later indexes apply ahag after styles, so it wins. The width and height
	/// arguments are fallbacks that style or state values can replace.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(int index, float width, float height, Spire.Presentation.Collections.ParagraphCollection paragraphs, System.Collections.Generic.Dictionary<string, object> styles)
	{
		// x holds the top, b the left, and c the alignment given to every kept paragraph.
		float x,b;
		Spire.Presentation.TextAlignmentType c;
		int y=0;
		// Removing at y without advancing checks the item that shifts into that slot. For texts
		// "a", " ", "", "b", index 1 is removed twice, leaving "a" and "b".
		while (y<paragraphs.Count)
		{
		if(paragraphs[y].Text==null) 
		{
		paragraphs.RemoveAt(y);
		}
		else if(paragraphs[y].Text.Trim()=="") 
		{
		paragraphs.RemoveAt(y);
		}
		else
		{
		y++;
		}
		}
		
		// An empty collection ends the call before any shape is appended.
		if(paragraphs.Count<=0)
		{
		return;
		}
		if(paragraphs[0].Text==null)
		{
		return;
		}
		if(paragraphs[0].Text.Trim()=="")
		{
		return;
		}
		
		b=10;
		x=50;
		c=Spire.Presentation.TextAlignmentType.Left;
		
		if(index!=0) 
		{
		// Stacks under the most recent shape: a top of 50 with a height of 30 gives 50 + 30 + 10 =
		// 90. At least one shape must already exist.
		x=shapes[shapes.Count-1].Top+shapes[shapes.Count-1].Height+10 ;
		}
		
		// The bounds given here are reassigned at the end, after styles and state may have changed
		// them.
		Spire.Presentation.IAutoShape ellipse = shapes.AppendShape(ShapeType.Rectangle,new RectangleF(b,x,width,height)) ;
		ellipse.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
		ellipse.Fill.SolidColor.Color = System.Drawing.Color.White;
		ellipse.ShapeStyle.LineColor.Color = System.Drawing.Color.White;
		ellipse.TextFrame.IsCentered = false;
		ellipse.TextFrame.Paragraphs.Append(paragraphs);
		
		if(index==0)
		{
		if(state.ahag!=null)
		{
		if(state.ahag!="")
		{
		ellipse.Fill.SolidColor.Color=System.Drawing.ColorTranslator.FromHtml(state.ahag);
		}
		}
		}
		
		// The entry under this key is read as a nested Hashtable. A matching alignment string
		// picks the paragraph alignment and can move the left edge.
		if(styles.ContainsKey(Spire.Presentation.Collections.TextLineFormatCollection.ht[8].ToString())==true)
		{
		if(styles[Spire.Presentation.Collections.TextLineFormatCollection.ht[8].ToString()]!=null)
		{
		Hashtable table =styles[Spire.Presentation.Collections.TextLineFormatCollection.ht[8].ToString()] as Hashtable;
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[8].ToString()]!=null)
		{
		string alignment=table[Spire.Presentation.Collections.TextLineFormatCollection.ht[8].ToString()].ToString();
		if(alignment==Spire.Presentation.Collections.TextLineFormatCollection.ht[4].ToString()) 
		{
		if(index!=0)
		{
		Spire.Presentation.GroupShape parent=shapes.Parent as Spire.Presentation.GroupShape;
		SlideContext rs=parent.Parent as SlideContext;
		System.Drawing.SizeF size=rs.Parent.akhx().Size;
		// Centers horizontally on the size from akhx: a width of 720 and a shape width of 400 give
		// 360 - 200 = 160. This happens only for nonzero indexes.
		b=size.Width/2f-width/2f;
		}
		c=Spire.Presentation.TextAlignmentType.Center;
		}
		else if(alignment==Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)) 
		{
		b=10;
		c=Spire.Presentation.TextAlignmentType.Left;
		}
		else if(alignment==Spire.Presentation.Collections.TextLineFormatCollection.ht[3].ToString()) 
		{
		c=Spire.Presentation.TextAlignmentType.Right;
		}
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[1].ToString()]!=null)
		{
		// One value sets both the outline and the fill, so the border matches the background.
		ellipse.ShapeStyle.LineColor.Color=System.Drawing.ColorTranslator.FromHtml(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[1].ToString()].ToString());
		ellipse.Fill.SolidColor.Color=System.Drawing.ColorTranslator.FromHtml(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[1].ToString()].ToString());
		}
		}
		}
		
		// Length values here are parsed by ReadRequiredLength. Later assignments to b and x
		// replace earlier ones.
		if(styles.ContainsKey(state.ahab)==true)
		{
		Hashtable table =styles[state.ahab] as Hashtable;
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[0].ToString()]!=null)
		{
		ValueParser aprsdp=new ValueParser(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[0].ToString()].ToString());
		width=aprsdp.ReadRequiredLength();
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[11].ToString()]!=null)
		{
		ValueParser dref=new ValueParser(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[11].ToString()].ToString());
		height=dref.ReadRequiredLength();
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[12].ToString()]!=null) 
		{
		ValueParser reg=new ValueParser(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[12].ToString()].ToString());
		b=reg.ReadRequiredLength();
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[13].ToString()]!=null) 
		{
		ValueParser csg=new ValueParser(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[13].ToString()].ToString());
		x=csg.ReadRequiredLength();
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)]!=null) 
		{
		ValueParser fhgfh=new ValueParser(table[Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)].ToString());
		b=fhgfh.ReadRequiredLength();
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)]!=null) 
		{
		ValueParser dfs=new ValueParser(table[Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)].ToString());
		x=dfs.ReadRequiredLength();
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[6].ToString()]!=null)
		{
		ellipse.Fill.SolidColor.Color=System.Drawing.ColorTranslator.FromHtml(table[Spire.Presentation.Collections.TextLineFormatCollection.ht[6].ToString()].ToString());
		}
		
		if(table[Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)]!=null)
		{
		string alignment=table[Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)].ToString();
		if(alignment==Spire.Presentation.Collections.TextLineFormatCollection.b("", 3))
		{
		c=Spire.Presentation.TextAlignmentType.Center;
		}
		else if(alignment==Spire.Presentation.Collections.TextLineFormatCollection.b("", 3))
		{
		c=Spire.Presentation.TextAlignmentType.Left;
		}
		else if(alignment==Spire.Presentation.Collections.TextLineFormatCollection.b("", 3))
		{
		c=Spire.Presentation.TextAlignmentType.Right;
		}
		}
		}
		
		// Blank paragraphs are removed again from the frame. p-- offsets the increment so the
		// paragraph moved into slot p is checked. Kept paragraphs get alignment c and bold and
		// italic from state.agzv.
		for(int p=0;p<ellipse.TextFrame.Paragraphs.Count;p++)
		{
		if(ellipse.TextFrame.Paragraphs[p].Text.Trim()=="")
		{
		ellipse.TextFrame.Paragraphs.RemoveAt(p);
		p--;
		continue;
		}
		else
		{
		ellipse.TextFrame.Paragraphs[p].Alignment = c;
		}
		ellipse.TextFrame.Paragraphs[p].DefaultCharacterProperties.IsBold = this.state.agzv.IsBold;
		ellipse.TextFrame.Paragraphs[p].DefaultCharacterProperties.IsItalic = this.state.agzv.IsItalic;
		}
		
		if(index!=0)
		{
		if(state.ahag!=null)
		{
		if(state.ahag.Trim()!="")
		{
		ellipse.Fill.SolidColor.Color=System.Drawing.ColorTranslator.FromHtml(state.ahag);
		}
		}
		}
		
		// Writes the bounds derived above.
		ellipse.Top = x;
		ellipse.Left = b;
		ellipse.Width = width;
		ellipse.Height = height;
		
		// Each state value overrides only when positive; zero or a negative value leaves the
		// computed bound.
		if(this.state.ahac>0)
		{
		ellipse.Left = this.state.ahac;
		}
		
		if(this.state.ahad>0)
		{
		ellipse.Top=this.state.ahad;
		}
		
		if(this.state.ahae>0)
		{
		ellipse.Width = this.state.ahae;
		}
		
		if(this.state.ahaf>0)
		{
		ellipse.Height = this.state.ahaf;
		}
	}
}
