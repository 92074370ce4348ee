/*
 * Formula string constant that also works as a text matcher. It reports a String kind, a value
 * type of 23, and exposes its text as Root. It writes itself as a quoted literal and evaluates
 * through CellFactory only when the options allow it. Compile looks up a cached matcher for the
 * text in the cell context. MatchesText then prefers either side's matcher over a plain
 * case-insensitive comparison, so Compile has to run first for pattern matching to take effect.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// String constant for formulas
/// </summary>
internal class TextMatchValue : ExpressionNode
{
	/// <summary>
	/// Shared empty-text instance created in the static constructor.
	/// </summary>
	internal static TextMatchValue Empty2;
	private string text;
	/// <summary>
	/// Null until Compile runs with non-empty text. MatchesPattern treats the value as a Regex or
	/// as a string.
	/// </summary>
	private object matcher;

	#region Constructors
	static TextMatchValue ( )
	{
		Empty2 = new TextMatchValue ( "" );
	}

	public TextMatchValue ( string A_0 )
	{
		text = A_0;
	}
	#endregion

	#region props

	#region Text
	public string Text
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
	#endregion Text
	#region GetKind
	public  override ValueKind GetKind
	{
		 get
		 {
			  return ValueKind.String;
		 }
	}
	#endregion GetKind
	#region Root
	public  override Object Root
	{
		 get
		 {
			  return text;
		 }
	}
	#endregion Root
	#region ValueType
	public  override byte ValueType
	{
		 get
		 {
			  return 23;
		 }
	}
	#endregion ValueType
	#region CreateState
	public  override bool CreateState
	{
		 get
		 {
			  return true;
		 }
	}
	#endregion
	#endregion

	#region IsBlank
	public  override bool IsBlank ( CellValue8 A_0 )
	{
		return false;
	}
	#endregion IsBlank

	#region Evaluate
	public  override ConstantExpression Evaluate ( CellContext2 A_0, EvaluationOptions A_1 )
	{
		if ( CellFactory.aucw ( A_1 ) )
		{
			// Returns null whenever aucw rejects the options.
			return CellFactory.aucu ( text, A_0 );
		}
		return null;
	}
	#endregion Evaluate

	#region Clone
	public  override TextMatchValue Clone ( CellContext2 A_0 )
	{
		// Returns the same instance, so a later Text change is seen by every holder of the clone.
		return this;
	}
	#endregion

	#region Find
	public  override BoolValue Find ( CellContext2 A_0 )
	{
		// Case is ignored: "CELL" yields true, "INFO" yields false, and any other text yields
		// null.
		string loc = text.ToUpper ( );
		if ( loc.Equals ( "CELL" ) )
		{
			return new BoolValue ( true );
		}
		if ( loc.Equals ( "INFO" ) )
		{
			return new BoolValue ( false );
		}
		return null;
	}
	#endregion Find

	#region AppendTo2
	public  override void AppendTo2 ( StringBuilder A_0, CellContext2 A_1 )
	{
		A_0.Append ( '"' );
		// Embedded quotes are doubled, so the text a"b is written as "a""b".
		A_0.Append ( text.Replace ( "\"", "\"\"" ) );
		A_0.Append ( '"' );
	}
	#endregion AppendTo2

	#region Compile
	public void Compile ( CellContext2 A_0 )
	{
		// Null or empty text leaves any existing matcher in place.
		if ( text == null )
		{
			return;
		}
		if ( text == "" )
		{
			return;
		}
		matcher = A_0.GetCachedObject ( text );
	}
	#endregion Compile

	#region MatchesText
	public bool MatchesText ( TextMatchValue A_0 )
	{
		// This instance's matcher takes precedence over the other's. With neither matcher set, the
		// two texts are compared ignoring case.
		if ( matcher != null )
		{
			return MatchesPattern ( matcher, A_0.text );
		}
		if ( A_0.matcher != null )
		{
			return MatchesPattern ( A_0.matcher, text );
		}
		return string.Compare ( text, A_0.text, true ) == 0;
	}

	private static bool MatchesPattern ( object A_0, string A_1 )
	{
		if ( A_0 is Regex )
		{
			return ( (Regex) A_0 ).IsMatch ( A_1 );
		}
		// A matcher that is not a Regex is cast to string, which throws InvalidCastException for
		// any other type.
		return string.Compare ( (string) A_0, A_1, true ) == 0;
	}
	#endregion MatchesText
}
