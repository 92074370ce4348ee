using System;

internal partial class FormatSettings
{
	internal FormatSettings()
	{
	}

	internal Array Values { get; set; }

	/// <summary>
	/// The defaults are FirstIndex 1, LastIndex -1, Scale -1.0 and Precision -1, so a range is
	/// never preset.
	/// </summary>
	internal int FirstIndex { get; set; } = 1;

	internal int LastIndex { get; set; } = -1;

	internal double Scale { get; set; } = -1.0;

	internal bool IsEnabled { get; set; }

	internal bool IsLocked { get; set; }

	internal bool IsHidden { get; set; }

	internal bool IsReadOnly { get; set; }

	internal short Precision { get; set; } = -1;

	internal bool IsSelected { get; set; }

	internal bool IsDefault { get; set; }

	internal bool IsRequired { get; set; }
}
