/*
 * Pairs a rectangle list with ignore-error options exposed through IErrorIndicator. The range
 * constructor first runs the options constructor, which starts an empty rectangle list, then hands
 * the validated rectangle to nic.
 */
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class IgnoredErrorRanges : RectangleRangeList, IErrorIndicator
{
	public const int ErrorMask = 1024;

	private IgnoreErrorType ignoreOptions;

	IgnoreErrorType IErrorIndicator.IgnoreOptions
	{
		get
		{
			return ignoreOptions;
		}
		set
		{
			ignoreOptions = value;
		}
	}

	public IgnoredErrorRanges(Rectangle range, IgnoreErrorType options)
		: this(options)
	{
		// A rectangle with a negative top or left throws ArgumentException before anything is
		// stored, while zero is accepted.
		if (range.Top >= 0 && range.Left >= 0)
		{
			nic(range);
			return;
		}
		throw new System.ArgumentException(RecordTableEnumerator.b("𳮾䷀㐂⡄", 18));
	}

	public IgnoredErrorRanges(IgnoreErrorType options)
		: base(new List<Rectangle>())
	{
		ignoreOptions = options;
	}

	public new IgnoredErrorRanges __n5feceb66ffc86f38d952786c()
	{
		return (IgnoredErrorRanges)base.__n5feceb66ffc86f38d952786c();
	}

	internal void __n5feceb66ffc86f38d952786c(IgnoredErrorRanges source)
	{
		// A null source leaves this instance unchanged.
		if (source != null)
		{
			__nd4735e3a265e16eee03f5971(source.__nd4735e3a265e16eee03f5971());
		}
	}
}
