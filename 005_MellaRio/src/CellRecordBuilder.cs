/*
 * Holds the display settings of one ElementNode: a lazily built FontInfo, a rotation, a label or
 * numeric position, a capacity, a format and an attachment. BuildRecordBuffer creates the FontInfo
 * on first read. It seeds it from a default source when recordIndex is -1, or otherwise from the
 * stored entry at recordIndex. IsActive adds or clears an spr4177 layer on that FontInfo.
 * ResolveRecordBuffer returns the built font, or the indexed entry without building anything.
 * CopyStateFrom clones another builder and resets recordIndex to -1, so the copy gets a FontInfo
 * of its own.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRecordBuilder
{
	private ElementNode element;

	private FontInfo font;

	private spr2060 attachment;

	private int rotation;

	private string label;

	private int position;

	private DisplayMode format;

	/// <summary>
	/// -1 means no stored entry; BuildRecordBuffer then seeds from the default source, and
	/// ResolveRecordBuffer returns null until the font is built.
	/// </summary>
	private int recordIndex = -1;

	private bool isActive = true;

	private bool isDefaultRotation = true;

	private bool isLabelUnset = true;

	private int capacity = 100;

	internal CellRecordBuilder(ElementNode element)
	{
		this.element = element;
		// When the node has no rft() object, isActive keeps its default of true.
		if (element.tnb().rft() != null)
		{
			isActive = element.tnb().rft().qzx();
		}
	}

	public FontInfo BuildRecordBuffer
	{
		get
		{
			// The first read caches the font, so changing recordIndex afterwards no longer changes
			// what this getter returns.
			if (font != null)
			{
				return font;
			}
			font = new FontInfo(element.tnb().rfh(), null, true);
			font.wux(10);
			FontInfo source;
			if (recordIndex == -1)
			{
				source = element.tnb().rft().__n4a44dc15364204a80fe80e90();
				font.wuq(source);
				if (IsActive)
				{
					// Only an active builder gets a new spr4177 tied to the element, layered over
					// the default source.
					font.wuq(new spr4177(element.tnb(), font.wvk(), true));
				}
			}
			else
			{
				source = element.tnb().rfh().srh(recordIndex);
				font.wuq(source);
				font.wub.gyc(true);
				spr4177 style = element.tnb().rew(recordIndex);
				if (style != null)
				{
					// A new spr4177 filled from style via addf is applied, not style itself.
					spr4177 copy = new spr4177(style.adde, 0, false);
					copy.addf(style);
					font.wuq(copy);
				}
			}
			return font;
		}
	}

	internal FontInfo ResolveRecordBuffer()
	{
		if (font != null)
		{
			return font;
		}
		if (recordIndex == -1)
		{
			// font is null on this path, so the result is null.
			return font;
		}
		return element.tnb().rfh().srh(recordIndex);
	}

	internal int RecordIndex
	{
		get
		{
			return recordIndex;
		}
		set
		{
			recordIndex = value;
		}
	}

	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			// Setting the current value returns early, so the font is left untouched.
			if (isActive == value)
			{
				return;
			}
			if (!value)
			{
				// Reading BuildRecordBuffer builds the font first if needed, and the layer is then
				// cleared with null.
				BuildRecordBuffer.wuq(null);
			}
			else if (font != null)
			{
				font.wuq(new spr4177(element.tnb(), font.wvk(), true));
			}
			isActive = value;
		}
	}

	/// <summary>
	/// Sets the flag only, without touching the font the way IsActive does.
	/// </summary>
	internal void SetActiveFlag(bool value)
	{
		isActive = value;
	}

	public spr2060 Attachment
	{
		get
		{
			return attachment;
		}
		set
		{
			attachment = value;
		}
	}

	public spr2060 AttachmentValue
	{
		get
		{
			return attachment;
		}
		set
		{
			attachment = value;
		}
	}

	public int Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			// Accepts -90 to 90 or exactly 255; for example 45 and 255 pass, while 91 throws
			// ArgumentException.
			if ((value < -90 || value > 90) && value != 255)
			{
				throw new ArgumentException(RecordTableEnumerator.b(CharClassifier.aljz100, 15));
			}
			rotation = value;
			isDefaultRotation = false;
		}
	}

	public int RotationValue
	{
		get
		{
			return rotation;
		}
	}

	public int RotationRaw
	{
		set
		{
			// Uses the same range as Rotation, but throws FormulaException instead.
			if ((value < -90 || value > 90) && value != 255)
			{
				throw new FormulaException(ErrorCode.FileTooOld, RecordTableEnumerator.b(CharClassifier.aljz100, 10));
			}
			rotation = value;
			isDefaultRotation = false;
		}
	}

	/// <summary>
	/// No range check is done here.
	/// </summary>
	internal void SetRotationFlagged(int value)
	{
		rotation = value;
		isDefaultRotation = false;
	}

	internal bool IsDefaultRotation
	{
		get
		{
			return isDefaultRotation;
		}
		set
		{
			isDefaultRotation = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			// Setting a label resets position to 0.
			position = 0;
			label = value;
			isLabelUnset = false;
		}
	}

	public int Position
	{
		get
		{
			// Values outside 0 to 58 read as 0; for example, a stored 70 reads as 0 here, while
			// PositionValue returns 70.
			if (position < 0)
			{
				return 0;
			}
			if (position >= 59)
			{
				return 0;
			}
			return (byte)position;
		}
		set
		{
			// Only an in-range value clears the label; a value such as 60 is stored and the label
			// is kept.
			if (value < 59 && value >= 0)
			{
				label = null;
			}
			position = value;
			IsLabelUnset = false;
		}
	}

	internal int PositionValue()
	{
		return position;
	}

	internal void SetPosition(int value)
	{
		position = value;
	}

	public bool IsLabelUnset
	{
		get
		{
			return isLabelUnset;
		}
		set
		{
			isLabelUnset = value;
		}
	}

	public int Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			// Accepts 0 to 1000 inclusive; the default is 100.
			if (value < 0 || value > 1000)
			{
				throw new ArgumentException(RecordTableEnumerator.b(CharClassifier.aljz100, 16));
			}
			capacity = value;
		}
	}

	public DisplayMode Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	internal void CopyStateFrom(CellRecordBuilder other)
	{
		isActive = other.isActive;
		recordIndex = -1;
		if (other.font != null || other.recordIndex != -1)
		{
			font = new FontInfo(element.tnb().rfh(), null, true);
			// Reading other.BuildRecordBuffer builds other's font if it had none yet.
			font.wuq(other.BuildRecordBuffer);
			// The other builder's spr4177 layer is replicated only when that builder is active.
			if (other.BuildRecordBuffer.wus() != null && other.isActive)
			{
				spr4177 source = (spr4177)other.BuildRecordBuffer.wus();
				spr4177 copy = new spr4177(element.tnb(), 0, false);
				copy.addf(source);
				font.wuq(copy);
			}
		}
		else
		{
			// With nothing to copy, font is cleared, so it is rebuilt on the next read.
			font = null;
		}
		label = other.label;
		position = other.position;
		isLabelUnset = other.isLabelUnset;
		rotation = other.rotation;
		isDefaultRotation = other.isDefaultRotation;
		capacity = other.capacity;
		attachment = other.attachment;
	}
}
