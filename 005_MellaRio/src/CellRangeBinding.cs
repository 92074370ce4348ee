/*
 * Pairs a name with a cell range and an optional formula in a plain record whose properties stay
 * settable, with no checks on any value.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;

internal class CellRangeBinding
{
	public string Name
	{
		[CompilerGenerated]
		get;
		[CompilerGenerated]
		set;
	}

	public CellRange Range
	{
		[CompilerGenerated]
		get;
		[CompilerGenerated]
		set;
	}

	public string Formula
	{
		[CompilerGenerated]
		get;
		[CompilerGenerated]
		set;
	}

	private CellRangeBinding()
	{
	}

	public CellRangeBinding(string name, CellRange cellRange, string formula)
	{
		this.Name = name;
		this.Range = cellRange;
		this.Formula = formula;
	}

	/// <summary>
	/// Chains to the three-argument constructor, so Formula is left null.
	/// </summary>
	public CellRangeBinding(string name, CellRange cellRange) : this(name, cellRange, null)
	{
	}
}
