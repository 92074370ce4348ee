using System;
using System.Text;

/// <summary>
/// Date format that surrounds the formatted value with a fixed prefix and suffix.
/// </summary>
internal abstract class AffixedFormatBase : DateExpression
{
	#region Fields (2)

	/// <summary>
	/// Text written before the value.
	/// </summary>
	private string prefix;

	/// <summary>
	/// Text written after the value.
	/// </summary>
	private string suffix;

	#endregion Fields

	#region Constructors (1)

	/// <param name="instance"></param>
	/// <param name="prefix"></param>
	///	<param name="suffix"></param>
	internal AffixedFormatBase(
		FormatContext instance, 
		String prefix, 
		String suffix)
		: base(instance, "")
	{
		// Store 
		this.prefix = prefix;   
		this.suffix = suffix;   
	}

	#endregion Constructors

	#region Methods (11)

	// Protected Methods (1) 

	protected abstract void FormatValue(
		ValueContext context, 
		DateTime date, 
		Double value, 
		StringBuilder output);

	internal override FormatResult2 Format(
		ValueContext context, 
		DateTime date, 
		Double value, 
		bool asString)
	{
		FormatResult2 result = base.Format(context, date, value, false);

		if (result.afvl() != ValueKind2.Object)
		{
			return result;
		}

		var text = new StringBuilder();

		this.AppendValue(context, date, value, text);
		result.afvi(ValueKind2.DateString, text.ToString());

		return result;
	}

	protected override void Evaluate(char[] buffer, int offset, int length)
	{
	}

	#region Properties (4) 

	/// <summary>
	/// Prefix text
	/// </summary>
	internal string GetPrefix()
	{
		return this.prefix;
	}

	internal void SetPrefix(string value)
	{
		this.prefix = value;
	}

	/// <summary>
	/// Suffix text
	/// </summary>
	internal string GetSuffix()
	{
		return this.suffix;
	}

	internal void SetSuffix(string value)
	{
		this.suffix = value;
	}

	#endregion Properties 

	public void AppendValue(ValueContext context, DateTime date, Double value, StringBuilder output)
	{
		if (this.prefix != null)
		{
			output.Append(this.prefix);
		}

		this.FormatValue(context, date, value, output);

		if (this.suffix != null)
		{
			output.Append(this.suffix);
		}
	}

	public override void Accept(FormatVisitor visitor)
	{
	}

	#endregion Methods 
}
