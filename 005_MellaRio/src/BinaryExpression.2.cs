/*
 * Represents a two-operand expression node. The public constructors turn left and right tokens
 * into operand expressions through BuildOperands, while the private constructor takes operands
 * that are already built, which lets Bind and Reduce create a rebuilt node. Bind and Reduce each
 * return a new node with the same operator code, context and flags, and with every non-null
 * operand transformed by the given offset. If the inherited gsy field (for Bind) or gsz field (for
 * Reduce) equals 1, they return the node itself instead.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Drawing.Printing;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Web;
using System.Drawing.Drawing2D;

internal class BinaryExpression : ExpressionBase {
	private EvalFlags flags;
	private byte operatorCode;

	public BinaryExpression(ExpressionSource source, ParseContext context, EvalFlags flags) : base( context, BuildOperands(source.tdq(), source.tds(), context, flags)) {
		this.flags = flags;
		this.operatorCode = source.__n535fa30d7e25dd8a49f15367();
	}
	
	public BinaryExpression(byte operatorCode, Token left, Token right, ParseContext context, EvalFlags flags) : base(context, BuildOperands(left, right, context, flags)) {
		this.flags = flags;
		this.operatorCode = operatorCode;
	}
	
	private BinaryExpression(byte operatorCode, ParseContext context, Expression left, Expression right, EvalFlags flags) : base(context, new Expression[]
	{
		left,
		right
	}) {
		this.flags = flags;
		this.operatorCode = operatorCode;
	}
	
	/// <summary>
	/// Always returns a two-element array, so the operands keep their left and right slots. A null
	/// token leaves its slot null: a null left with a non-null right gives [null, right], and two
	/// null tokens give [null, null].
	/// </summary>
	private static Expression[] BuildOperands(Token left, Token right, ParseContext context, EvalFlags flags) {
		Expression[] array;
		if (left != null)
		{
			array = (new Expression[2]);
			array[0] = left.__n5feceb66ffc86f38d952786c(context, flags);
			if (right != null)
			{
				array[1] = right.__n5feceb66ffc86f38d952786c(context, flags);
			}
		}
		else
		{
			if (right == null)
			{
				return (new Expression[2]);
			}
			array = (new Expression[2]);
			array[1] = right.__n5feceb66ffc86f38d952786c(context, flags);
		}
		
		return array;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override TokenKind NodeKind() {
		return TokenKind.Binary;
	}
	public override Expression Bind(int offset) {
		if (this.gsy != 1)
		{
			// Null operands stay null rather than being transformed, so a one-sided node stays
			// one-sided in the rebuilt copy.
			return new BinaryExpression(this.operatorCode, this.gtd, this.gte[0] == null ? null : this.gte[0].__naea92132c4cbeb263e6ac2bf(offset), this.gte[1] == null ? null : this.gte[1].__naea92132c4cbeb263e6ac2bf(offset), this.flags);
		}
		return this;
	}
	public override Expression Reduce(int offset) {
		if (this.gsz == 1)
		{
			return this;
		}
		return new BinaryExpression(this.operatorCode, this.gtd, this.gte[0] == null ? null : this.gte[0].__n0b918943df0962bc7a1824c0(offset), this.gte[1] == null ? null : this.gte[1].__n0b918943df0962bc7a1824c0(offset), this.flags);
	}
}
