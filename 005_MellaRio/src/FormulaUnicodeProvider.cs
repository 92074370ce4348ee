/*
 * Defines the expression and symbol objects that the formula parser builds. The two operator
 * expressions take their base values (vmethod_4 and vmethod_1) from the symbol they wrap and hold
 * child expressions. FunctionSymbol and VariableSymbol add a return type, parameter kinds, a
 * handler or a kind to the shared symbol base. NamedSymbol is the base of TypedSymbol and
 * PairSymbol, which store one or two symbol tables. Its fallback string decides GetIsActive, and
 * its ToString shows the runtime type name with the symbol name.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FunctionExpression : OperatorExpression
{
	/// <summary>
	/// Each public overload funnels into the private constructor and passes null for the parts it
	/// does not take.
	/// </summary>
	public FunctionExpression(SymbolTable environment, ItemKind contentPlacement, FunctionSymbol data)
		: this(environment, contentPlacement, data, null, null, null)
	{
	}

	public FunctionExpression(SymbolTable environment, ItemKind contentPlacement, FunctionSymbol data, OperatorExpression group)
		: this(environment, contentPlacement, data, group, null, null)
	{
	}

	public FunctionExpression(SymbolTable environment, ItemKind contentPlacement, FunctionSymbol data, Expression lower, Expression[] upper)
		: this(environment, contentPlacement, data, null, lower, upper)
	{
	}

	/// <summary>
	/// The base arguments call methods on data, so a null symbol throws NullReferenceException
	/// before the body runs. The expression kind is always const_3.
	/// </summary>
	private FunctionExpression(SymbolTable environment, ItemKind contentPlacement, FunctionSymbol data, OperatorExpression content, Expression lower, Expression[] upper)
		:
		base(environment, ExpressionKind.const_3, contentPlacement, data.vmethod_4(), data.vmethod_1())
	{
		this.class781_0 = data;
		this.class691_0 = content;
		this.class690_0 = lower;
		this.class690_1 = upper;
	}



	[System.Runtime.CompilerServices.SpecialName]
	public FunctionSymbol Function()
	{
		return this.class781_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OperatorExpression Result()
	{
		return this.class691_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression Operand()
	{
		return this.class690_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression[] Arguments()
	{
		return this.class690_1;
	}
}
internal sealed partial class SubscriptExpression : OperatorExpression
{
	/// <summary>
	/// Passes no content, and passes the static Expression.class690_0 as the lower array.
	/// </summary>
	public SubscriptExpression(SymbolTable environment, ItemKind contentPlacement, VariableSymbol data, Expression upper)
		: this(environment, contentPlacement, data, null, Expression.class690_0, upper)
	{
	}

	/// <summary>
	/// The expression kind is always const_2, and the base values come from the variable symbol.
	/// </summary>
	public SubscriptExpression(SymbolTable environment, ItemKind contentPlacement, VariableSymbol data, Expression content, Expression[] lower, Expression upper)
		: base(environment, ExpressionKind.const_2, contentPlacement, data.vmethod_4(), data.vmethod_1())
	{
		this.class782_0 = data;
		this.class690_0 = content;
		this.class690_1 = lower;
		this.class690_2 = upper;
	}




	[System.Runtime.CompilerServices.SpecialName]
	public VariableSymbol Definition()
	{
		return this.class782_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression Target()
	{
		return this.class690_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression[] Indices()
	{
		return this.class690_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression Fallback()
	{
		return this.class690_2;
	}
}
internal sealed partial class FunctionSymbol : SymbolBase<IFunctionBody>, ISymbol, IItemDescriptor
{
	public FunctionSymbol( string name, ReturnKind type, bool italic,  int rank, ItemKind placement, ItemKind[] alignment,  System.Collections.Generic.Dictionary<AttributeKey, IStateHolder> attributes,  IFunctionBody functionBody, SymbolFlags flags, IHandleAcceptor handler)
		: base(name, italic, rank, placement, attributes, flags, functionBody)
	{
		this.enum330_0 = type;
		this.enum333_1 = alignment;
		this.interface56_0 = handler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ReturnKind ReturnType()
	{
		return this.enum330_0;
	}

	/// <summary>
	/// Without an alignment array, every index yields const_0. Otherwise an index outside the array
	/// throws IndexOutOfRangeException.
	/// </summary>
	public override ItemKind GetParameterType(int index)
	{
		if (this.enum333_1 == null)
		{
			return ItemKind.const_0;
		}
		return this.enum333_1[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IHandleAcceptor Body()
	{
		return this.interface56_0;
	}
}
internal sealed partial class VariableSymbol : SymbolBase<IVariableInfo>, IItemDescriptor, IKindedItemDescriptor
{
	public VariableSymbol(string name, bool italic, int rank, ItemKind placement, ItemKind kind, Dictionary<AttributeKey, IStateHolder> attributes, IVariableInfo info, SymbolFlags flags)
		: base(name, italic, rank, placement, attributes, flags, info)
	{
		this.enum333_1 = kind;
	}


	/// <summary>
	/// Returns const_1 for every row.
	/// </summary>
	public override ItemKind GetVariableType(int row)
	{
		return ItemKind.const_1;
	}


	/// <summary>
	/// Returns the kind given to the constructor, reachable only through the interface.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ItemKind IKindedItemDescriptor.GetKind()
	{
		return this.enum333_1;
	}
}
internal sealed partial class TypedSymbol : NamedSymbol, ISymbol, IItemDescriptor
{
	/// <summary>
	/// The table passed as environment is returned unchanged by Origin.
	/// </summary>
	public TypedSymbol(  string name,  string fallbackName,  int type,  SymbolTable environment)
		: base(name, fallbackName, type)
	{
		this.class710_0 = environment;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public SymbolTable Origin()
	{
		return this.class710_0;
	}
}
internal abstract partial class NamedSymbol : IItemDescriptor
{
	/// <summary>
	/// A null fallbackGlyph makes GetIsActive return false.
	/// </summary>
	public NamedSymbol( string name,  string fallbackGlyph,  int type)
	{
		this.string_0 = name;
		this.string_1 = fallbackGlyph;
		this.int_0 = type;
	}


	[System.Runtime.CompilerServices.SpecialName]
	string IItemDescriptor.GetName()
	{
		return this.string_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	bool IItemDescriptor.GetIsActive()
	{
		// A symbol is active exactly when it has a fallback string, even an empty one.
		return this.string_1 != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string Description()
	{
		return this.string_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	int IItemDescriptor.GetRank()
	{
		return this.int_0;
	}

	/// <summary>
	/// Returns const_0 for every index.
	/// </summary>
	ItemKind IItemDescriptor.LookupItem(int index)
	{
		return ItemKind.const_0;
	}


	/// <summary>
	/// Uses the runtime type name, so a pair symbol named "x" prints as "PairSymbol(x)". Sealed, so
	/// subclasses cannot change this format.
	/// </summary>
	public sealed override string ToString()
	{
		return string.Concat(new string[]
		{
			base.GetType().Name,
			"(",
			this.string_0,
			")"
		});
	}
}
internal sealed partial class PairSymbol : NamedSymbol, IItemDescriptor, IKindedItemDescriptor
{
	/// <summary>
	/// The two tables are returned by First and Second, and the kind is always const_0.
	/// </summary>
	public PairSymbol( string name,  string fallbackGlyph,  int type,  SymbolTable topEnvironment,  SymbolTable bottomEnvironment)
		: base(name, fallbackGlyph, type)
	{
		this.class710_0 = topEnvironment;
		this.class710_1 = bottomEnvironment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SymbolTable First()
	{
		return this.class710_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SymbolTable Second()
	{
		return this.class710_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	ItemKind IKindedItemDescriptor.GetKind()
	{
		return ItemKind.const_0;
	}
}
