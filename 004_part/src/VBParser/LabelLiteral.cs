/*
 * Wraps one settable string label as a layout-tree node; Accept passes it and the caller's data to
 * the visitor's Visit and returns the result.
 */
namespace Spire.VBParser
{
public class LabelLiteral : LayoutNode {
	private string label;
	
	public string Label {
		get {
			return this.label;
		}
		set {
			this.label = value;
		}
	}
	
	public LabelLiteral(string label) {
		this.label = label;
	}
	
	public override object Accept(ICodeVisitor visitor, object data) {
		return visitor.Visit(this, data);
	}
}

}
