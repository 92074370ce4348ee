using System;
using System.Collections;

internal class Track
{
	#region Fields

	private Workbook4 workbook;

	private short slot;

	internal double Level;

	/// <summary>
	/// Bit layout: the low four bits hold the mode, 0x10 is locked, 0x20 is the selection flag and
	/// 0x40 is hidden.
	/// </summary>
	private byte flags;

	/// <summary>
	/// -1 means no binding; GetBinding, BuildBinding, IsUsable and IsSameSlot treat 15 the same
	/// way.
	/// </summary>
	private int code = -1;

	#endregion

	#region Constructor

	internal Track(int index, Workbook4 worksheet, double width)
	{
		this.slot = (short)index;
		this.workbook = worksheet;
		this.Level = width;
	}

	/// <summary>
	/// Copies from source only when source's slot is at or below the new index; otherwise the track
	/// keeps just the given width and default state.
	/// </summary>
	internal Track(int index, Workbook4 worksheet, double width, Track source)
	{
		this.slot = (short)index;
		this.workbook = worksheet;
		this.Level = width;
		if (source != null && source.Slot() <= index)
		{
			CopyFrom(source);
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the index.
	/// </summary>
	public int Slot()
	{
		return slot;
	}

	internal void SetSlot(int value)
	{
		slot = (short)value;
	}

	/// <summary>
	/// Gets the width.
	/// </summary>
	public double Ratio()
	{
		return Level;
	}

	/// <summary>
	/// Sets the width.
	/// </summary>
	public void SetRatio(double value)
	{
		// Zero or negative widths leave Level unchanged and set the selection flag instead; either
		// branch clears hidden.
		if (value < double.Epsilon)
		{
			SetSelectionFlag(true);
		}
		else
		{
			Level = value;
			SetSelectionFlag(false);
		}
		SetHidden(false);
	}

	internal int ComputeScore()
	{
		double width = Level;
		if (width > 1d)
		{
			// Example: if ᝎ returns 7 and jwt returns 5, Level 10 gives 70 plus (int)(35/256 +
			// 0.5) = 0, so 70.
			int scaled = (int)(width * workbook.ᜯ().ᝎ() + 0.5);
			int padding = (int)(workbook.ᜯ().ᝎ() * workbook.ᜯ().jwt() / 256d + 0.5);
			return scaled + padding;
		}
		// At or below 1 the whole sum is scaled by Level, so Level 0.5 with the same values gives
		// (int)(3.5 + 0.5) = 4.
		return (int)(width * (workbook.ᜯ().ᝎ() + (int)(workbook.ᜯ().ᝎ() * workbook.ᜯ().jwt() / 256d + 0.5)) + 0.5);
	}

	internal void AdjustLevel(int pixels)
	{
		int charWidth = workbook.ᜯ().ᝎ();
		int padding = workbook.ᜯ().jwt();
		int margin = workbook.ᜯ().ᝃ();
		int value = pixels;
		// Inverse of ComputeScore, rounded to two decimals: with ᝎ 7, jwt 5 and ᝃ 5, 75 pixels
		// gives (int)(75 * 100 / 7 + 0.5) / 100 = 10.71.
		if (value >= charWidth + margin)
		{
			Level = (int)((value - (int)(charWidth * padding / 256d + 0.5)) * 100d / charWidth + 0.5) / 100d;
		}
		else
		{
			Level = 1d * value / (charWidth + margin);
		}
		SetHidden(false);
	}

	/// <summary>
	/// Gets the alignment.
	/// </summary>
	internal byte Mode()
	{
		return (byte)(flags & 0xF);
	}

	internal void SetMode(byte value)
	{
		// Clears only the low nibble, so the flag bits survive a mode change.
		flags &= 240;
		flags |= value;
	}

	/// <summary>
	/// Gets the alignment.
	/// </summary>
	public byte CurrentMode()
	{
		return Mode();
	}

	internal int Code()
	{
		return code;
	}

	internal void SetCode(int value)
	{
		code = value;
	}

	public bool IsSelected()
	{
		return HasSelectionFlag();
	}

	public void Activate(bool value)
	{
		SetSelectionFlag(value);
		SetHidden(false);
		// Clearing the flag on a zero-width track restores the default width from gxf().ᜰ().ᜂ().
		if (!value && Level == 0d)
		{
			Level = workbook.gxf().ᜰ().ᜂ();
		}
	}

	internal bool HasSelectionFlag()
	{
		return (flags & 0x20) != 0;
	}

	internal void SetSelectionFlag(bool value)
	{
		if (!value)
		{
			flags &= 223;
			return;
		}
		flags |= 32;
	}

	#endregion

	#region Methods

	internal void CopyFrom(Track source)
	{
		Level = source.Level;
		code = source.code;
		flags = source.flags;
		// code is resolved through ᜯ, so when the two ᜯ objects differ the source's binding is
		// registered again and its new code is used.
		if (!ReferenceEquals(source.workbook.ᜯ(), workbook.ᜯ()))
		{
			code = workbook.ᜯ().ᜂ(source.GetBinding());
		}
	}

	internal void AttachTo(Track source, CellSource context)
	{
		slot = source.slot;
		Level = source.Level;
		// A context with ᜄ set keeps the copied Level; otherwise Level is recomputed through the
		// pixel round trip.
		if (context == null || !context.ᜄ)
		{
			AdjustLevel(source.ComputeScore());
		}
		code = source.code;
		flags = source.flags;
		// A slot of -1 returns before any code remapping.
		if (source.slot == -1)
		{
			slot = -1;
			return;
		}
		workbook.ᜧ().ᜥ();
		if ((context != null && context.nem) || ReferenceEquals(workbook.ᜯ(), source.workbook.ᜯ()))
		{
			return;
		}
		// nen caches source code to new code, so each source code is converted once per context;
		// the lookup also keeps Add from meeting a duplicate key.
		if (context != null && context.nen[source.code] != null)
		{
			code = (int)context.nen[source.code];
			return;
		}
		int originalCode = source.code;
		CellInfo binding = source.GetBinding();
		if (binding != null)
		{
			code = workbook.ᜯ().ᜂ(binding);
		}
		else
		{
			code = -1;
		}
		if (context != null)
		{
			context.nen.Add(originalCode, code);
		}
	}

	internal bool IsSameAs(Track other)
	{
		if (code != other.code)
		{
			return false;
		}
		if (flags != other.flags)
		{
			return false;
		}
		// Slot is not compared; widths count as equal within double.Epsilon.
		if (!(Math.Abs(Level - other.Level) <= double.Epsilon))
		{
			return false;
		}
		return true;
	}

	internal bool IsUsable()
	{
		if (code != -1)
		{
			return code != 15;
		}
		return false;
	}

	internal bool IsSameSlot(Track target)
	{
		if (target != null)
		{
			// Without a target the result is true only when code has no binding (-1 or 15).
			return GetBinding().Equals(target.GetBinding());
		}
		if (code == -1)
		{
			return true;
		}
		return code == 15;
	}

	/// <summary>
	/// Expects at least ten bytes: width at 4, code at 6, flag bits in bytes 8 and 9; a stored
	/// 65535 code becomes -1.
	/// </summary>
	internal void ReadFrom(byte[] data)
	{
		ushort rawWidth = BitConverter.ToUInt16(data, 4);
		// Widths that would round below 1 are recomputed with the second formula.
		Level = Math.Floor((rawWidth - workbook.ᜯ().jwt()) / 2.56 + 0.5) / 100d;
		if (Level < 1d)
		{
			Level = (int)(rawWidth * 100d / (256 + workbook.ᜯ().jwt()) + 0.5) / 100d;
		}
		code = BitConverter.ToUInt16(data, 6);
		if (code == 65535)
		{
			code = -1;
		}
		SetMode((byte)(data[9] & 7));
		if ((data[8] & 1) != 0)
		{
			SetSelectionFlag(true);
		}
		if ((data[8] & 4) != 0)
		{
			SetHidden(true);
		}
		if ((data[9] & 16) != 0)
		{
			SetLocked(true);
		}
	}

	public void WriteTo(CellInfo backdrop, PacketWriter writer)
	{
		Workbook2 book = workbook.gxf();
		CellBlock2 block = workbook.gxf().ᜇ();
		block.ResetCursor();
		// In this branch the backdrop is bound and its code is pushed into each row's cell at this
		// slot, creating the cell when record.qrs() allows.
		if (writer.orq())
		{
			SetBinding(backdrop);
			for (int row = 0; row < book.ᜇ().Count; row++)
			{
				sprᴟ record = book.ᜇ().GetRecord(row);
				EvaluationContext cell = record.ᜄ((int)slot);
				if (cell != null)
				{
					cell.ᜀ(code);
				}
				else if (record.qrs())
				{
					cell = record.ᜂ((int)slot);
					cell.ᜀ(code);
				}
			}
			return;
		}
		Hashtable converted = new Hashtable();
		for (int index = 0; index < book.ᜇ().Count; index++)
		{
			sprᴟ record = book.ᜇ().GetRecord(index);
			EvaluationContext cell = record.ᜄ((int)slot);
			if (cell == null && record.qrs())
			{
				cell = record.ᜂ((int)slot);
			}
			if (cell == null)
			{
				continue;
			}
			int key = cell.ᜢ();
			// Cells sharing a ᜢ key are converted once; later ones reuse the cached result of ᜟ.
			if (converted[key] == null)
			{
				CellInfo style = cell.ᜰ();
				TextHelper.ᜀ(backdrop, style, writer);
				cell.ᜀ(style);
				converted.Add(key, cell.ᜟ());
			}
			else
			{
				cell.ᜀ((int)converted[key]);
			}
		}
		CellInfo binding = BuildBinding();
		TextHelper.ᜀ(backdrop, binding, writer);
		SetBinding(binding);
	}

	public CellInfo BuildBinding()
	{
		CellInfo binding = new CellInfo(workbook.ᜯ());
		// -1 and 15 both build a binding with 15.
		if (code == -1 || code == 15)
		{
			binding.ᜀ(workbook.ᜯ(), 15);
		}
		else
		{
			binding.ᜀ(workbook.ᜯ(), code);
		}
		return binding;
	}

	internal void SetBinding(CellInfo xfFormat)
	{
		code = workbook.ᜯ().ᜂ(xfFormat);
	}

	internal CellInfo GetBinding()
	{
		if (code != -1 && code != 15)
		{
			return workbook.ᜯ().ᝄ().ᜀ(code);
		}
		return workbook.ᜯ().jwq();
	}

	internal bool IsLocked()
	{
		return (flags & 0x10) != 0;
	}

	internal void SetLocked(bool value)
	{
		if (value)
		{
			flags |= 16;
		}
		else
		{
			flags &= 239;
		}
	}

	internal bool IsHidden()
	{
		return (flags & 0x40) != 0;
	}

	internal void SetHidden(bool value)
	{
		if (value)
		{
			flags |= 64;
		}
		else
		{
			flags &= 191;
		}
	}

	internal bool IsDirty()
	{
		if (IsUsable())
		{
			return true;
		}
		if (IsSelected())
		{
			return true;
		}
		if (CurrentMode() != 0)
		{
			return true;
		}
		// Any binding, selection or nonzero mode counts first; hidden and locked do not, and width
		// must exactly equal the default.
		return !(Level == workbook.gxf().ᜰ().ᜂ());
	}

	#endregion
}
