/*
 * Holds a name, a cell range and an optional description through plain get/set pairs, with no
 * validation.
 */
using MellaRio;

internal class NamedRange
{
	public string GetName()
	{
		return this.name;
	}

	public void SetName(string value)
	{
		this.name = value;
	}

	public CellRange GetRange()
	{
		return this.range;
	}

	public void SetRange(CellRange value)
	{
		this.range = value;
	}

	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string value)
	{
		this.description = value;
	}

	private NamedRange()
	{
	}

	public NamedRange(string name, CellRange range, string description)
	{
		this.SetName(name);
		this.SetRange(range);
		this.SetDescription(description);
	}

	/// <summary>
	/// The two-argument form passes null, so the description starts out null.
	/// </summary>
	public NamedRange(string name, CellRange range) : this(name, range, null)
	{
	}

	private string name;

	private CellRange range;

	private string description;
}
