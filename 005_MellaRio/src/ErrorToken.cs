/*
 * An operand token that carries a single ErrorKind and, optionally, a cell area reference. It
 * counts as a constant. When written out, it emits the area (through FormulaWriter2, using the
 * parse context if one is given) followed by '!' and then the error's text. The static constructor
 * creates one shared instance without a reference for each kind from 0 to 8.
 */
using System.Text;
using System.Runtime.CompilerServices;

internal partial class ErrorToken : AreaTokenBase
{
	public ErrorToken(ErrorKind error)
	{
		m_errorKind = error;
	}

	public ErrorToken(ErrorKind error, CellLocation arearef)
	{
		m_errorKind = error;
		m_areaRef = arearef;
	}

	[SpecialName]
	public ErrorKind GetErrorCode()
	{
		return m_errorKind;
	}

	[SpecialName]
	public override ExpressionKind GetTokenType()
	{
		return (ExpressionKind)0;
	}

	[SpecialName]
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return m_errorKind;
	}

	[SpecialName]
	public override byte __n5feceb66ffc86f38d952786c()
	{
		return 28;
	}

	public override bool __n5feceb66ffc86f38d952786c(Cell2 oISCC)
	{
		return false;
	}

	[SpecialName]
	public override bool IsConstant()
	{
		return true;
	}

	/// <summary>
	/// Without an area reference only the error text is written. A null context selects the
	/// FormulaWriter2 overload that takes no context.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext takeFrom)
	{
		if (m_areaRef != null)
		{
			if (takeFrom == null)
			{
				FormulaWriter2.jwc(m_areaRef, builder);
			}
			else
			{
				FormulaWriter2.jwc(takeFrom, m_areaRef, builder);
			}
			builder.Append('!');
		}
		builder.Append(ByteText.xoh(m_errorKind));
	}

	public override bool __n5feceb66ffc86f38d952786c(Cell oCompare)
	{
		// The cast assumes that discriminator 0 always means an ErrorToken. Two tokens are equal
		// only when their ErrorKind values match; the area reference is not compared.
		if (oCompare.__nc2356069e9d1e79ca9243781() == 0)
		{
			return ((ErrorToken)oCompare).m_errorKind == m_errorKind;
		}
		return false;
	}

	static ErrorToken()
	{
		ErrorToken.Error5 = new ErrorToken((ErrorKind)5);
		ErrorToken.Error2 = new ErrorToken((ErrorKind)2);
		ErrorToken.Error3 = new ErrorToken((ErrorKind)3);
		ErrorToken.Error0 = new ErrorToken((ErrorKind)0);
		ErrorToken.Error4 = new ErrorToken((ErrorKind)4);
		ErrorToken.Error6 = new ErrorToken((ErrorKind)6);
		ErrorToken.Error8 = new ErrorToken((ErrorKind)8);
		ErrorToken.Error1 = new ErrorToken((ErrorKind)1);
		ErrorToken.Error7 = new ErrorToken((ErrorKind)7);
	}
}
