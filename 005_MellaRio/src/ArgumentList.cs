/*
 * Represents a call to a function definition with an optional array of argument nodes. The call's
 * evaluated kind, result code and allowed argument counts come from the definition's body.
 * Arguments are supplied through SetItems, which checks their count. Evaluation, text output,
 * equality, range building and node search then walk that same array and skip null slots.
 */
using System.Text;

internal partial class ArgumentList : Expression
{
	public ArgumentList(FunctionDefinition A_0)
	{
		aoyi = A_0;
	}

	public FunctionDefinition GetTarget()
	{
		return aoyi;
	}

	public override TokenKind3 __n5feceb66ffc86f38d952786c()
	{
		return (TokenKind3)7;
	}

	public override object GetValue()
	{
		return aoyi;
	}

	public override TextAlignment2 Evaluate(ParseContext2 A_0)
	{
		// The call's kind is the body's kind, except that it becomes 2 when some argument yields 2
		// in a slot the body does not itself mark as 2.
		EncoderBase spr = aoyi.GetBody();
		TextAlignment2 spr2 = ((IPartSource)spr).__n5feceb66ffc86f38d952786c();
		if (spr2 == (TextAlignment2)2)
		{
			return (TextAlignment2)2;
		}
		if (aoyj != null && aoyj.Length > 0 && HasErrorArgument(A_0))
		{
			return (TextAlignment2)2;
		}
		return spr2;
	}

	private bool HasErrorArgument(ParseContext2 A_0)
	{
		EncoderBase spr = aoyi.GetBody();
		for (int i = 0; i < aoyj.Length; i++)
		{
			IWorkbookNode spr2 = aoyj[i];
			if (spr2 == null)
			{
				continue;
			}
			// A parameter slot whose body kind is already 2 does not count, so only arguments in
			// other slots can make the call yield 2.
			if (spr.__n6b86b273ff34fce19d6b804e(i) == (TextAlignment2)2)
			{
				continue;
			}
			if (spr2.__n5feceb66ffc86f38d952786c(A_0) == (TextAlignment2)2)
			{
				return true;
			}
		}
		return false;
	}

	public override byte GetResultCode()
	{
		// The body flag selects between the two result codes, 33 and 34.
		if (aoyi.GetBody().__n5f9c4ab08cac7457e9111a30())
		{
			return 33;
		}
		return 34;
	}

	public int GetCount()
	{
		if (aoyj == null)
		{
			return 0;
		}
		return aoyj.Length;
	}

	public IWorkbookNode[] GetItems()
	{
		return aoyj;
	}

	public void SetItems(IWorkbookNode[] A_0)
	{
		// Null and empty input both leave the argument array null, so GetCount returns 0 and the
		// loops elsewhere are skipped.
		if (A_0 == null)
		{
			aoyj = null;
			return;
		}
		if (A_0.Length < 1)
		{
			aoyj = null;
			return;
		}
		aoyj = A_0;
		EncoderBase spr = aoyi.GetBody();
		// The count must lie between the body's maximum and minimum. Otherwise a FormulaException
		// with code 5 and the function name is thrown.
		if (A_0.Length > spr.__nc2356069e9d1e79ca9243781())
		{
			throw new FormulaException((ErrorCode3)5, "" + aoyi.GetName());
		}
		if (A_0.Length < spr.__nb7a56873cd771f2c446d369b())
		{
			throw new FormulaException((ErrorCode3)5, "" + aoyi.GetName());
		}
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder A_0, ParseContext2 A_1)
	{
		A_0.Append(aoyi.GetName());
		A_0.Append('(');
		if (aoyj != null && aoyj.Length > 0)
		{
			// Every slot, including a null one, is followed by a separator, and the last separator
			// is trimmed afterwards. For example, arguments a and b give "F(a,b," and then
			// "F(a,b)".
			char c = ',';
			if (A_1 != null && A_1.gzc() == (ArgumentKind2)14)
			{
				c = ';';
			}
			IWorkbookNode[] array = aoyj;
			for (int i = 0; i < array.Length; i++)
			{
				IWorkbookNode spr = array[i];
				if (spr != null)
				{
					spr.__n25fc0e7096fc653718202dc3(A_0, A_1);
				}
				A_0.Append(c);
			}
			A_0.Length--;
		}
		A_0.Append(')');
	}

	protected override IWorkbookNode __n5feceb66ffc86f38d952786c(ParseContext2 A_0)
	{
		return null;
	}

	public override RangeBase __n5feceb66ffc86f38d952786c(ParseContext2 A_0, TextAlignment2 A_1)
	{
		// Id 63 wraps the call itself. A grouped result is built only when the id is not 78, the
		// body kind is not 2, arguments exist, and either IsSatisfied holds or an argument yields
		// 2.
		if (aoyi.GetId() == (FunctionId)63)
		{
			return new ElementWrapper(this);
		}
		if (aoyi.GetId() != (FunctionId)78 && ((IPartSource)aoyi.GetBody()).__n5feceb66ffc86f38d952786c() != (TextAlignment2)2 && aoyj != null && aoyj.Length > 0)
		{
			if (IsSatisfied(A_0, A_1) || HasErrorArgument(A_0))
			{
				return new ElementGroup(this, A_0, A_1);
			}
		}
		// Otherwise the node found by search handles the request, and a wrapper around null is
		// returned when none is found.
		IWorkbookNode spr = __nd4735e3a265e16eee03f5971(A_0);
		if (spr == null)
		{
			return new ElementWrapper((IWorkbookNode)null);
		}
		return spr.__n5feceb66ffc86f38d952786c(A_0, A_1);
	}

	internal static bool IsSatisfied(ParseContext2 A_0, TextAlignment2 A_1)
	{
		// When the context's gyz flag is set, this always succeeds. Otherwise it succeeds only for
		// kind 2.
		if (!A_0.gyz())
		{
			return A_1 == (TextAlignment2)2;
		}
		return true;
	}

	public override bool __n5feceb66ffc86f38d952786c(IWorkbookNode A_0)
	{
		if (A_0.__n98010bd9270f9b100b6214a2() != (TokenKind3)7)
		{
			return false;
		}
		ArgumentList spr = (ArgumentList)A_0;
		if (aoyi.GetName() != spr.aoyi.GetName())
		{
			return false;
		}
		if (!FormulaEvaluator7.SequenceEqualTokens(aoyj, spr.aoyj))
		{
			return false;
		}
		return true;
	}

	public override IWorkbookNode Resolve(IWorkbookNode A_0)
	{
		// A match on this node returns this node. Otherwise the first non-null result from the
		// arguments, in order, is returned.
		if (((ElementSettings)this).__n5feceb66ffc86f38d952786c(A_0))
		{
			return this;
		}
		if (aoyj != null)
		{
			if (aoyj.Length > 0)
			{
				for (int i = 0; i < aoyj.Length; i++)
				{
					if (aoyj[i] == null)
					{
						continue;
					}
					IWorkbookNode spr = aoyj[i].__nd4735e3a265e16eee03f5971(A_0);
					if (spr != null)
					{
						return spr;
					}
				}
				return null;
			}
			return null;
		}
		return null;
	}
}
