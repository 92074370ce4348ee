/*
 * Wraps one extended-format (XF) record of a workbook and exposes its alignment, border, font,
 * number format, fill and protection settings through IExtendedFormat and
 * IInternalAddtionalFormat. Each of the six groups has an Include flag. When a custom format does
 * not include a group, getters read that group from the parent format found at GetXfIndex(), and
 * setters first turn the flag on so the change lands in this record. Turning a flag on outside
 * loading copies the parent's values in first, so the format starts from what it inherited. Seven
 * OColor objects mirror the record's color fields and write back through AfterChange handlers,
 * while Serialize, CompareRecordData, ApplyToRecord and the static Copy helpers fill or move whole
 * groups between records.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
	/// <summary>
	/// The flag feeds IsCustomXf: with it set and aemn() false on the record, the format counts as
	/// non-custom and resolves nothing through a parent.
	/// </summary>
	internal void SetCellStyleFlag(bool value)
	{
		_isCellStyle = value;
	}

	/// <summary>
	/// A format that does not include the font group reports the parent record's font index, so an
	/// uncustomized cell shows the font it inherits.
	/// </summary>
	public int GetFontIndex()
	{
		if (!((IExtendedFormat)this).IncludeFont)
		{
			return GetParentRecord().aemc();
		}

		return _extFormat.aemc();
	}

	public void SetFontIndex(int value)
	{
		// Equal values return early without touching the flag. IncludeFont is turned on before the
		// write because turning it on copies the parent's font index into the record; in the other
		// order that copy would overwrite the new value.
		if (GetFontIndex() != value)
		{
			((IExtendedFormat)this).IncludeFont = true;
			_extFormat.aemd((ushort)value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// This is the format's position in the workbook's format collection, which is a different
	/// number from the XF index stored in the record (GetXfIndex) that names its parent.
	/// </summary>
	int IExtendIndex.ExtendedFormatIndex
	{
		get
		{
			return GetExtendedFormatIndex();
		}
	}

	int IExtendedFormat.NumberFormatIndex
	{
		get
		{
			if (!((IExtendedFormat)this).IncludeNumberFormat)
			{
				return GetParentRecord().aeme();
			}

			return _extFormat.aeme();
		}
		set
		{
			// auma decides which indices the workbook's format collection accepts. The workbook is
			// marked unsaved even when the value turns out to be unchanged.
			if (!_workbook.InnerFormats.auma(value))
			{
				throw new ArgumentOutOfRangeException("Value is invalid.");
			}

			if (((IExtendedFormat)this).NumberFormatIndex != value)
			{
				((IExtendedFormat)this).IncludeNumberFormat = true;
				_extFormat.aemf((ushort)value);
			}

			MarkUnsaved();
		}
	}

	ExcelPatternType IExtendedFormat.FillPattern
	{
		get
		{
			if (!((IExtendedFormat)this).IncludePatterns)
			{
				return (ExcelPatternType)GetParentRecord().aenk();
			}

			return (ExcelPatternType)_extFormat.aenk();
		}
		set
		{
			if (((IExtendedFormat)this).FillPattern != value)
			{
				((IExtendedFormat)this).IncludePatterns = true;
				// With None, the fill color is reset to None and the pattern color to BlackCustom.
				// Those color setters can write a pattern value themselves, so aems(value) must
				// run after them to leave the requested pattern in place.
				if (value == ExcelPatternType.None)
				{
					((IExtendedFormat)this).KnownColor = ExcelColors.None;
					((IExtendedFormat)this).PatternKnownColor = ExcelColors.BlackCustom;
				}

				_extFormat.aems((ushort)value);
				MarkUnsaved();
			}
		}
	}

	public ExcelColors GetFillKnownColor()
	{
		return ((IExtendedFormat)this).KnownColor;
	}

	public void SetFillKnownColor(ExcelColors value)
	{
		((IExtendedFormat)this).KnownColor = value;
	}

	public Color GetFillColor()
	{
		return ((IExtendedFormat)this).Color;
	}

	public void SetFillColor(Color value)
	{
		((IExtendedFormat)this).Color = value;
	}

	public ExcelColors GetPatternKnownColor()
	{
		return ((IExtendedFormat)this).PatternKnownColor;
	}

	public void SetKnownColorValue(ExcelColors value)
	{
		((IExtendedFormat)this).PatternKnownColor = value;
	}

	public Color GetPatternColor()
	{
		return ((IExtendedFormat)this).PatternColor;
	}

	public void SetPatternColor(Color value)
	{
		((IExtendedFormat)this).PatternColor = value;
	}

	HorizontalAlignType IExtendedFormat.HorizontalAlignment
	{
		get
		{
			// The record is this one only when alignment is included; otherwise the parent's
			// record is read, which for a non-custom format is this record again.
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeAlignment ? _extFormat : GetParentRecord());
			return record.aeni();
		}
		set
		{
			if (((IExtendedFormat)this).HorizontalAlignment != value)
			{
				((IExtendedFormat)this).IncludeAlignment = true;
				_extFormat.aemj(value);
				MarkUnsaved();
			}
		}
	}

	int IExtendedFormat.IndentLevel
	{
		get
		{
			return _extFormat.aemr();
		}
		set
		{
			if (((IExtendedFormat)this).IndentLevel == value)
			{
				return;
			}

			// The equality check above runs first, so setting the current value again never throws
			// even if it exceeds MaxIndent.
			if (value > _workbook.MaxIndent)
			{
				throw new ArgumentOutOfRangeException("IndentLevel is out of range.");
			}

			((IExtendedFormat)this).IncludeAlignment = true;
			_extFormat.aemj((byte)value);
			// A nonzero indent writes 0 through aemm, the same call Rotation uses to store its
			// angle, and Rotation clears the indent the same way, so the two do not both stay
			// nonzero.
			if (value != 0)
			{
				_extFormat.aemm((ushort)0);
			}

			MarkUnsaved();
		}
	}

	bool IExtendedFormat.FormulaHidden
	{
		get
		{
			return _extFormat.aemi();
		}
		set
		{
			_extFormat.aeme(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.Locked
	{
		get
		{
			return _extFormat.aemg();
		}
		set
		{
			if (((IExtendedFormat)this).Locked != value)
			{
				((IExtendedFormat)this).IncludeProtection = true;
				_extFormat.aemh(value);
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.JustifyLast
	{
		get
		{
			return _extFormat.aemq();
		}
		set
		{
			_extFormat.aemi(value);
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormat
	{
		get
		{
			// A format index with no entry makes aulx return null, which is reported as an empty
			// code instead of an exception.
			if (_workbook.InnerFormats.aulx(((IExtendedFormat)this).NumberFormatIndex) == null)
			{
				return "";
			}

			return _workbook.InnerFormats.aulx(((IExtendedFormat)this).NumberFormatIndex).__nd4735e3a265e16eee03f5971();
		}
		set
		{
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			// When the current culture's parent has an empty name, as for a neutral culture such
			// as "en" or for the invariant culture, every '.' and ',' is swapped, so "#,##0.00" is
			// stored as "#.##0,00".
			if (currentCulture.Parent.Name == "")
			{
				char[] array = value.ToCharArray();
				for (int num = 0; num < array.Length; num++)
				{
					if (array[num].Equals('.'))
					{
						array[num] = ',';
					}
					else if (array[num].Equals(','))
					{
						array[num] = '.';
					}
				}

				value = new string(array);
			}

			((IExtendedFormat)this).NumberFormatIndex = (ushort)_workbook.InnerFormats.aumc(value);
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormatLocal
	{
		get
		{
			// No separate local form is kept; this reads and writes the same value as
			// NumberFormat.
			return ((IExtendedFormat)this).NumberFormat;
		}
		set
		{
			((IExtendedFormat)this).NumberFormat = value;
		}
	}

	INumberFormat IExtendedFormat.NumberFormatSettings
	{
		get
		{
			return _workbook.InnerFormats.aulx(((IExtendedFormat)this).NumberFormatIndex);
		}
	}

	bool IExtendedFormat.ShrinkToFit
	{
		get
		{
			return _extFormat.aemd();
		}
		set
		{
			if (value != ((IExtendedFormat)this).ShrinkToFit)
			{
				((IExtendedFormat)this).IncludeAlignment = true;
				_extFormat.aems(value);
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.WrapText
	{
		get
		{
			return _extFormat.aemp();
		}
		set
		{
			if (((IExtendedFormat)this).WrapText != value)
			{
				((IExtendedFormat)this).IncludeAlignment = true;
				_extFormat.aemf(value);
				MarkUnsaved();
			}
		}
	}

	VerticalAlignType IExtendedFormat.VerticalAlignment
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeAlignment ? _extFormat : GetParentRecord());
			return record.aenn();
		}
		set
		{
			if (((IExtendedFormat)this).VerticalAlignment != value)
			{
				((IExtendedFormat)this).IncludeAlignment = true;
				_extFormat.aemj(value);
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludeAlignment
	{
		get
		{
			// For a non-custom format the stored bit has the opposite sense, so a record with the
			// bit set reports false; custom formats report the bit as stored. The other five
			// Include properties follow the same rule.
			bool flag = _extFormat.aemz();
			if (!IsCustomXf())
			{
				return !flag;
			}

			return flag;
		}
		set
		{
			// A non-custom format only stores the inverted bit and copies nothing, since its
			// parent record would be this record anyway.
			if (!IsCustomXf())
			{
				_extFormat.aemt(!value);
				MarkUnsaved();
				return;
			}

			if (((IExtendedFormat)this).IncludeAlignment == value)
			{
				return;
			}

			// Turning the group on outside loading copies the parent's alignment first, so the
			// format keeps showing what it inherited until a value is changed; while loading, the
			// record's own bytes are kept.
			if (value && !_workbook.Loading)
			{
				ExtendedFormatRecord parentRecord = GetParentRecord();
				_extFormat.aemi(parentRecord);
			}

			_extFormat.aemt(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeBorder
	{
		get
		{
			bool result = _extFormat.aena();
			if (!IsCustomXf())
			{
				return !result;
			}

			return result;
		}
		set
		{
			if (!IsCustomXf())
			{
				_extFormat.aemz(!value);
				MarkUnsaved();
				return;
			}

			if (((IExtendedFormat)this).IncludeBorder == value)
			{
				return;
			}

			// Borders also need the parent's five border OColor objects, so the whole parent
			// format is fetched here rather than only its record.
			if (value && !_workbook.Loading)
			{
				ExtendedFormat parentFormat = GetParentFormat();
				CopyBordersFrom(parentFormat);
			}

			_extFormat.aemz(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeFont
	{
		get
		{
			bool result = _extFormat.aemy();
			if (!IsCustomXf())
			{
				return !result;
			}

			return result;
		}
		set
		{
			if (!IsCustomXf())
			{
				_extFormat.aemy(!value);
				MarkUnsaved();
				return;
			}

			if (((IExtendedFormat)this).IncludeFont == value)
			{
				return;
			}

			// Only the parent's font index is carried over, so the font stays the same when this
			// format takes the group over.
			if (value && !_workbook.Loading)
			{
				_extFormat.aemd(GetParentRecord().aemc());
			}

			_extFormat.aemy(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeNumberFormat
	{
		get
		{
			bool result = _extFormat.aemx();
			if (!IsCustomXf())
			{
				return !result;
			}

			return result;
		}
		set
		{
			if (!IsCustomXf())
			{
				_extFormat.aemm(!value);
				MarkUnsaved();
				return;
			}

			if (((IExtendedFormat)this).IncludeNumberFormat == value)
			{
				return;
			}

			if (value && !_workbook.Loading)
			{
				_extFormat.aemf(GetParentRecord().aeme());
			}

			_extFormat.aemm(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludePatterns
	{
		get
		{
			bool result = _extFormat.aeml();
			if (!IsCustomXf())
			{
				return !result;
			}

			return result;
		}
		set
		{
			if (!IsCustomXf())
			{
				_extFormat.aemv(!value);
				MarkUnsaved();
				return;
			}

			if (((IExtendedFormat)this).IncludePatterns == value)
			{
				return;
			}

			if (value && !_workbook.Loading)
			{
				// CopyPatternsFrom brings over the fill pattern fields and both fill colors.
				ExtendedFormat parentFormat = GetParentFormat();
				CopyPatternsFrom(parentFormat);
			}

			_extFormat.aemv(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeProtection
	{
		get
		{
			bool result = _extFormat.aenb();
			if (!IsCustomXf())
			{
				return !result;
			}

			return result;
		}
		set
		{
			if (!IsCustomXf())
			{
				_extFormat.aenc(!value);
				MarkUnsaved();
				return;
			}

			if (((IExtendedFormat)this).IncludeProtection == value)
			{
				return;
			}

			if (value && !_workbook.Loading)
			{
				ExtendedFormatRecord parentRecord = GetParentRecord();
				_extFormat.aenc(parentRecord);
			}

			_extFormat.aenc(value);
			MarkUnsaved();
		}
	}

	IFont IExtendedFormat.Font
	{
		get
		{
			// The index comes from GetFontIndex, so this may be the parent's font.
			return _workbook.InnerFonts[GetFontIndex()];
		}
	}

	IBorders IExtendedFormat.Borders
	{
		get
		{
			// A new collection is built on each access and works through this format.
			return new XlsBordersCollection(ReservedHandle, _workbook, this);
		}
	}

	bool IExtendedFormat.IsFirstSymbolApostrophe
	{
		get
		{
			return _extFormat.aemk();
		}
		set
		{
			_extFormat.aeml(value);
			MarkUnsaved();
		}
	}

	ExcelColors IExtendedFormat.PatternKnownColor
	{
		get
		{
			// GetPatternOColor resolves to the parent's color object when patterns are not
			// included.
			return GetPatternOColor().ara(_workbook);
		}
		set
		{
			// IncludePatterns must be on before GetPatternOColor runs, otherwise the parent's
			// color object would be edited. Afterwards 1 is ORed into the pattern, so a pattern of
			// 0 becomes 1 and the pattern color takes effect.
			if (value != ((IExtendedFormat)this).PatternKnownColor)
			{
				((IExtendedFormat)this).IncludePatterns = true;
				GetPatternOColor().SetKnownColor(value);
				_extFormat.aems((ushort)(_extFormat.aenk() | 1));
				MarkUnsaved();
			}
		}
	}

	Color IExtendedFormat.PatternColor
	{
		get
		{
			return GetPatternOColor().aqy(_workbook);
		}
		set
		{
			((IExtendedFormat)this).IncludePatterns = true;
			GetPatternOColor().aqz(value, _workbook);
			// Only a pattern of 0 is changed, to 1; an existing pattern is kept.
			if (_extFormat.aenk() == 0)
			{
				_extFormat.aems((ushort)(_extFormat.aenk() | 1));
			}

			MarkUnsaved();
		}
	}

	public OColor GetPatternOColor()
	{
		// Edits made through the returned object reach this record only when patterns are
		// included; the setters above therefore turn IncludePatterns on before calling this.
		ExtendedFormat format = (((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat());
		return format.GetPatternColorObject();
	}

	ExcelColors IExtendedFormat.KnownColor
	{
		get
		{
			return GetColorOColor().ara(_workbook);
		}
		set
		{
			if (value != ((IExtendedFormat)this).KnownColor)
			{
				((IExtendedFormat)this).IncludePatterns = true;
				// A pattern of 0 is set to 1 below, so a newly chosen fill color has a pattern to
				// show with.
				GetColorOColor().aqz(value, true, _workbook);
				if (_extFormat.aenk() == 0)
				{
					_extFormat.aems((ushort)1);
				}

				MarkUnsaved();
			}
		}
	}

	Color IExtendedFormat.Color
	{
		get
		{
			return GetColorOColor().aqy(_workbook);
		}
		set
		{
			((IExtendedFormat)this).IncludePatterns = true;
			GetColorOColor().aqz(value, _workbook);
			if (_extFormat.aenk() == 0)
			{
				_extFormat.aems((ushort)1);
			}

			MarkUnsaved();
		}
	}

	public OColor GetColorOColor()
	{
		ExtendedFormat format = (((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat());
		return format.GetColorObject();
	}

	bool IExtendedFormat.IsModified
	{
		get
		{
			// A non-custom format never counts as modified; a custom one does as soon as any of
			// the six groups is included.
			if (!IsCustomXf())
			{
				return false;
			}

			IExtendedFormat format = this;
			return format.IncludeAlignment || format.IncludeBorder || format.IncludeFont || format.IncludeNumberFormat || format.IncludePatterns || format.IncludeProtection;
		}
	}

	ReadingOrderType IExtendedFormat.ReadingOrder
	{
		get
		{
			return (ReadingOrderType)_extFormat.aemu();
		}
		set
		{
			_extFormat.aemv((ushort)value);
			MarkUnsaved();
		}
	}

	int IExtendedFormat.Rotation
	{
		get
		{
			return _extFormat.aemw();
		}
		set
		{
			if (value == ((IExtendedFormat)this).Rotation)
			{
				return;
			}

			((IExtendedFormat)this).IncludeAlignment = true;
			_extFormat.aemm((ushort)value);
			if (value != 0)
			{
				// A nonzero rotation clears the indent stored through aemj, the reverse of what
				// IndentLevel does.
				_extFormat.aemj((byte)0);
			}

			MarkUnsaved();
		}
	}

	internal ExtendedFormatRecord.TXFType GetTxfType()
	{
		return _extFormat.aemh();
	}

	internal void SetTxfType(ExtendedFormatRecord.TXFType value)
	{
		_extFormat.aemj(value);
		MarkUnsaved();
	}

	internal IGradient GetGradient()
	{
		return _gradient;
	}

	internal void SetGradient(IGradient value)
	{
		_gradient = (XlsShapeFill)value;
	}

	internal int GetExtendedFormatIndex()
	{
		return _extendedFormatIndex;
	}

	internal void SetExtendedFormatIndex(int value)
	{
		_extendedFormatIndex = value;
	}

	internal ExtendedFormatRecord GetRecord()
	{
		return _extFormat;
	}

	/// <summary>
	/// Only the record reference is replaced; the color objects still hold values taken from the
	/// earlier record.
	/// </summary>
	internal void SetRecord(ExtendedFormatRecord record)
	{
		if (record == null)
		{
			throw new ArgumentNullException();
		}

		_extFormat = record;
	}

	/// <summary>
	/// When this equals the workbook's MaxXFCount, IsCustomXf returns false and the format acts as
	/// its own parent.
	/// </summary>
	internal int GetXfIndex()
	{
		return _extFormat.aemo();
	}

	internal void SetXfIndex(int value)
	{
		_extFormat.aeml((ushort)value);
	}

	XlsWorkbook IInternalAddtionalFormat.Workbook
	{
		get
		{
			return _workbook;
		}
	}

	protected internal ExtFormatCollection GetExtFormats()
	{
		return _workbook.InnerExtFormats;
	}

	OColor IInternalAddtionalFormat.BottomBorderColor
	{
		get
		{
			// Border colors come from the parent when borders are not included, the same fallback
			// the line-style getters use.
			ExtendedFormat format = (((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat());
			return format.GetBottomBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.TopBorderColor
	{
		get
		{
			ExtendedFormat format = (((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat());
			return format.GetTopBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.LeftBorderColor
	{
		get
		{
			ExtendedFormat format = (((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat());
			return format.GetLeftBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.RightBorderColor
	{
		get
		{
			ExtendedFormat format = (((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat());
			return format.GetRightBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.DiagonalBorderColor
	{
		get
		{
			ExtendedFormat format = (((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat());
			return format.GetDiagonalBorderColorObject();
		}
	}

	LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return record.aemf();
		}
		set
		{
			// IncludeBorder is turned on first so that LeftBorderColor below resolves to this
			// format's own color object rather than the parent's; the right, top and bottom
			// setters rely on the same order.
			if (((IInternalAddtionalFormat)this).LeftBorderLineStyle != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemj(_workbook);
				_extFormat.aemy(value);
				((IInternalAddtionalFormat)this).LeftBorderColor.aqz();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return record.aenl();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).RightBorderLineStyle != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemj(_workbook);
				_extFormat.aeme(value);
				((IInternalAddtionalFormat)this).RightBorderColor.aqz();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return record.aenm();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).TopBorderLineStyle != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemj(_workbook);
				_extFormat.aemm(value);
				((IInternalAddtionalFormat)this).TopBorderColor.aqz();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return record.aemv();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).BottomBorderLineStyle != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemj(_workbook);
				_extFormat.aemj(value);
				((IInternalAddtionalFormat)this).BottomBorderColor.aqz();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			// Both diagonal directions read aeng and write aemz, so the up and down diagonals
			// share one line style.
			return (LineStyleType)record.aeng();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).DiagonalUpBorderLineStyle != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemz((ushort)value);
				((IInternalAddtionalFormat)this).DiagonalBorderColor.aqz();
				MarkUnsaved();
			}

			// Even when the style is unchanged, the up diagonal is made visible and border
			// inclusion is turned on.
			if (!_extFormat.aenj())
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemd(true);
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return (LineStyleType)record.aeng();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).DiagonalDownBorderLineStyle != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemz((ushort)value);
				((IInternalAddtionalFormat)this).DiagonalBorderColor.aqz();
				MarkUnsaved();
			}

			// The down diagonal is likewise forced visible after any style assignment.
			if (!_extFormat.aenh())
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aeni(true);
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalUpVisible
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return record.aenj();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).DiagonalUpVisible != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aemd(value);
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalDownVisible
	{
		get
		{
			ExtendedFormatRecord record = (((IExtendedFormat)this).IncludeBorder ? _extFormat : GetParentRecord());
			return record.aenh();
		}
		set
		{
			if (((IInternalAddtionalFormat)this).DiagonalDownVisible != value)
			{
				((IExtendedFormat)this).IncludeBorder = true;
				_extFormat.aeni(value);
				MarkUnsaved();
			}
		}
	}

	/// <summary>
	/// Custom means the format resolves groups it does not include through the format at
	/// GetXfIndex(). A cell-style format whose record has aemn() false is never custom, and neither
	/// is one whose XF index equals MaxXFCount.
	/// </summary>
	public bool IsCustomXf()
	{
		if (_isCellStyle && !_extFormat.aemn())
		{
			return false;
		}

		return GetXfIndex() != _workbook.MaxXFCount;
	}

	public bool IsFillNone()
	{
		return ((IExtendedFormat)this).KnownColor == ExcelColors.None;
	}

	public bool IsFillBlackCustom()
	{
		return ((IExtendedFormat)this).PatternKnownColor == ExcelColors.BlackCustom;
	}

	/// <summary>
	/// A custom format yields the record of its parent XF; any other yields its own record, so
	/// callers can read through it without a separate check.
	/// </summary>
	private ExtendedFormatRecord GetParentRecord()
	{
		if (IsCustomXf())
		{
			return ((ExtendedFormat)_workbook.GetExtFormat(GetXfIndex())).GetRecord();
		}

		return _extFormat;
	}

	private ExtendedFormat GetParentFormat()
	{
		if (!IsCustomXf())
		{
			return this;
		}

		return (ExtendedFormat)_workbook.GetExtFormat(GetXfIndex());
	}

	public NumberFormatHelper GetInnerNumberFormat()
	{
		int formatIndex = ((IExtendedFormat)this).NumberFormatIndex;
		return _workbook.InnerFormats.aulx(formatIndex);
	}

	internal OColor GetColorObject()
	{
		return _color;
	}

	internal OColor GetPatternColorObject()
	{
		return _patternColor;
	}

	internal OColor GetTopBorderColorObject()
	{
		return _topBorderColor;
	}

	internal OColor GetBottomBorderColorObject()
	{
		return _bottomBorderColor;
	}

	internal OColor GetLeftBorderColorObject()
	{
		return _leftBorderColor;
	}

	internal OColor GetRightBorderColorObject()
	{
		return _rightBorderColor;
	}

	internal OColor GetDiagonalBorderColorObject()
	{
		return _diagonalBorderColor;
	}

	/// <summary>
	/// Flags the workbook as changed; the setters call this after each write to the record.
	/// </summary>
	internal void MarkUnsaved()
	{
		_workbook.Saved = false;
	}

	public void CopyFrom(ExtendedFormat source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}

		// The source's workbook field is reassigned to this workbook before its record is copied
		// into this one through aemy; the color objects are not copied.
		source._workbook = _workbook;
		_extFormat.aemy(source._extFormat);
	}

	public ExtendedFormat GetEditableCopy()
	{
		return GetEditableFormat(true);
	}

	/// <summary>
	/// Only XF_CELL formats are converted. The format that cfo returns for this one is retyped to
	/// XF_STYLE and its XF index is pointed at this format's collection index. With createChild,
	/// cfo is called again on that style and the second result is returned. Any other type returns
	/// this format itself.
	/// </summary>
	internal ExtendedFormat GetEditableFormat(bool createChild)
	{
		ExtendedFormat format = this;
		if (format.GetRecord().aemh() == ExtendedFormatRecord.TXFType.XF_CELL)
		{
			format = _workbook.cfo((IExtendedFormat)format);
			format.GetRecord().aemj(ExtendedFormatRecord.TXFType.XF_STYLE);
			format.SetXfIndex(GetExtendedFormatIndex());
			if (createChild)
			{
				format = _workbook.cfo(format);
			}
		}

		return format;
	}

	/// <summary>
	/// For a non-cell format the editable copy is returned as is. For a cell format, every group
	/// this format does not include is copied from source into a clone of the editable copy, and
	/// the clone is marked as including it. Example: a cell format that includes only the font gets
	/// alignment, border, number format, pattern and protection from source and keeps its own font.
	/// </summary>
	internal ExtendedFormat MergeFormat(ExtendedFormat source)
	{
		ExtendedFormatRecord.TXFType type = GetRecord().aemh();
		ExtendedFormat result = GetEditableCopy();
		if (type != ExtendedFormatRecord.TXFType.XF_CELL)
		{
			return result;
		}

		ExtendedFormat format = (ExtendedFormat)result.CloneFormat();
		IExtendedFormat target = format;
		bool changed = false;
		if (!((IExtendedFormat)this).IncludeAlignment)
		{
			CopyAlignment(source, format, false);
			target.IncludeAlignment = true;
			changed = true;
		}

		if (!((IExtendedFormat)this).IncludeBorder)
		{
			CopyBorder(source, format, false);
			target.IncludeBorder = true;
			changed = true;
		}

		if (!((IExtendedFormat)this).IncludeFont)
		{
			CopyFont(source, format, false);
			target.IncludeFont = true;
			changed = true;
		}

		if (!((IExtendedFormat)this).IncludeNumberFormat)
		{
			CopyNumberFormat(source, format, false);
			target.IncludeNumberFormat = true;
			changed = true;
		}

		if (!((IExtendedFormat)this).IncludePatterns)
		{
			CopyPattern(source, format, false);
			target.IncludePatterns = true;
			changed = true;
		}

		if (!((IExtendedFormat)this).IncludeProtection)
		{
			CopyProtection(source, format, false);
			target.IncludeProtection = true;
			changed = true;
		}

		if (changed)
		{
			// The merged clone goes to kzm of the workbook's format collection, and kzm's return
			// value becomes the result.
			result = _workbook.InnerExtFormats.kzm(format);
		}

		return result;
	}

	/// <summary>
	/// Writes the parent's values into this record for every group that is not included, so the
	/// record carries the values in effect; the Include flags stay as they were.
	/// </summary>
	internal void ApplyToRecord()
	{
		ExtendedFormatRecord parentRecord = GetParentRecord();
		if (!((IExtendedFormat)this).IncludeAlignment)
		{
			_extFormat.aemi(parentRecord);
		}

		if (!((IExtendedFormat)this).IncludeBorder)
		{
			CopyBordersFrom(GetParentFormat());
		}

		if (!((IExtendedFormat)this).IncludeFont)
		{
			_extFormat.aemd(parentRecord.aemc());
		}

		if (!((IExtendedFormat)this).IncludeNumberFormat)
		{
			_extFormat.aemf(parentRecord.aeme());
		}

		if (!((IExtendedFormat)this).IncludePatterns)
		{
			CopyPatternsFrom(GetParentFormat());
		}

		if (!((IExtendedFormat)this).IncludeProtection)
		{
			_extFormat.aenc(parentRecord);
		}
	}

	private void CopyBordersFrom(ExtendedFormat source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("");
		}

		// Border fields are copied record to record, and each border color is then copied into
		// this format's own OColor objects.
		_extFormat.aemm(source._extFormat);
		_topBorderColor.aqz(source._topBorderColor, false);
		_bottomBorderColor.aqz(source._bottomBorderColor, false);
		_leftBorderColor.aqz(source._leftBorderColor, false);
		_rightBorderColor.aqz(source._rightBorderColor, false);
		_diagonalBorderColor.aqz(source._diagonalBorderColor, false);
	}

	private void CopyPatternsFrom(ExtendedFormat source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("");
		}

		_extFormat.aeme(source._extFormat);
		// During loading the color objects can still be missing (see InitializeRecord), so in that
		// case only the record fields are copied.
		if (_color == null && _workbook.Loading)
		{
			return;
		}

		_color.aqz(source._color, false);
		_patternColor.aqz(source._patternColor, false);
	}

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}

	internal ExtendedFormat(AppImplementation2 application, object parent)
		: base(application, parent)
	{
		// 700 and 400 are the usual bold and normal font weights.
		_boldWeight = 700;
		_normalWeight = 400;
		FindParentWorkbook();
		// A fresh record from the factory becomes this format's record, going through the same
		// initialization as a parsed one.
		_extFormat = (ExtendedFormatRecord)RecordFactory.niz(TBIFFRecord.ExtendedFormat);
		AssignRecord(_extFormat);
	}

	private ExtendedFormat(AppImplementation2 application, object parent, RecordPayload payload)
		: this(application, parent)
	{
		Parse(payload);
	}

	internal ExtendedFormat(AppImplementation2 application, object parent, BiffRecordRaw[] data, int position)
		: this(application, parent)
	{
		Parse((IList<BiffRecordRaw>)data, position);
	}

	internal ExtendedFormat(AppImplementation2 application, object parent, List<BiffRecordRaw> data, int position)
		: this(application, parent)
	{
		Parse((IList<BiffRecordRaw>)data, position);
	}

	internal ExtendedFormat(AppImplementation2 application, object parent, ExtendedFormatRecord format)
		: this(application, parent, format, true)
	{
	}

	internal ExtendedFormat(AppImplementation2 application, object parent, ExtendedFormatRecord format, bool createColors)
		: base(application, parent)
	{
		_boldWeight = 700;
		_normalWeight = 400;
		FindParentWorkbook();
		InitializeRecord(format, createColors);
	}

	private void FindParentWorkbook()
	{
		// The owning workbook is found by walking up the parents. Group lookups and MarkUnsaved
		// depend on it, so construction fails when there is none.
		_workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (_workbook == null)
		{
			throw new ArgumentNullException("");
		}
	}

	internal void Parse(RecordPayload payload)
	{
	}

	internal void Parse(IList<BiffRecordRaw> data, int position)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}

		// position must index an existing element, so an empty list always throws.
		if (position < 0 || position > data.Count - 1)
		{
			throw new ArgumentOutOfRangeException("", "");
		}

		// An element of another record type makes the cast throw InvalidCastException.
		AssignRecord((ExtendedFormatRecord)data[position]);
	}

	internal void AssignRecord(ExtendedFormatRecord record)
	{
		InitializeRecord(record, true);
	}

	[CLSCompliant(false)]
	protected void InitializeRecord(ExtendedFormatRecord record, bool createColors)
	{
		_extFormat = record;
		// A font index equal to the font count still passes: with 5 fonts, 5 is accepted and 6
		// throws.
		if (_extFormat.aemc() > _workbook.InnerFonts.Count)
		{
			throw new ApplicationException("");
		}

		// The collection index is set to the current count, which is the slot the next appended
		// format would take.
		SetExtendedFormatIndex((ushort)_workbook.InnerExtFormats.Count);
		// While a 97–2003 workbook is loading, a custom format without its own patterns can skip
		// creating color objects; UpdateColorIndices creates them later.
		if (!createColors && _workbook.Loading && _workbook.Version == ExcelVersion.Version97to2003 && !((IExtendedFormat)this).IncludePatterns && IsCustomXf())
		{
			return;
		}

		CreateColorObjects();
	}

	internal void UpdateColorIndices()
	{
		ExtendedFormat parentFormat = GetParentFormat();
		// Only custom 97–2003 formats without their own patterns are handled; every other format
		// returns before any change.
		if (_workbook.Version != ExcelVersion.Version97to2003 || ((IExtendedFormat)this).IncludePatterns || !IsCustomXf())
		{
			return;
		}

		// A record whose stored fill or pattern color differs from its parent's carries its own
		// colors. They are saved first, because turning IncludePatterns on outside loading copies
		// the parent's patterns over them, and are then written back.
		if ((ushort)parentFormat.GetFillKnownColor() != _extFormat.aeno() || (ushort)parentFormat.GetPatternKnownColor() != _extFormat.aenp())
		{
			ushort patternColor = _extFormat.aenp();
			ushort fillColor = _extFormat.aeno();
			((IExtendedFormat)this).IncludePatterns = true;
			_extFormat.aeni(patternColor);
			_extFormat.aemh(fillColor);
		}

		CreateColorObjects();
	}

	/// <summary>
	/// Each OColor starts from its record field and writes any change back through its AfterChange
	/// handler, which keeps the record and the objects in step.
	/// </summary>
	protected void CreateColorObjects()
	{
		_color = new OColor((ExcelColors)_extFormat.aeno());
		_color.AfterChange += OnColorChanged;
		_patternColor = new OColor((ExcelColors)_extFormat.aenp());
		_patternColor.AfterChange += OnPatternColorChanged;
		_topBorderColor = new OColor((ExcelColors)_extFormat.aenc());
		_topBorderColor.AfterChange += OnTopBorderColorChanged;
		_bottomBorderColor = new OColor((ExcelColors)_extFormat.aend());
		_bottomBorderColor.AfterChange += OnBottomBorderColorChanged;
		_leftBorderColor = new OColor((ExcelColors)_extFormat.aene());
		_leftBorderColor.AfterChange += OnLeftBorderColorChanged;
		_rightBorderColor = new OColor((ExcelColors)_extFormat.aenf());
		_rightBorderColor.AfterChange += OnRightBorderColorChanged;
		_diagonalBorderColor = new OColor((ExcelColors)_extFormat.aems());
		_diagonalBorderColor.AfterChange += OnDiagonalBorderColorChanged;
	}

	private void OnColorChanged()
	{
		_extFormat.aemh((ushort)_color.ara(_workbook));
	}

	private void OnPatternColorChanged()
	{
		_extFormat.aeni((ushort)_patternColor.ara(_workbook));
	}

	private void OnTopBorderColorChanged()
	{
		_extFormat.aenc((ushort)_topBorderColor.ara(_workbook));
	}

	private void OnBottomBorderColorChanged()
	{
		_extFormat.aemy((ushort)_bottomBorderColor.ara(_workbook));
	}

	private void OnLeftBorderColorChanged()
	{
		_extFormat.aemi((ushort)_leftBorderColor.ara(_workbook));
	}

	private void OnRightBorderColorChanged()
	{
		_extFormat.aemt((ushort)_rightBorderColor.ara(_workbook));
	}

	private void OnDiagonalBorderColorChanged()
	{
		_extFormat.aeme((ushort)_diagonalBorderColor.ara(_workbook));
	}

	public void Serialize(RecordArrayList records)
	{
		// Work happens on a clone so the live record stays as it is. The fill and pattern colors
		// in effect, possibly inherited, are written into the clone before the default groups are
		// filled in.
		ExtendedFormatRecord record = (ExtendedFormatRecord)_extFormat.Clone();
		record.aemh((ushort)((IExtendedFormat)this).KnownColor);
		record.aeni((ushort)((IExtendedFormat)this).PatternKnownColor);
		SetRecordAttributes(record);
		records.bbwg(record);
	}

	protected void SetRecordAttributes(ExtendedFormatRecord record)
	{
		ExtendedFormat defaultFormat = (ExtendedFormat)_workbook.GetExtFormat(0);
		ExtendedFormatRecord defaultRecord = defaultFormat._extFormat;
		// The record is left as it is when the XF index is nonzero and the format is custom or
		// sits at collection index 20 or below. Otherwise each group whose raw include bit is
		// clear is filled from format 0's record; for example, a record with XF index 0 and the
		// font bit clear takes format 0's font index.
		if (GetXfIndex() != 0 && (IsCustomXf() || _extendedFormatIndex <= 20))
		{
			return;
		}

		if (!record.aemz())
		{
			record.aemi(defaultRecord);
		}

		if (!record.aena())
		{
			record.aemm(defaultRecord);
		}

		if (!record.aenb())
		{
			record.aenc(defaultRecord);
		}

		if (!record.aemy())
		{
			record.aemd(defaultRecord.aemc());
		}

		if (!record.aemx())
		{
			record.aemf(defaultRecord.aeme());
		}

		if (!record.aeml())
		{
			record.aeme(defaultRecord);
		}
	}

	public int CompareTo(object obj)
	{
		if (!(obj is ExtendedFormat))
		{
			throw new ArgumentException("", "");
		}

		ExtendedFormat format = (ExtendedFormat)obj;
		return CompareRecordData(format);
	}

	public int CompareRecordData(ExtendedFormat other)
	{
		// Both live records are completed by SetRecordAttributes first, so comparing them can
		// change them.
		SetRecordAttributes(_extFormat);
		other.SetRecordAttributes(other._extFormat);
		byte[] data = _extFormat.Data;
		byte[] otherData = other._extFormat.Data;
		// Bytes are compared in order up to the shorter length, and if all of them match the
		// shorter array sorts first: [1,2] against [1,2,0] gives -1.
		int count = Math.Min(data.Length, otherData.Length);
		for (int i = 0; i < count; i++)
		{
			int result = data[i].CompareTo(otherData[i]);
			if (result != 0)
			{
				return result;
			}
		}

		return data.Length - otherData.Length;
	}

	public int CompareFormat(ExtendedFormat other)
	{
		// The result is only 0 or 1, so this tests equality rather than order. Gradients are
		// compared first, then both fill color objects with ==, and last the records through aemj.
		int result;
		if (_gradient != null)
		{
			result = _gradient.CompareTo(other.GetGradient());
		}
		else
		{
			result = ((other.GetGradient() == null) ? 0 : 1);
		}

		if (result == 0)
		{
			result = ((_color == other._color && _patternColor == other._patternColor) ? 0 : 1);
		}

		if (result != 0)
		{
			return 1;
		}

		return (_extFormat.aemj(other._extFormat) == 0) ? 0 : 1;
	}

	/// <summary>
	/// The record's hash is combined with the gradient's when a gradient is set.
	/// </summary>
	public override int GetHashCode()
	{
		if (_gradient == null)
		{
			return _extFormat.GetHashCode();
		}

		return _extFormat.GetHashCode() ^ _gradient.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		ExtendedFormat format = obj as ExtendedFormat;
		if (format == null)
		{
			return false;
		}

		return CompareFormat(format) == 0;
	}

	public static void CopyFormat(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		CopyAlignment(source, destination, clearSource);
		CopyBorder(source, destination, clearSource);
		CopyFont(source, destination, clearSource);
		CopyNumberFormat(source, destination, clearSource);
		CopyPattern(source, destination, clearSource);
		CopyProtection(source, destination, clearSource);
	}

	/// <summary>
	/// Each destination setter turns alignment inclusion on when its value changes. Indent is set
	/// before rotation, so if both are nonzero in the source the rotation wins.
	/// </summary>
	private static void CopyAlignment(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		IExtendedFormat from = source;
		IExtendedFormat to = destination;
		to.VerticalAlignment = from.VerticalAlignment;
		to.HorizontalAlignment = from.HorizontalAlignment;
		to.WrapText = from.WrapText;
		to.IndentLevel = from.IndentLevel;
		to.Rotation = from.Rotation;
		to.ReadingOrder = from.ReadingOrder;
		if (clearSource)
		{
			from.IncludeAlignment = false;
		}
	}

	/// <summary>
	/// The source's border fields are read straight from its record instead of through the
	/// parent-resolving properties, and the five border colors are then copied with aqz(..., true).
	/// </summary>
	private static void CopyBorder(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		IInternalAddtionalFormat from = source;
		IInternalAddtionalFormat to = destination;
		destination.GetRecord().aemj(source.GetRecord().aemv());
		destination.GetRecord().aemy(source.GetRecord().aemf());
		destination.GetRecord().aeme(source.GetRecord().aenl());
		destination.GetRecord().aemm(source.GetRecord().aenm());
		destination.GetRecord().aemd(source.GetRecord().aenj());
		destination.GetRecord().aeni(source.GetRecord().aenh());
		destination.GetRecord().aemz(source.GetRecord().aeng());
		to.TopBorderColor.aqz(from.TopBorderColor, true);
		to.BottomBorderColor.aqz(from.BottomBorderColor, true);
		to.LeftBorderColor.aqz(from.LeftBorderColor, true);
		to.RightBorderColor.aqz(from.RightBorderColor, true);
		to.DiagonalBorderColor.aqz(from.DiagonalBorderColor, true);
		if (clearSource)
		{
			((IExtendedFormat)source).IncludeBorder = false;
		}
	}

	private static void CopyFont(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		destination.SetFontIndex(source.GetFontIndex());
		if (clearSource)
		{
			((IExtendedFormat)source).IncludeFont = false;
		}
	}

	private static void CopyNumberFormat(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		((IExtendedFormat)destination).NumberFormat = ((IExtendedFormat)source).NumberFormat;
		if (clearSource)
		{
			((IExtendedFormat)source).IncludeNumberFormat = false;
		}
	}

	private static void CopyPattern(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		// Both colors go through GetColorOColor and GetPatternOColor, so a source without its own
		// patterns supplies its parent's colors.
		destination.GetColorOColor().aqz(source.GetColorOColor(), true);
		destination.GetPatternOColor().aqz(source.GetPatternOColor(), true);
		((IExtendedFormat)destination).FillPattern = ((IExtendedFormat)source).FillPattern;
		if (clearSource)
		{
			((IExtendedFormat)source).IncludePatterns = false;
		}
	}

	private static void CopyProtection(ExtendedFormat source, ExtendedFormat destination, bool clearSource)
	{
		((IExtendedFormat)destination).FormulaHidden = ((IExtendedFormat)source).FormulaHidden;
		((IExtendedFormat)destination).Locked = ((IExtendedFormat)source).Locked;
		if (clearSource)
		{
			((IExtendedFormat)source).IncludeProtection = false;
		}
	}

	protected void CopyColorObjects(ExtendedFormat source)
	{
		_color.aqz(source._color, false);
		_patternColor.aqz(source._patternColor, false);
		_topBorderColor.aqz(source._topBorderColor, false);
		_bottomBorderColor.aqz(source._bottomBorderColor, false);
		_leftBorderColor.aqz(source._leftBorderColor, false);
		_rightBorderColor.aqz(source._rightBorderColor, false);
		_diagonalBorderColor.aqz(source._diagonalBorderColor, false);
	}

	public object CloneFormat()
	{
		return Clone((object)this);
	}

	/// <summary>
	/// MemberwiseClone shares every reference, so the record and the gradient are cloned, and new
	/// color objects are created whose handlers write into the clone's record instead of this one.
	/// An XF index equal to this workbook's MaxXFCount becomes the target workbook's MaxXFCount, so
	/// the clone stays non-custom.
	/// </summary>
	public ExtendedFormat Clone(object parent)
	{
		ExtendedFormat format = MemberwiseClone() as ExtendedFormat;
		format._extFormat = _extFormat.Clone() as ExtendedFormatRecord;
		format.SetExtendedFormatIndex(65535);
		if (parent != format.Parent)
		{
			format.SetParent(parent);
			format.FindParentWorkbook();
		}

		if (format._gradient != null)
		{
			format._gradient = _gradient.Clone(format);
		}

		if (GetXfIndex() == _workbook.MaxXFCount)
		{
			format.SetXfIndex(format._workbook.MaxXFCount);
		}

		format.CreateColorObjects();
		format._color.aqz(_color, false);
		format._patternColor.aqz(_patternColor, false);
		format._topBorderColor.aqz(_topBorderColor, false);
		format._bottomBorderColor.aqz(_bottomBorderColor, false);
		format._leftBorderColor.aqz(_leftBorderColor, false);
		format._rightBorderColor.aqz(_rightBorderColor, false);
		format._diagonalBorderColor.aqz(_diagonalBorderColor, false);
		return format;
	}

	object ICloneParent.Clone(object parent)
	{
		return Clone(parent);
	}

	public void Release()
	{
		_extFormat = null;
		_color = null;
		_patternColor = null;
		_topBorderColor = null;
		_bottomBorderColor = null;
		_leftBorderColor = null;
		_rightBorderColor = null;
		_diagonalBorderColor = null;
		Dispose();
	}

	void IDisposable.Dispose()
	{
		// Only finalization is suppressed; the fields are cleared by Release, not here.
		GC.SuppressFinalize(this);
	}
}
