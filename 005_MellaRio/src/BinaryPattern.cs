/*
 * Abstract base for tree nodes that hold up to two child elements around an operator, and that
 * match, render and compare themselves against a parse context. Children are set through setters
 * that can also make this node their parent. Matching and evaluation try the primary child before
 * the secondary one. Two static factories turn a byte code or a character into a new concrete
 * subclass, and return null for anything they do not map.
 */
using System.Text;
internal  abstract class BinaryPattern : ExpressionBase
{
	private ArrayElement primaryChild;
	private ArrayElement secondaryChild;
	public  abstract  int Precedence{ get; }
	public  abstract  void AppendOperator(StringBuilder builder,ParseContext context);
	public   virtual  bool IsUnary{
		get{
			return false;
		}
	}
	public  ArrayElement PrimaryChild{
		get{
			return primaryChild;
		}
	}
	/// <summary>
	/// When attach is false the child is stored without touching its parent link, and a null child
	/// is stored with no parent call; the secondary setter below follows the same rule.
	/// </summary>
	public  void SetPrimaryChild(ArrayElement child,bool attach){
		primaryChild=child;
		if(attach && child!=null){
			child.SetParent(this);
		}
	}
	public  ArrayElement SecondaryChild{
		get{
			return secondaryChild;
		}
	}
	public  void SetSecondaryChild(ArrayElement child,bool attach){
		secondaryChild=child;
		if(attach && child!=null){
			child.SetParent(this);
		}
	}
	/// <summary>
	/// For a unary node this is true when exactly one child is set: a unary node with only the
	/// primary set gives true, and one with both set gives false. For any other node both children
	/// must be non-null.
	/// </summary>
	public  bool HasBothChildren{
		get{
			if(IsUnary){
				if(primaryChild!=null){
					return secondaryChild==null;
				}
				return secondaryChild!=null;
			}
			if(primaryChild==null){
				return false;
			}
			return secondaryChild!=null;
		}
	}
	/// <summary>
	/// Succeeds as soon as either child reports Matched. Null children are skipped, so a node with
	/// no children is Unmatched.
	/// </summary>
	public  override BorderStyle MatchAt(ParseContext context){
		ArrayElement x=PrimaryChild;
		if(x!=null && x.TryMatch(context) == BorderStyle.Matched){
			return BorderStyle.Matched;
		}
		ArrayElement y=SecondaryChild;
		if(y!=null && y.TryMatch(context) == BorderStyle.Matched){
			return BorderStyle.Matched;
		}
		return BorderStyle.Unmatched;
	}
	/// <summary>
	/// Writes the primary child, then the operator, then the secondary child; a missing child is
	/// left out and the operator is still written.
	/// </summary>
	public  override  void AppendTo(StringBuilder builder,ParseContext context){
		if(primaryChild!=null){
			primaryChild.WriteTo(builder,context);
		}
		AppendOperator(builder,context);
		if(secondaryChild!=null){
			secondaryChild.WriteTo(builder,context);
		}
	}
	public  override TokenKind Kind{
		get{
			return TokenKind.Operator;
		}
	}
	public  override  object Value{
		get{
			return null;
		}
	}
	public  override Expression2 Evaluate(ParseContext context,BorderStyle style){
		// A deferred context or an already matched style wraps the whole node unchanged, with no
		// child matching attempted.
		if(context.IsDeferred() || style == BorderStyle.Matched){
			return new MatchOutcome(this,context,style);
		}
		ArrayElement s=PrimaryChild;
		if(s!=null && s.TryMatch(context) == BorderStyle.Matched){
			ArrayElement t=SecondaryChild;
			// A missing or matching secondary keeps the node whole; otherwise the outcome is
			// rebuilt from the operator code, the unchanged primary and the secondary resolved in
			// the context.
			if(t==null || t.TryMatch(context) == BorderStyle.Matched){
				return new MatchOutcome(this,context,style);
			}
			return new MatchOutcome(GetOperatorCode(),PrimaryChild,t.ResolveIn(context),context,style);
		}
		ArrayElement p=SecondaryChild;
		// Only the secondary matched, so it is kept as is while the primary, if present, is
		// resolved in the context.
		if(p!=null && p.TryMatch(context) == BorderStyle.Matched){
			byte b=GetOperatorCode();
			ArrayElement q=null;
			if(PrimaryChild!=null){
				q=PrimaryChild.ResolveIn(context);
			}
			return new MatchOutcome(b,q,p,context,style);
		}
		// Neither child matched, so evaluation repeats on the reduced node, and a null reduction
		// yields an empty match.
		ArrayElement reduced=Reduce(context);
		if(reduced==null){
			return new EmptyMatch((ArrayElement)null);
		}
		return reduced.Evaluate(context,style);
	}
	public  override  bool IsEquivalentTo(ArrayElement other){
		// Equal only when the other element reports the Operator kind, has the same operator code
		// and has pairwise equal children, where a child that is null on one side must also be
		// null on the other.
		if(other.GetNodeKind() == TokenKind.Operator){
			BinaryPattern a=(BinaryPattern)other;
			if(GetOperatorCode() != a.GetOperatorCode()){
				return false;
			}
			if(primaryChild!=null){
				if(a.primaryChild==null || !a.primaryChild.IsSameAs(primaryChild)){
					return false;
				}
			}
			else{
				if(a.primaryChild!=null){
					return false;
				}
			}
			if(secondaryChild!=null){
				if(a.secondaryChild==null || !a.secondaryChild.IsSameAs(secondaryChild)){
					return false;
				}
			}
			else{
				if(a.secondaryChild!=null){
					return false;
				}
			}
			return true;
		}
		else{
			return false;
		}
	}
	public  override ArrayElement Combine(ArrayElement other){
		// Returns this on base equivalence; otherwise it searches the primary subtree and then the
		// secondary one, and returns the first hit or null.
		if(base.IsEquivalentTo(other)){
			return this;
		}
		if(primaryChild!=null){
			ArrayElement x=primaryChild.Locate(other);
			if(x!=null){
				return x;
			}
		}
		if(secondaryChild!=null){
			ArrayElement y=secondaryChild.Locate(other);
			if(y!=null){
				return y;
			}
		}
		return null;
	}
	/// <summary>
	/// True only for the fifteen characters in the first group; the second group and any unlisted
	/// character both give false.
	/// </summary>
	public static  bool IsSpecialChar(char value){
		char a=value;
		switch(a){
			case ' ':
			case '%':
			case '&':
			case '(':
			case ')':
			case '*':
			case '+':
			case ',':
			case '-':
			case '/':
			case ':':
			case '<':
			case '=':
			case '>':
			case '^':
			{
				return true;
			}
			case '!':
			case '"':
			case '#':
			case '$':
			case '\'':
			case '.':
			case ';':
			{
				return false;
			}
		}
		return false;
	}
	/// <summary>
	/// Codes 3 through 21 each give a new instance; any other code gives null.
	/// </summary>
	public static  BinaryPattern FromCode(byte code){
		switch(code){
			case 3:
			{
				return new AnyCharNode();
			}
			case 4:
			{
				return new StarNode();
			}
			case 5:
			{
				return new BracketOpenNode();
			}
			case 6:
			{
				return new CaretNode();
			}
			case 7:
			{
				return new EscapeNode();
			}
			case 8:
			{
				return new AmpersandNode();
			}
			case 9:
			{
				return new LessNode();
			}
			case 10:
			{
				return new CharClassNode();
			}
			case 11:
			{
				return new DotNode();
			}
			case 12:
			{
				return new ParenCloseNode();
			}
			case 13:
			{
				return new LiteralNode();
			}
			case 14:
			{
				return new EqualsNode();
			}
			case 15:
			{
				return new DollarNode();
			}
			case 16:
			{
				return new RangeNode();
			}
			case 17:
			{
				return new BracketCloseNode();
			}
			case 18:
			{
				return new UnaryPlusOperator();
			}
			case 19:
			{
				return new UnaryMinusOperator();
			}
			case 20:
			{
				return new PercentOperator();
			}
			case 21:
			{
				return new ParenOpenNode();
			}
		}
		return null;
	}
	/// <summary>
	/// Each call creates a fresh node, and both parentheses map to the same node type. The listed
	/// punctuation and any unlisted character give null.
	/// </summary>
	public static BinaryPattern FromChar(char value){
		char a=value;
		switch(a){
			case '=':
			{
				return new DotNode();
			}
			case '^':
			{
				return new EscapeNode();
			}
			case '&':
			{
				return new AmpersandNode();
			}
			case '<':
			{
				return new LessNode();
			}
			case '>':
			{
				return new LiteralNode();
			}
			case '/':
			{
				return new CaretNode();
			}
			case ',':
			{
				return new RangeNode();
			}
			case '+':
			{
				return new AnyCharNode();
			}
			case '-':
			{
				return new StarNode();
			}
			case ' ':
			{
				return new DollarNode();
			}
			case '(':
			case ')':
			{
				return new ParenOpenNode();
			}
			case '$':
			case '\'':
			case '.':
			case '!':
			case '"':
			case '#':
			case ';':
			{
				return null;
			}
			case '*':
			{
				return new BracketOpenNode();
			}
			case '%':
			{
				return new PercentOperator();
			}
			case ':':
			{
				return new BracketCloseNode();
			}
		}
		return null;
	}
	protected BinaryPattern(){
	}
}
