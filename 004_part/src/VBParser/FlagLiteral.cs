/*
 * Wraps one settable boolean as a layout-tree node; Accept passes it and the caller's data to the
 * visitor's Visit and returns the result.
 */
namespace Spire.VBParser
{
public class FlagLiteral : LayoutNode {
	private bool flag;
	
	public bool Flag {
		get {
			return this.flag;
		}
		set {
			this.flag = value;
		}
	}
	
	public FlagLiteral(bool flag) {
		this.flag = flag;
	}
	
	public override object Accept(ICodeVisitor visitor, object data) {
		return visitor.Visit(this, data);
	}
}

}
