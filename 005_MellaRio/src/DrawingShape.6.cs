/*
 * Provides a drawing shape's group lookup, export, formula link and form-control state.
 * FindLinkedShape scans the owning collection for the first group-box shape whose position fits
 * this shape's, comparing pixel rectangles or anchor coordinates according to the candidate's
 * mode. The Save overloads and GetBounds pick GroupRecordStore or ElementRenderer by the
 * legacy-mode setting, and GetBounds caches its result. ApplyFormula encodes a formula or name
 * reference into Data, ResolveFormula decodes Data back to a cell, and UpdateLayout reads that
 * cell to set a control's check state, value or selection. The remaining members create or query
 * the helper that holds font formatting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class DrawingShape
{
	internal FlagNode FindLinkedShape()
	{
		// The mode is saved and Absolute forced so every coordinate read below is in one form,
		// then restored so the caller sees no change.
		CellKind7 mode = this.GetMode();
		this.SetMode(CellKind7.Absolute);
		int startX = this.GetStartX();
		int startY = this.GetStartY();
		int endX = this.GetEndX();
		int endY = this.GetEndY();
		int spanX = this.GetSpanX();
		int spanY = this.GetSpanY();
		int leftPixels = this.GetLeftPixels();
		int topPixels = this.GetTopPixels();
		this.SetMode(mode);
		// A value of -1 marks this shape's pixel rectangle as not yet computed; it is filled only
		// when a None-mode candidate appears and is then reused.
		int top = -1;
		int left = -1;
		int right = -1;
		int bottom = -1;
		foreach (DrawingShape shape in this.Owner())
		{
			// Only group-box shapes are candidates, and the first match in owner order is
			// returned.
			if (shape.GetAlignment() != NodeKind.GroupBox)
			{
				continue;
			}
			switch (shape.GetMode())
			{
			case CellKind7.None:
				{
					if (top == -1)
					{
						// ComputeFillColor serves as the top pixel edge and ResolveLayout as the
						// left, with width and height added for the far edges; for example, a top
						// of 10 and a height of 20 give a bottom of 30.
						top = this.ComputeFillColor();
						left = this.ResolveLayout();
						right = left + this.ComputeWidthPixels();
						bottom = top + this.ComputeHeightPixels();
					}
					int groupTop = shape.ComputeFillColor();
					int groupLeft = shape.ResolveLayout();
					int groupRight = groupLeft + shape.ComputeWidthPixels();
					int groupBottom = groupTop + shape.ComputeHeightPixels();
					// Containment is inclusive on all four edges, so a shape exactly as large as
					// the group still matches.
					if (top >= groupTop && bottom <= groupBottom && left >= groupLeft && right <= groupRight)
					{
						return (FlagNode)shape;
					}
					break;
				}
			case CellKind7.Relative:
			case CellKind7.Absolute:
				{
					int groupStartX = shape.GetStartX();
					int groupStartY = shape.GetStartY();
					int groupEndX = shape.GetEndX();
					int groupEndY = shape.GetEndY();
					// Points are compared X first, with Y breaking ties; when startX equals
					// groupStartX, startY must be at least groupStartY.
					if ((startX > groupStartX || (startX == groupStartX && startY >= groupStartY)) && (endX > groupEndX || (endX == groupEndX && endY >= groupEndY)))
					{
						CellKind7 groupMode = shape.GetMode();
						// The candidate's mode is forced to Absolute only while its spans and
						// offsets are read, and is restored before the test.
						shape.SetMode(CellKind7.Absolute);
						int groupSpanX = shape.GetSpanX();
						int groupSpanY = shape.GetSpanY();
						int groupLeftPixels = shape.GetLeftPixels();
						int groupTopPixels = shape.GetTopPixels();
						shape.SetMode(groupMode);
						// Here the tie rule is reversed: this shape's span and pixel offset must
						// be lower, or equal in X and no greater in Y.
						if ((spanX < groupSpanX || (spanX == groupSpanX && spanY <= groupSpanY)) && (leftPixels < groupLeftPixels || (leftPixels == groupLeftPixels && topPixels <= groupTopPixels)))
						{
							return (FlagNode)shape;
						}
					}
					break;
				}
			}
		}
		return null;
	}

	public void Save(Stream stream, ImageFormat format)
	{
		// All three Save overloads and GetBounds use the same legacy-mode check to choose the
		// export path.
		if (this.Options().GetSettings().IsLegacyMode())
		{
			GroupRecordStore.Export(stream, format, this);
		}
		else
		{
			ElementRenderer.ExportToStreamByFormat(stream, format, this);
		}
	}

	public void Save(Stream stream, ConverterSetting setting)
	{
		if (this.Options().GetSettings().IsLegacyMode())
		{
			GroupRecordStore.Export(stream, setting, this);
		}
		else
		{
			ElementRenderer.ExportToStream(stream, setting, this);
		}
	}

	internal void Save(string fileName, ConverterSetting setting)
	{
		if (this.Options().GetSettings().IsLegacyMode())
		{
			GroupRecordStore.Export(fileName, setting, this);
		}
		else
		{
			ElementRenderer.ExportToFile(fileName, setting, this);
		}
	}

	internal RectangleF GetBounds()
	{
		// The bounds are computed once and cached; none of these methods clears boundsComputed.
		if (this.boundsComputed)
		{
			return this.bounds;
		}
		if (this.Options().GetSettings().IsLegacyMode())
		{
			this.bounds = GroupRecordStore.MeasureBounds(this);
		}
		else
		{
			this.bounds = ElementRenderer.GetBounds(this);
		}
		this.boundsComputed = true;
		return this.bounds;
	}

	public bool GetVisibleFlag()
	{
		// SetVisibleFlag writes the same property and flag arguments, so the two stay paired.
		return this.Commands().GetProperties().GetFlag(831, 4, true);
	}

	public void SetVisibleFlag(bool value)
	{
		this.Commands().GetProperties().SetFlag(831, 4, value);
	}

	internal byte[] GetImageData()
	{
		return this.Data;
	}

	internal void SetImageData(byte[] value)
	{
		this.Data = value;
	}

	internal Cell4 ResolveFormula()
	{
		Cell4 result = null;
		if (this.GetImageData() == null)
		{
			return result;
		}
		byte[] data = this.Data;
		byte tag = data[0];
		// For tags 35, 67 and 99, bytes 1 and 2 hold a 1-based name index, in the layout that
		// ApplyFormula writes with tag 35, and the name's definition replaces the data.
		if (tag == 35 || tag == 67 || tag == 99)
		{
			int nameIndex = BitConverter.ToInt16(data, 1) - 1;
			CellReference4 name = this.Options().GetNameTable().GetName(nameIndex);
			byte[] definition = name.GetDefinition();
			if (this.Options().GetSettings().IsExtendedFormat())
			{
				// In extended format, 4 bytes are dropped from each end of the definition;
				// otherwise only the first 2 are dropped. A 20-byte definition gives 12 or 18
				// bytes.
				data = new byte[definition.Length - 8];
				Array.Copy(definition, 4, data, 0, data.Length);
			}
			else
			{
				data = new byte[definition.Length - 2];
				Array.Copy(definition, 2, data, 0, data.Length);
			}
		}
		RecordTable3 cells = this.Metrics().GetCells();
		int sheetReference = BinaryCodecHelper.ReadTag(this.Options(), data, 0);
		// Any result other than -1 selects another sheet's cells in place of this shape's sheet,
		// and a sheet index outside 0 to Count-1 yields null.
		if (sheetReference != -1)
		{
			int sheetIndex = this.Options().GetSheetMap().GetSheetIndex(sheetReference);
			if (sheetIndex < 0 || sheetIndex >= this.Options().Count)
			{
				return null;
			}
			cells = this.Options().GetSheet(sheetIndex).GetCells();
		}
		bool found = false;
		CellBounds location = ChannelRouter.RouteDecode(this.Options(), data, 0, 0, 0, out found);
		// Data that decodes to no location yields null.
		if (!found)
		{
			return result;
		}
		return cells.GetCell(location.Left, location.Top, false);
	}

	public virtual string GetFormulaText()
	{
		if (this.Data == null)
		{
			return null;
		}
		string text = this.Options().GetFormulaParser().ToFormulaString(0, this.Data.Length, this.Data, 0, 0, false);
		// A leading '=' is removed so callers get the bare formula; null, empty or unprefixed text
		// comes back unchanged.
		if (text == null || text == "" || text[0] != '=')
		{
			return text;
		}
		return text.Substring(1);
	}

	public virtual void SetFormulaText(string value)
	{
		this.ApplyFormula(value);
	}

	internal void ApplyFormula(string formula)
	{
		// Listeners are notified before anything changes, even for null or empty input, which
		// clears Data.
		this.NotifyChange(AttributeFlags.Formula);
		if (formula == null || formula == "")
		{
			this.Data = null;
			return;
		}
		bool loaded = false;
		byte[] data = BlobRouter.LoadBlobWithFlags(this.Options(), this.Metrics().GetIndex(), formula, false, true, false, out loaded);
		if (loaded)
		{
			this.Data = data;
		}
		else
		{
			// Text that does not load as a formula is looked up as a defined name, and an unknown
			// name clears Data.
			int[] array = this.Options().GetNameTable().FindName(this.Metrics().GetIndex(), formula, false, false);
			int nameIndex = array[1];
			if (nameIndex == -1)
			{
				this.Data = null;
			}
			else
			{
				// The record is tag 35 followed by the low two bytes of the 1-based index, and
				// ResolveFormula reads it back with ToInt16 minus 1. On a little-endian machine,
				// index 4 is stored as 35, 5, 0, 0, 0.
				byte[] value = new byte[5];
				value[0] = 35; // '#'
				Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, value, 1, 2);
				this.Data = value;
			}
		}
		if (this.GetAlignment() == NodeKind.DropDown)
		{
			((CellRecord)this).Cache = null;
		}
	}

	public void UpdateLayout()
	{
		if (this.GetAlignment() == NodeKind.Picture)
		{
			// For pictures, the source reference is tried as a named range, then as an address on
			// this sheet or, when it contains '!', on a sheet of this book; parse exceptions are
			// swallowed.
			if (this.sourceReference == null || this.sourceReference == "")
			{
				return;
			}
			CellRange3 range = this.Options().FindRange(this.sourceReference);
			if (range == null)
			{
				try
				{
					int separator = this.sourceReference.LastIndexOf('!');
					if (separator == -1)
					{
						range = this.Metrics().GetCells().GetRange(this.sourceReference);
					}
					else
					{
						string sheetName = this.sourceReference.Substring(0, separator);
						int[] reference = ValueConverter.ParseSheetReference(this.Options(), sheetName);
						// reference[1] must be this book's index and reference[2] a valid sheet
						// index.
						if (reference[1] == this.Options().GetBookIndex() && reference[2] < this.Options().Count && reference[2] >= 0)
						{
							range = this.Options().GetSheet(reference[2]).GetCells().GetRange(this.sourceReference.Substring(separator + 1));
						}
					}
				}
				catch
				{
				}
			}
			return;
		}
		Cell4 cell = this.ResolveFormula();
		if (cell == null)
		{
			return;
		}
		// Booleans become 1 or 0, while numbers and dates are floored with negatives clamped to 0;
		// any other kind leaves 0. For example, 2.7 gives 2 and -3 gives 0.
		double value = 0.0;
		string text = cell.Text();
		switch (cell.GetKind())
		{
		case CellKind6.Boolean:
			value = cell.ToBoolean() ? 1 : 0;
			break;
		case CellKind6.Number:
		case CellKind6.DateTime:
			value = Math.Floor(cell.ToDouble());
			if (value < 0.0)
			{
				value = 0.0;
			}
			break;
		}
		NodeKind kind = this.GetAlignment();
		// Text boxes take the cell's text instead of the number.
		if (kind == NodeKind.TextBox)
		{
			((ArrowShape8)this).GetOrCreateHelper().Assign(text);
			return;
		}
		switch (kind)
		{
		case NodeKind.CheckBox:
			switch (cell.GetKind())
			{
			case CellKind6.Boolean:
				((StateTracker)this).WriteState(cell.ToBoolean() ? BorderEdge.Checked : BorderEdge.Unchecked);
				return;
			case CellKind6.Number:
			case CellKind6.DateTime:
				// Check boxes use the ceiling instead, so 0.2 gives 1 and checks the box, while
				// -0.5 gives 0 and unchecks it.
				value = Math.Ceiling(cell.ToDouble());
				((StateTracker)this).WriteState(value != 0.0 ? BorderEdge.Checked : BorderEdge.Unchecked);
				return;
			case CellKind6.String:
				// An empty string sets the mixed state, and a non-empty string leaves the state
				// unchanged.
				if (cell.Text() == "")
				{
					((StateTracker)this).WriteState(BorderEdge.Mixed);
				}
				return;
			}
			return;
		case NodeKind.OptionButton:
			{
				// The 1-based value becomes a 0-based position counted only among option buttons;
				// a value of 0 gives -1, which unchecks every button.
				int selected = (int)(value - 1.0);
				int position = 0;
				FlagNode group = this.FindLinkedShape();
				if (group != null)
				{
					ArrayList items = group.GetItems();
					for (int i = 0; i < items.Count; i++)
					{
						if (((DrawingShape)items[i]).GetAlignment() != NodeKind.OptionButton)
						{
							continue;
						}
						((ColorRecord)items[i]).SetChecked(position == selected);
						position++;
					}
				}
				else
				{
					// Without a group, this shape's own child option buttons are counted, skipping
					// any that belong to a group.
					for (int i = 0; i < this.Children.Count; i++)
					{
						if (this.Children.GetItem(i).GetAlignment() != NodeKind.OptionButton)
						{
							continue;
						}
						if (this.Children.GetItem(i).FindLinkedShape() != null)
						{
							continue;
						}
						((ColorRecord)this.Children.GetItem(i)).SetChecked(position == selected);
						position++;
					}
				}
				return;
			}
		case NodeKind.Spinner:
			((AxisTitleRecord)this).SetValue((int)value);
			return;
		case NodeKind.ScrollBar:
			{
				EllipseShape2 scrollBar = (EllipseShape2)this;
				// The position is clamped to the scroll bar's minimum and maximum.
				int position = (int)value;
				if (position > scrollBar.GetMaximum())
				{
					position = scrollBar.GetMaximum();
				}
				else if (position < scrollBar.GetMinimum())
				{
					position = scrollBar.GetMinimum();
				}
				((EllipseShape2)this).SetValue(position);
				return;
			}
		case NodeKind.ListBox:
			{
				ColumnWidthHost listBox = (ColumnWidthHost)this;
				int count = listBox.GetItemCount();
				// The index is clamped only at the top, so a value of 0, or an empty list, gives
				// -1.
				int index = (int)(value - 1.0);
				if (index >= count)
				{
					index = count - 1;
				}
				((ColumnWidthHost)this).SetSelectedIndex(index);
				return;
			}
		case NodeKind.DropDown:
			{
				CellRecord dropDown = (CellRecord)this;
				int count = dropDown.GetItemCount();
				int index = (int)(value - 1.0);
				if (index >= count)
				{
					index = count - 1;
				}
				dropDown.SetSelectedIndex(index);
				return;
			}
		}
	}

	internal void NotifyChange(AttributeFlags flags)
	{
		// Without an anchor and a listener, the change is not reported.
		if (this.Anchor != null && this.Anchor.Listener != null)
		{
			this.Anchor.Listener.OnChanged(flags);
		}
	}

	internal AttributeInfo GetOrCreateHelper()
	{
		if (this.Helper == null)
		{
			this.Helper = new AttributeInfo(this);
		}
		return this.Helper;
	}

	internal AttributeInfo PeekHelper()
	{
		// Unlike GetOrCreateHelper, this never creates the helper and may return null.
		return this.Helper;
	}

	public FontInfo4 GetFormatInfo()
	{
		return this.GetOrCreateHelper().GetFont();
	}

	public void SetFormatInfo(FontInfo4 value)
	{
		this.GetOrCreateHelper().Assign(value);
	}

	internal int GetHelperIndex()
	{
		// Returns 0 when there is no helper or base font, without creating the helper.
		if (this.Helper == null)
		{
			return 0;
		}
		if (this.Helper.GetBaseFont() == null)
		{
			return 0;
		}
		return this.Helper.GetFontIndex();
	}

	internal void SetHelperIndex(int value)
	{
		// Helper must already exist, because this method does not create it.
		this.Helper.Assign(value);
	}

	internal FontInfo4 GetHelperFormat()
	{
		if (this.Helper == null)
		{
			return null;
		}
		return this.GetOrCreateHelper().GetBaseFont();
	}
}
