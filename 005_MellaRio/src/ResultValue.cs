/*
 * A formula token for a string literal: it is a constant of string kind. It converts to a number
 * only on request and prints itself as quoted text. It compares against another literal either
 * directly or through a matcher that Link prepares, and Link must run first for pattern matching
 * to apply.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Expression;

#region ResultValue
internal class ResultValue : FormulaToken2
{
	/// <summary>
	/// Shared instance with empty text, created once in the static constructor.
	/// </summary>
	internal static ResultValue Empty2;

	private string text;

	/// <summary>
	/// Matcher built by Link: a Regex or a string, or null when Link has not run or the text was
	/// null or empty.
	/// </summary>
	private object target;

	#region Construction

	static ResultValue()
	{
	    Empty2 = new ResultValue("");
	}

	public ResultValue(String  literal)
	{
	    this.text = literal;
	}

	#endregion
	
	#region Properties
	
	
    public String Value
	{
        get 
        {
            return text;
        }
        set
        {
            text = value;
        }
	}

	
    public override TokenKind GetKind
	{
		get 
		{
			return TokenKind.String;
		}
	}

	
    public override Object Content
	{
		get 
		{
            return text;
		}
	}

	#endregion
	
	#region Methods

	
    public override byte Precedence
	{
		get 
		{
			return 23;
		}
	}

	
    public override bool Matches(Worksheet reference)
	{
		return false;
	}

	
    public override bool IsConstant
	{
		get 
		{
			return true;
		}
	}

	
    /// <summary>
    /// The text is parsed as a number only when ArrayHelper.WantsNumber accepts the requested
    /// result type; every other request yields null.
    /// </summary>
    public override NumberLiteral Evaluate(EvalContext context, IResolver resultType)
	{
        if (ArrayHelper.WantsNumber(resultType))
        {
	        return ArrayHelper.ParseNumber(text, context);
        }
        else
        {
            return null;
        }
	}

	
    public override ResultValue Bind(EvalContext context)
	{
        return this;
	}

	
    /// <summary>
    /// The text is upper-cased and compared against Error.fmh; a match yields a BoolValue, anything
    /// else yields null.
    /// </summary>
    public override BoolValue ToBoolean(EvalContext context)
	{
        String literal_upper = text.ToUpper();

	    if (literal_upper.Equals(Error.fmh)) 
	    {
	        return new BoolValue(true);
	    }
        if (literal_upper.Equals(Error.fmh))
	    {
    	    return new BoolValue(false);
	    }
	    return null;
	}

	
	
    public override void AppendTo(System.Text.StringBuilder sb, EvalContext formulaContext)
	{
        sb.Append('"');
        sb.Append(text.Replace(fmi.Error.fmk, fmi.Error.fmk)); // Double-up quotes.
        sb.Append('"');
	}
    #endregion

    #region Matching

    public void Link(EvalContext context)
	{
        // Null or empty text leaves target unset, so MatchesToken falls back to plain comparison.
        if (text == null)
        {
            return;
        }
        if (text == "")
        {
            return;
        }
        target = context.CreateMatcher(text);
	}

    /// <summary>
    /// This token's matcher is tried first, then the other token's, then a case-insensitive
    /// comparison, so "abc" and "ABC" match when neither has been linked.
    /// </summary>
    public bool MatchesToken(ResultValue other)
	{
        if (target != null)
        {
            return IsMatch(target, other.text);
        }
        if (other.target != null)
        {
            return IsMatch(other.target, text);
        }
        return string.Compare(text, other.text, true) == 0;
	}

    /// <summary>
    /// The pattern must be a Regex or a string; any other type makes the cast throw.
    /// </summary>
    private static bool IsMatch(object pattern, string value)
	{
        if (pattern is Regex)
        {
            return ((Regex)pattern).IsMatch(value);
        }
        return string.Compare((string)pattern, value, true) == 0;
	}

    #endregion
}
#endregion
