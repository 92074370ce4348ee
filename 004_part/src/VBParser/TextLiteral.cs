/*
 * Wraps one settable string of text as a layout-tree node; Accept passes it and the caller's data
 * to the visitor's Visit and returns the result.
 */
namespace Spire.VBParser
{
public class TextLiteral : LayoutNode {
	private string text;
	
	public string Text {
		get {
			return this.text;
		}
		set {
			this.text = value;
		}
	}
	
	public override object Accept(ICodeVisitor visitor, object data) {
		return visitor.Visit(this, data);
	}
	
	public TextLiteral(string text) {
		this.text = text;
	}
}

}
