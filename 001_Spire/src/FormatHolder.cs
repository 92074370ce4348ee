/// <summary>
/// Holds a set of format settings.
/// </summary>
internal sealed partial class FormatHolder : FormatBase
{
	public FormatSettings Settings
	{
		get { return ulu; }
	}

	public FormatHolder()
	{
		ulu = new FormatSettings();
	}

	/// <summary>
	/// Returns a new holder built by the copy constructor below.
	/// </summary>
	public override FormatBase __n5feceb66ffc86f38d952786c()
	{
		return new FormatHolder(this);
	}

	public FormatHolder(FormatHolder source)
	{
		// The copy's settings come from calling __n5feceb66ffc86f38d952786c on the source
		// settings, cast to FormatSettings.
		ulu = (FormatSettings)source.ulu.__n5feceb66ffc86f38d952786c();
	}
}
