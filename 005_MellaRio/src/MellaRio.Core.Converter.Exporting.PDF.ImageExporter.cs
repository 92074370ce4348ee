/*
 * Links a shape to workbook data and to the image or EMF renderers. FindOwningSheet searches the
 * shapes from GetContext() for a group box whose bounds match this shape's, and Refresh uses it to
 * choose which option buttons share a selection. The linked reference is held in ImageBytes,
 * either as compiled formula tokens or as a five-byte record naming a defined name. ResolveTarget
 * turns those bytes into a cell, and Refresh copies that cell's value into the control state
 * chosen by Dock(). Save and Bounds2 pick ImageExporter2 or EmfExporter from the UseImageRenderer
 * setting.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Data;
using System.Text;
using System.IO;
internal partial class ChartShape
{
	internal BorderSettings FindOwningSheet()
	{
		AnchorKind2 mode = Mode();
		// The Resolve*, ColumnWidth and RowHeight values are read in TwoCell mode, and the saved
		// mode is restored afterwards, so a caller sees no change of mode.
		ApplyMode(AnchorKind2.TwoCell);
		int left = ResolveLeft();
		int right = ResolveRight();
		int top = ResolveTop();
		int bottom = ResolveBottom();
		int width = ResolveWidth();
		int height = ResolveHeight();
		int columnWidth = ColumnWidth();
		int rowHeight = RowHeight();
		ApplyMode(mode);
		// -1 marks these as not yet computed. They are filled from Margin, ReadWidth, Size and
		// Offset only when the first Absolute group box is reached.
		int selfLeft = -1;
		int selfTop = -1;
		int selfBottom = -1;
		int selfRight = -1;
		foreach (ChartShape shape in GetContext())
		{
			if (shape.Dock() != ElementKind4.GroupBox)
			{
				continue;
			}
			switch (shape.Mode())
			{
				case AnchorKind2.Absolute:
				{
					if (selfLeft == -1)
					{
						selfLeft = Margin();
						selfTop = ReadWidth();
						selfBottom = selfTop + Size();
						selfRight = selfLeft + Offset();
					}
					int shapeLeft = shape.Margin();
					int shapeTop = shape.ReadWidth();
					int shapeBottom = shapeTop + shape.Size();
					int shapeRight = shapeLeft + shape.Offset();
					// Edges that are equal still count as inside, so a shape with exactly the
					// group's rectangle is returned.
					if (selfLeft < shapeLeft || selfRight > shapeRight || selfTop < shapeTop || selfBottom > shapeBottom)
					{
						continue;
					}
					return (BorderSettings)shape;
				}
				case AnchorKind2.OneCell:
				case AnchorKind2.TwoCell:
				{
					int shapeLeft = shape.ResolveLeft();
					int shapeRight = shape.ResolveRight();
					int shapeTop = shape.ResolveTop();
					int shapeBottom = shape.ResolveBottom();
					// The shape passes when its left is greater than the group's, or equal with
					// right at least the group's right. For example, left 3 and right 5 against a
					// group with left 3 and right 7 is skipped.
					if (left <= shapeLeft)
					{
						if (left != shapeLeft || right < shapeRight)
						{
							continue;
						}
					}
					if (top <= shapeTop)
					{
						if (top != shapeTop || bottom < shapeBottom)
						{
							continue;
						}
					}
					// The group's own mode is switched and restored in the same way, so its width
					// and height are compared on the same basis as this shape's.
					AnchorKind2 shapeMode = shape.Mode();
					shape.ApplyMode(AnchorKind2.TwoCell);
					int shapeWidth = shape.ResolveWidth();
					int shapeHeight = shape.ResolveHeight();
					int shapeColumnWidth = shape.ColumnWidth();
					int shapeRowHeight = shape.RowHeight();
					shape.ApplyMode(shapeMode);
					// Width passes when it is smaller than the group's, or equal with height no
					// greater.
					if (width >= shapeWidth)
					{
						if (width != shapeWidth || height > shapeHeight)
						{
							continue;
						}
					}
					// A smaller column width returns at once. An equal one returns only if
					// rowHeight is no greater than the group's.
					if (columnWidth < shapeColumnWidth)
					{
						return (BorderSettings)shape;
					}
					if (columnWidth != shapeColumnWidth || rowHeight > shapeRowHeight)
					{
						continue;
					}
					return (BorderSettings)shape;
				}
				default:
					continue;
			}
		}
		// Null when no group box qualifies, including an empty context.
		return null;
	}

	public void Save(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format)
	{
		if (GetSourcePalette().GetSettings().UseImageRenderer())
		{
			ImageExporter2.Export(stream, format, this);
			return;
		}
		EmfExporter.Export(stream, format, this);
	}

	public void Save(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
	{
		if (GetSourcePalette().GetSettings().UseImageRenderer())
		{
			ImageExporter2.Export(stream, setting, this);
			return;
		}
		EmfExporter.Export(stream, setting, this);
	}

	internal void Save(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
	{
		if (GetSourcePalette().GetSettings().UseImageRenderer())
		{
			ImageExporter2.Export(fileName, setting, this);
			return;
		}
		EmfExporter.Export(fileName, setting, this);
	}

	/// <summary>
	/// After the first measurement, the cached Bounds is returned even if the renderer setting
	/// later changes.
	/// </summary>
	internal RectangleF Bounds2()
	{
		if (!BoundsCached)
		{
			if (GetSourcePalette().GetSettings().UseImageRenderer())
			{
				Bounds = ImageExporter2.MeasureBounds(this);
			}
			else
			{
				Bounds = EmfExporter.MeasureBounds(this);
			}
			BoundsCached = true;
		}
		return Bounds;
	}

	/// <summary>
	/// The getter and IsVisible2 use the same bit arguments (831, 4), so they stay paired.
	/// </summary>
	public bool IsVisible3()
	{
		return GetProperties().GetRecord().GetBit(831, 4, true);
	}

	public void IsVisible2(bool value)
	{
		GetProperties().GetRecord().SetBit(831, 4, value);
	}

	internal byte[] ImageData()
	{
		return ImageBytes;
	}

	internal void ImageData(byte[] value)
	{
		ImageBytes = value;
	}

	internal CellValue8 ResolveTarget()
	{
		CellValue8 result = null;
		if (ImageData() == null)
		{
			return result;
		}
		byte[] data = ImageBytes;
		byte tag = data[0];
		// After these tag bytes, two bytes hold the name index plus one, as LoadReference writes
		// them. In extended format the name's tokens lose four leading and four trailing bytes: 20
		// tokens become 12 bytes copied from offset 4. Otherwise only the first two bytes are
		// dropped.
		if (tag == 35 || tag == 67 || tag == 99)
		{
			int nameIndex = BitConverter.ToInt16(data, 1) - 1;
			Formula3 name = GetSourcePalette().GetNames().GetName(nameIndex);
			byte[] tokens = name.GetTokens();
			if (!GetSourcePalette().GetSettings().UsesExtendedFormat())
			{
				data = new byte[tokens.Length - 2];
				Array.Copy(tokens, 2, data, 0, data.Length);
			}
			else
			{
				data = new byte[tokens.Length - 8];
				Array.Copy(tokens, 4, data, 0, data.Length);
			}
		}
		CellGrid cells = GetMetrics().Cells();
		// -1 keeps this shape's own sheet. Any other value is mapped through the reference table,
		// and a sheet index out of range yields null.
		int reference = MessageRouter.ReadUInt16At(GetSourcePalette(), data, 0);
		if (reference != -1)
		{
			int sheetIndex = GetSourcePalette().GetReferenceTable().GetSheetIndex(reference);
			if (sheetIndex < 0)
			{
				return null;
			}
			if (sheetIndex >= GetSourcePalette().Count)
			{
				return null;
			}
			cells = GetSourcePalette().GetSheet(sheetIndex).Cells();
		}
		bool resolved = false;
		CellRange4 range = FormulaEvaluator3.ResolveRange(GetSourcePalette(), data, 0, 0, 0, out resolved);
		if (!resolved)
		{
			return result;
		}
		// Only the first row and column of the resolved range are used.
		return cells.GetCell(range.FirstRow, range.FirstColumn, false);
	}

	public virtual string Reference()
	{
		if (ImageBytes == null)
		{
			return null;
		}
		string formula = GetSourcePalette().GetFormulaParser().ToFormulaString(0, ImageBytes.Length, ImageBytes, 0, 0, false);
		// Null or empty text is returned as is. Otherwise a single leading '=' is stripped.
		if (formula == null || formula == "" || formula[0] != '=')
		{
			return formula;
		}
		return formula.Substring(1);
	}

	public virtual void Reference(string value)
	{
		LoadReference(value);
	}

	internal void LoadReference(string value)
	{
		// Listeners are notified before the value is checked, so clearing the reference also
		// raises LinkedCell.
		Notify(CellFlags.LinkedCell);
		if (value == null || value == "")
		{
			ImageBytes = null;
			return;
		}
		bool compiled = false;
		byte[] data = FormulaCompiler.Compile(GetSourcePalette(), GetMetrics().GetSheetScope(), value, false, true, false, out compiled);
		if (compiled)
		{
			ImageBytes = data;
		}
		else
		{
			// When the text does not compile, it is registered as a defined name and stored by
			// index.
			int[] name = GetSourcePalette().GetNames().AddName(GetMetrics().GetSheetScope(), value, false, false);
			int nameIndex = name[1];
			if (nameIndex == -1)
			{
				ImageBytes = null;
			}
			else
			{
				data = new byte[5];
				data[0] = 35;
				// The low two bytes of nameIndex + 1 are written in machine byte order. Index 4
				// gives 35, 5, 0, 0, 0 on a little-endian machine.
				Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, 1, 2);
				ImageBytes = data;
			}
		}
		if (Dock() == ElementKind4.ComboBox)
		{
			ChildNode2 comboBox = (ChildNode2)this;
			// The combo box's LinkedItems is cleared whenever the reference is set.
			comboBox.LinkedItems = null;
		}
	}

	public void Refresh()
	{
		if (Dock() == ElementKind4.Picture)
		{
			if (Caption == null || Caption == "")
			{
				return;
			}
			CellRange3 range = GetSourcePalette().FindRange(Caption);
			if (range != null)
			{
				return;
			}
			// Exceptions from parsing Caption as a range are caught and ignored.
			try
			{
				int separator = Caption.LastIndexOf('!');
				if (separator == -1)
				{
					range = GetMetrics().Cells().GetRange(Caption);
				}
				else
				{
					string sheetName = Caption.Substring(0, separator);
					int[] sheetReference = ValueConverter.ParseSheetReference(GetSourcePalette(), sheetName);
					// The parsed reference must name this workbook and a sheet index inside its
					// range.
					if (sheetReference[1] == GetSourcePalette().GetIndex() && sheetReference[2] < GetSourcePalette().Count && sheetReference[2] >= 0)
					{
						range = GetSourcePalette().GetSheet(sheetReference[2]).Cells().GetRange(Caption.Substring(separator + 1));
					}
				}
			}
			catch
			{
			}
			return;
		}
		CellValue8 value = ResolveTarget();
		if (value == null)
		{
			return;
		}
		// Booleans become 1 or 0. Numbers and dates are floored and held at zero or above, so 3.9
		// gives 3 and -2.7 gives 0. Other kinds leave 0, while text still feeds the TextBox case.
		double number = 0d;
		string text = value.FormatText();
		switch (value.ValueKind())
		{
			case CellKind5.Boolean:
				number = value.GetBoolean() ? 1 : 0;
				break;
			case CellKind5.Number:
			case CellKind5.DateTime:
				number = Math.Floor(value.GetNumber());
				if (number < 0d)
				{
					number = 0d;
				}
				break;
		}
		switch (Dock())
		{
			case ElementKind4.TextBox:
				((RecordNode)this).Options().SetData(text);
				return;
			case ElementKind4.CheckBox:
				switch (value.ValueKind())
				{
					case CellKind5.Boolean:
						((FormulaSource)this).SetCheckState(value.GetBoolean() ? ShapeAlignment.Checked : ShapeAlignment.Unchecked);
						return;
					case CellKind5.Number:
					case CellKind5.DateTime:
						// The raw value is ceilinged here instead of using the floored number. 0.2
						// gives 1 and is Checked, while -0.5 gives -0 and is Unchecked.
						number = Math.Ceiling(value.GetNumber());
						((FormulaSource)this).SetCheckState(number != 0d ? ShapeAlignment.Checked : ShapeAlignment.Unchecked);
						return;
					case CellKind5.String:
						// Only this exact text sets Mixed. Other strings leave the state
						// unchanged.
						if (value.FormatText() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
						{
							((FormulaSource)this).SetCheckState(ShapeAlignment.Mixed);
						}
						return;
				}
				return;
			case ElementKind4.OptionButton:
			{
				// The target is a zero-based ordinal among option buttons, so a value of 0 gives
				// -1 and unchecks every one.
				int target = (int)(number - 1d);
				BorderSettings group = FindOwningSheet();
				int position = 0;
				if (group != null)
				{
					ArrayList shapes = group.GetShapes();
					for (int index = 0; index < shapes.Count; index++)
					{
						if (((ChartShape)shapes[index]).Dock() != ElementKind4.OptionButton)
						{
							continue;
						}
						((ExtensionSettings)shapes[index]).SetChecked(position == target);
						position++;
					}
				}
				else
				{
					for (int index = 0; index < Context.Count; index++)
					{
						if (Context.ShapeAt(index).Dock() != ElementKind4.OptionButton)
						{
							continue;
						}
						// Without a group, option buttons owned by a group box are skipped, so
						// only ungrouped ones share the ordinal.
						if (Context.ShapeAt(index).FindOwningSheet() != null)
						{
							continue;
						}
						((ExtensionSettings)Context.ShapeAt(index)).SetChecked(position == target);
						position++;
					}
				}
				return;
			}
			case ElementKind4.ScrollBar:
				((PageSetupData)this).SetValue((int)number);
				return;
			case ElementKind4.Spinner:
			{
				PageSetup2 spinner = (PageSetup2)this;
				int position = (int)number;
				// The value is clamped to the spinner's minimum and maximum. A value of 120 with a
				// maximum of 100 sets 100.
				if (position > spinner.GetMaximum())
				{
					position = spinner.GetMaximum();
				}
				else if (position < spinner.GetMinimum())
				{
					position = spinner.GetMinimum();
				}
				spinner.SetValue(position);
				return;
			}
			case ElementKind4.ListBox:
			{
				CellRecord8 listBox = (CellRecord8)this;
				int count = listBox.GetItemCount();
				// The selection is one-based in the cell. A value past the end selects the last
				// item, and 0 or an empty list gives -1.
				int index = (int)(number - 1d);
				if (index >= count)
				{
					index = count - 1;
				}
				listBox.SetSelectedIndex(index);
				return;
			}
			case ElementKind4.ComboBox:
			{
				ChildNode2 comboBox = (ChildNode2)this;
				int count = comboBox.GetItemCount();
				int index = (int)(number - 1d);
				if (index >= count)
				{
					index = count - 1;
				}
				comboBox.SetSelectedIndex(index);
				return;
			}
			default:
				return;
		}
	}

	internal void Notify(CellFlags flags)
	{
		// This does nothing when there is no owning workbook or listener.
		if (OwningWorkbook == null || OwningWorkbook.Listener == null)
		{
			return;
		}
		OwningWorkbook.Listener.OnChanged(flags);
	}

	internal CellValueSource Options()
	{
		// Options creates Layout lazily. CurrentOptions returns it as is, so it may be null.
		if (Layout == null)
		{
			Layout = new CellValueSource(this);
		}
		return Layout;
	}

	internal CellValueSource CurrentOptions()
	{
		return Layout;
	}

	public CellData3 Settings()
	{
		return Options().GetData();
	}

	public void Settings(CellData3 value)
	{
		Options().SetData(value);
	}

	internal int ChildCount()
	{
		// This is zero when neither Layout nor its items exist, and it never creates them.
		if (Layout == null)
		{
			return 0;
		}
		if (Layout.GetItems() == null)
		{
			return 0;
		}
		return Layout.GetItemCount();
	}
}
