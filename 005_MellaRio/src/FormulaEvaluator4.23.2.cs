/*
 * Resolves names and rewrites formula text before it is parsed. TryResolveName looks a name up in
 * the aiip() map, first qualified by the sheet whose key matches the current sheet index, then on
 * its own. NormalizeReference2 and ParseWithPrefixFlag strip a leading formula character and '+'
 * before calling ParseFormula. PrepareExpression normalizes characters, then runs ParseTokens
 * passes in a fixed order, sharing a parsed flag that can stop the later passes.
 */
using System;
using MellaRio.Calculation;


#pragma warning disable 1591

// FormulaEvaluator4 
internal partial class FormulaEvaluator4
  : IDisposable
{

	#region Methods

	/// <summary>
	/// Every sheet whose stored value equals the key is tried, with no early exit. If several
	/// sheets match, the last hit overwrites resolvedName.
	/// </summary>
	private bool TryResolveName(string name, out string resolvedName)
	{
		resolvedName = "";
		bool found = false;
		int sheetIndex = this.ResolveCellInteger(this.aidw);
		// For example, sheet index 3 gives the key "!3!".
		string sheetKey = '!' + sheetIndex.ToString() + '!';
		SheetContext context = this.GetContext(this.aidw);

		if (context.sheetNames == null)
		{
			// If there are no sheet names, the method returns false without trying the unqualified
			// lookup below.
			return found;
		}

		System.Collections.IEnumerator enumerator = context.sheetNames.Keys.GetEnumerator();

		try
		{
			while (enumerator.MoveNext())
			{
				String sheetName = (string)enumerator.Current;
				if (context.sheetNames[sheetName].ToString() == sheetKey)
				{
					String qualifiedName = sheetName + '!' + name;
					qualifiedName = qualifiedName.ToUpper();

					if (this.aiip().ContainsKey(qualifiedName))
					{
						resolvedName = ((string)this.aiip()[qualifiedName]).ToUpper();
						found = true;
					}
				}
			}
		}
		finally
		{
			// The enumerator is disposed by hand when it supports IDisposable, as a foreach loop
			// would do.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		if (found)
		{
			return found;
		}

		// The fallback looks up the bare name in upper case. It runs only when no sheet-qualified
		// entry was found.
		sheetKey = (String.Empty + name).ToUpper();

		if (this.aiip().ContainsKey(sheetKey))
		{
			resolvedName = ((string)this.aiip()[sheetKey]).ToUpper();
			found = true;
		}

		return found;
	}

	public string NormalizeReference2(string reference)
	{
		int leadingDigit = 1;

		if ((reference.Length > 0) && (reference[0] == FormulaEngine.FormulaCharacter))
		{
			reference = reference.Substring(1);
		}

		if ((reference.Length > 0) && (reference[0] == '+'))
		{
			reference = reference.Substring(1);
		}

		// When the text starts with the aihp() character followed by a digit, "1" is put in front.
		// With c as that character, "c5" becomes "1c5".
		if ((reference.Length > 1) && (reference[0] == this.aihp()))
		{
			if ((reference[1] >= '0') && (reference[1] <= '9'))
			{
				reference = String.Empty + leadingDigit.ToString() + this.aihp() + reference.Substring(1);
			}
		}

		String parsed = this.ParseFormula(reference);
		return this.ExpandFormula(parsed);
	}

	public string ParseWithPrefixFlag(string formula)
	{
		// IsPrefixed is reset on every call so that an earlier result does not carry over. It can
		// become true only when aigh is set.
		this.IsPrefixed = false;

		if ((formula.Length > 0) && (formula[0] == FormulaEngine.FormulaCharacter))
		{
			formula = formula.Substring(1);
		}

		if ((formula.Length > 0) && (formula[0] == '+'))
		{
			formula = formula.Substring(1);
		}

		if (this.aigh)
		{
			this.IsPrefixed = this.IsValidSheetReference(formula);
		}

		// The text is trimmed only here, after the sheet-reference check has seen the untrimmed
		// text.
		return this.ParseFormula(formula.Trim());
	}

	private string PrepareExpression(string expression)
	{
		bool parsed = false;

		if ((expression.Length > 0) && (expression[0] == '+'))
		{
			expression = expression.Substring(1);
		}

		// Both "$)" and an empty string return empty without any further work.
		if (expression == "$)")
		{
			return "";
		}

		if (expression == "")
		{
			return "";
		}

		if (expression.IndexOf("$") > -1)
		{
			expression = expression.Replace("$", "");
		}

		expression = this.aihr(expression);

		// C, E and M become f, h and p. The comparison pass later matches on f, h and p. The
		// locale decimal and list separators are replaced with aict and ListSeparatorChar.
		expression = new System.Text.StringBuilder(expression).Replace("C", 'f'.ToString()).Replace("E", 'h'.ToString()).Replace("M", 'p'.ToString()).Replace("$", "").Replace(this.DecimalSeparatorText, this.aict.ToString()).Replace(this.ListSeparatorText, this.ListSeparatorChar.ToString()).ToString();

		if (expression.Length == 0)
		{
			return expression;
		}

		// The first two passes always run. After them, each pass runs only while parsed is still
		// true, so one failing pass skips every pass after it.
		parsed = true;

		expression = this.ParseTokens(expression, new char[2]
		{
			't',
			'v'
		
		}, new char[2]
		{
			this.aics,
			this.aicr
		
		}, ref parsed);

		expression = this.ParseTokens(expression, new char[1]
		{
			'~'
		
		}, new char[1]
		{
			this.aict
		
		}, ref parsed);

		if (parsed)
		{
			expression = this.ParseTokens(expression, new char[2]
			{
				'm',
				'd'
			
			}, new char[2]
			{
				'*',
				'/'
			
			}, ref parsed);
		}

		if (parsed)
		{
			expression = this.ParseTokens(expression, new char[2]
			{
				'a',
				's'
			
			}, new char[2]
			{
				'+',
				'-'
			
			}, ref parsed);
		}

		if (parsed)
		{
			expression = this.ParseTokens(expression, new char[6]
			{
				'l',
				'g',
				'e',
				'k',
				'j',
				'o'
			
			}, new char[6]
			{
				'<',
				'>',
				'=',
				'f',
				'h',
				'p'
			
			}, ref parsed);
		}

		// Both of these passes also require aiiv() to return true.
		if (this.aiiv() && parsed)
		{
			expression = this.ParseTokens(expression, new char[1]
			{
				'\x008a'
			}, new char[1]
			{
				'\x0091'
			}, ref parsed);
		}

		if (this.aiiv() && parsed)
		{
			expression = this.ParseTokens(expression, new char[3]
			{
				'\x0084',
				'\x0085',
				'\x0086'
			}, new char[3]
			{
				'\x008b',
				'\x008c',
				'\x008d'
			}, ref parsed);
		}

		if (parsed)
		{
			expression = this.ParseTokens(expression, new char[1]
			{
				'c'
			}, new char[1]
			{
				this.ListSeparatorChar
			}, ref parsed);
		}

		return expression;
	}

	#endregion
} // FormulaEvaluator4
