/*
 * Presents all the styles reachable from an owning SheetRange as one combined style, so a caller
 * can read or set formatting across every item at once. The indexer maps an index to the Style of
 * the range's item at that position, and StyleCount supplies how many there are. Most getters read
 * item 0, compare each later item against it, and return that value only when all agree, falling
 * back to a per-property default when they differ or when there are no items. Every setter writes
 * the same value into each item in index order. The range is resolved once in the constructor from
 * the parent chain, and the font and border helpers are built on first use and cached.
 */
using System;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

internal class CellFontSource : XlsObject, IStyle, IExtendIndex {
	/// <summary>
	/// The range is resolved here rather than lazily, so an object with no SheetRange ancestor
	/// fails at construction instead of on first property access.
	/// </summary>
	internal CellFontSource(IWorkbookApplication application, object parent) : base(application, parent) {
		InitializeRange();
	}
	#region Functions
	private void InitializeRange() {
		// The as cast yields null both when no ancestor is found and when the one found is not a
		// SheetRange, and the check below treats both cases the same.
		this.range = FindParent(typeof(SheetRange)) as SheetRange;
		if (this.range == null) {
			// Throwing here is what lets every other member dereference range without its own null
			// check.
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ǌ乎ﰐ塒Ᵹ湖捜栾呰屦盪", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ǌ乎ﰐ塒Ᵹ湖捜栾呰屦盪", 5));
		}
	}

	/// <summary>
	/// Every loop in this class reads this count once before it starts, so a single call works over
	/// a fixed number of items.
	/// </summary>
	public int StyleCount() {
		return this.range.SheetCount();
	}

	internal XlsWorkbook GetWorkbook() {
		return this.range.GetWorkbook();
	}

	/// <summary>
	/// Example: with three items whose known colours are Red, Red and Blue, the loop returns None
	/// when it reaches index 2. With Red, Red and Red it returns Red, and with no items it returns
	/// None at once.
	/// </summary>
	public ExcelColors GetKnownColor() {
		int count = this.StyleCount();
		if ((count == 0)) {
			return ExcelColors.None;
		}
		// Item 0 serves as the reference value, which is why the loop starts at 1.
		ExcelColors result = this[0].KnownColor;
		int index = 1;
		while ((index < count)) {
			if ((result != this[index].KnownColor)) {
				return ExcelColors.None;
			}
			index++;
		}
		return result;
	}

	/// <summary>
	/// With a count of zero the loop body never runs, so setting on an empty range changes nothing.
	/// </summary>
	public void SetKnownColor(ExcelColors value) {
		int index = 0;
		int count = this.StyleCount();
		while ((index < count)) {
			this[index].KnownColor = value;
			index++;
		}
	}

	/// <summary>
	/// Mixed colours and an empty range both yield ColorConstants.Empty, so this result alone
	/// cannot tell those two cases apart.
	/// </summary>
	public Color GetColor() {
		int count = this.StyleCount();
		if ((count == 0)) {
			return ColorConstants.Empty;
		}
		Color result = this[0].Color;
		int index = 1;
		while ((index < count)) {
			if ((result != this[index].Color)) {
				return ColorConstants.Empty;
			}
			index++;
		}
		return result;
	}

	public void SetColor(Color value) {
		int index = 0;
		int count = this.StyleCount();
		while ((index < count)) {
			this[index].Color = value;
			index++;
		}
	}

	/// <summary>
	/// These public Get/Set pairs repeat the same logic as the explicit IExtendedFormat
	/// implementations further down, so a change to one must be copied to the other to keep them in
	/// step.
	/// </summary>
	public ExcelColors GetPatternKnownColor() {
		int count = this.StyleCount();
		if ((count == 0)) {
			return ExcelColors.None;
		}
		ExcelColors result = this[0].PatternKnownColor;
		int index = 1;
		while ((index < count)) {
			if ((result != this[index].PatternKnownColor)) {
				return ExcelColors.None;
			}
			index++;
		}
		return result;
	}

	public void SetPatternKnownColor(ExcelColors value) {
		int index = 0;
		int count = this.StyleCount();
		while ((index < count)) {
			this[index].PatternKnownColor = value;
			index++;
		}
	}

	/// <summary>
	/// The same first-item comparison applies here, with ColorConstants.Empty as the fallback.
	/// </summary>
	public Color GetPatternColor() {
		int count = this.StyleCount();
		if ((count == 0)) {
			return ColorConstants.Empty;
		}
		Color result = this[0].PatternColor;
		int index = 1;
		while ((index < count)) {
			if ((result != this[index].PatternColor)) {
				return ColorConstants.Empty;
			}
			index++;
		}
		return result;
	}

	public void SetPatternColor(Color value) {
		int index = 0;
		int count = this.StyleCount();
		while ((index < count)) {
			this[index].PatternColor = value;
			index++;
		}
	}

	/// <summary>
	/// Forwards to each item in index order, so items added after this call do not receive a
	/// matching BeginUpdate.
	/// </summary>
	public virtual void BeginUpdate() {
		int index = 0;
		int count = this.StyleCount();
		while ((index < count)) {
			this[index].BeginUpdate();
			index++;
		}
	}

	/// <summary>
	/// Walks the items in the same order as BeginUpdate, using whatever count the range reports at
	/// the time of this call.
	/// </summary>
	public virtual void EndUpdate() {
		int index = 0;
		int count = this.StyleCount();
		while ((index < count)) {
			this[index].EndUpdate();
			index++;
		}
	}
	#endregion
	#region IStyle Members
	
	
	
	/// <summary>
	/// Within this class the indexer is only called with indexes from 0 to StyleCount() - 1.
	/// </summary>
	public IStyle this[int index] {
		get {
			return this.range.SheetAt(index).Style;
		}
	}
	
	
	/// <summary>
	/// Built on first access and then reused. It is handed this object, so it works through the
	/// combined style rather than through any single item.
	/// </summary>
	IBorders IExtendedFormat.Borders {
		get {
			if ((null == (this.borders))) {
				this.borders = new StyleBorders(ReservedHandle, this);
			}
			return this.borders;
		}
	}
	
	
	/// <summary>
	/// Read-only. It returns true only when every item reports true, so mixed values and all-false
	/// values both read as false.
	/// </summary>
	bool IStyle.BuiltIn {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].BuiltIn;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].BuiltIn)) {
					return false;
				}
				index++;
			}
			return b;
		}
	}
	
	
	/// <summary>
	/// A mix of fill patterns reads as None, the same value returned when there are no items.
	/// </summary>
	ExcelPatternType IExtendedFormat.FillPattern {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return ExcelPatternType.None;
			}
			ExcelPatternType result = this[0].FillPattern;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].FillPattern)) {
					return ExcelPatternType.None;
				}
				index++;
			}
			return result;
		}
		// Sets the pattern on each item in turn. If one assignment throws, the items before it
		// have already been changed.
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].FillPattern = value;
				index++;
			}
		}
	}
	
	
	ExcelColors IExtendedFormat.KnownColor {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return ExcelColors.None;
			}
			ExcelColors result = this[0].KnownColor;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].KnownColor)) {
					return ExcelColors.None;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].KnownColor = value;
				index++;
			}
		}
	}
	
	
	Color IExtendedFormat.Color {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return ColorConstants.Empty;
			}
			Color result = this[0].Color;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].Color)) {
					return ColorConstants.Empty;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].Color = value;
				index++;
			}
		}
	}
	
	
	ExcelColors IExtendedFormat.PatternKnownColor {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return ExcelColors.None;
			}
			ExcelColors result = this[0].PatternKnownColor;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].PatternKnownColor)) {
					return ExcelColors.None;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].PatternKnownColor = value;
				index++;
			}
		}
	}
	
	
	Color IExtendedFormat.PatternColor {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return ColorConstants.Empty;
			}
			Color result = this[0].PatternColor;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].PatternColor)) {
					return ColorConstants.Empty;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].PatternColor = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Cached in the font field after first creation, in the same way as the borders.
	/// </summary>
	IFont IExtendedFormat.Font {
		get {
			if ((null == (this.font))) {
				this.font = new RangeFont(ReservedHandle, this);
			}
			return this.font;
		}
	}
	
	
	bool IExtendedFormat.FormulaHidden {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].FormulaHidden;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].FormulaHidden)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].FormulaHidden = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// General is the fallback, so a mixed range and a range that is General throughout read the
	/// same.
	/// </summary>
	HorizontalAlignType IExtendedFormat.HorizontalAlignment {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return HorizontalAlignType.General;
			}
			HorizontalAlignType result = this[0].HorizontalAlignment;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].HorizontalAlignment)) {
					return HorizontalAlignType.General;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].HorizontalAlignment = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// All the Include* flags below follow the boolean rule: true only when every item agrees on
	/// true.
	/// </summary>
	bool IExtendedFormat.IncludeAlignment {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IncludeAlignment;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IncludeAlignment)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IncludeAlignment = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.IncludeBorder {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IncludeBorder;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IncludeBorder)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IncludeBorder = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.IncludeFont {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IncludeFont;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IncludeFont)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IncludeFont = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.IncludeNumberFormat {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IncludeNumberFormat;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IncludeNumberFormat)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IncludeNumberFormat = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.IncludePatterns {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IncludePatterns;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IncludePatterns)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IncludePatterns = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.IncludeProtection {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IncludeProtection;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IncludeProtection)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IncludeProtection = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// int.MinValue marks an empty or mixed range. Example: indent levels 2, 2 and 3 give
	/// int.MinValue, while 2 and 2 give 2.
	/// </summary>
	int IExtendedFormat.IndentLevel {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return int.MinValue;
			}
			int b = this[0].IndentLevel;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IndentLevel)) {
					return int.MinValue;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IndentLevel = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.Locked {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].Locked;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].Locked)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].Locked = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// String != compares contents, not references, so equal names held in separate string
	/// instances still count as matching. Null means either no items or differing names.
	/// </summary>
	string IStyle.Name {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return null;
			}
			string b = this[0].Name;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].Name)) {
					return null;
				}
				index++;
			}
			return b;
		}
	}
	
	
	/// <summary>
	/// Returns null for an empty range or for differing formats. The setter applies one format
	/// string to every item.
	/// </summary>
	string IExtendedFormat.NumberFormat {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return null;
			}
			string b = this[0].NumberFormat;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].NumberFormat)) {
					return null;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].NumberFormat = value;
				index++;
			}
		}
	}
	
	
	string IExtendedFormat.NumberFormatLocal {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return null;
			}
			string b = this[0].NumberFormatLocal;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].NumberFormatLocal)) {
					return null;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].NumberFormatLocal = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Uses the same int.MinValue fallback as IndentLevel, so callers must check for it before
	/// using the result as an index.
	/// </summary>
	int IExtendedFormat.NumberFormatIndex {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return int.MinValue;
			}
			int b = this[0].NumberFormatIndex;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].NumberFormatIndex)) {
					return int.MinValue;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].NumberFormatIndex = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Unlike the other members, this does not compare items. It takes the index from CurrentRange
	/// and returns null whenever that index is negative.
	/// </summary>
	INumberFormat IExtendedFormat.NumberFormatSettings {
		get {
			int index = CurrentRange();
			if ((index < 0)) {
				return null;
			}
			return GetWorkbook().InnerFormats.GetFormat(CurrentRange());
		}
	}
	
	
	/// <summary>
	/// Returns int.MinValue when the items differ, so a caller cannot read a common rotation from a
	/// mixed range.
	/// </summary>
	int IExtendedFormat.Rotation {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return int.MinValue;
			}
			int b = this[0].Rotation;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].Rotation)) {
					return int.MinValue;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].Rotation = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.ShrinkToFit {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].ShrinkToFit;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].ShrinkToFit)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].ShrinkToFit = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Top is the fallback, so a mixed range reads as top-aligned.
	/// </summary>
	VerticalAlignType IExtendedFormat.VerticalAlignment {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return VerticalAlignType.Top;
			}
			VerticalAlignType result = this[0].VerticalAlignment;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].VerticalAlignment)) {
					return VerticalAlignType.Top;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].VerticalAlignment = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.WrapText {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].WrapText;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].WrapText)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].WrapText = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Read-only. It reports true only when every item reports that it is initialized.
	/// </summary>
	bool IStyle.IsInitialized {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IsInitialized;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IsInitialized)) {
					return false;
				}
				index++;
			}
			return b;
		}
	}
	
	
	/// <summary>
	/// Context is the fallback for both an empty range and a mixed one.
	/// </summary>
	ReadingOrderType IExtendedFormat.ReadingOrder {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return ReadingOrderType.Context;
			}
			ReadingOrderType result = this[0].ReadingOrder;
			int index = 1;
			while ((index < count)) {
				if ((result != this[index].ReadingOrder)) {
					return ReadingOrderType.Context;
				}
				index++;
			}
			return result;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].ReadingOrder = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Follows the boolean rule, and the setter writes the same flag to each item.
	/// </summary>
	bool IExtendedFormat.IsFirstSymbolApostrophe {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IsFirstSymbolApostrophe;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IsFirstSymbolApostrophe)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].IsFirstSymbolApostrophe = value;
				index++;
			}
		}
	}
	
	
	bool IExtendedFormat.JustifyLast {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].JustifyLast;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].JustifyLast)) {
					return false;
				}
				index++;
			}
			return b;
		}
		set {
			int index = 0;
			int count = this.StyleCount();
			while ((index < count)) {
				this[index].JustifyLast = value;
				index++;
			}
		}
	}
	
	
	/// <summary>
	/// Read-only, with no setter. It is true only when every item reports being modified.
	/// </summary>
	bool IExtendedFormat.IsModified {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return false;
			}
			bool b = this[0].IsModified;
			int index = 1;
			while ((index < count)) {
				if ((b != this[index].IsModified)) {
					return false;
				}
				index++;
			}
			return b;
		}
	}
	#endregion
	#region IExtendIndex Members
	/// <summary>
	/// Each item is cast to IExtendIndex, so an item that does not implement it makes this getter
	/// throw InvalidCastException. Empty or mixed indexes give int.MinValue.
	/// </summary>
	int IExtendIndex.ExtendedFormatIndex {
		get {
			int count = this.StyleCount();
			if ((count == 0)) {
				return int.MinValue;
			}
			int b = ((IExtendIndex)(this[0])).ExtendedFormatIndex;
			int index = 1;
			while ((index < count)) {
				if ((b != ((IExtendIndex)(this[index])).ExtendedFormatIndex)) {
					return int.MinValue;
				}
				index++;
			}
			return b;
		}
	}
	#endregion

	#region Fields
	/// <summary>
	/// Set once in the constructor and never reassigned, so it is non-null for the whole lifetime
	/// of the object.
	/// </summary>
	private SheetRange range;
	/// <summary>
	/// Null until Font is first read, after which the same instance is returned on every access.
	/// </summary>
	private RangeFont font;
	/// <summary>
	/// Null until Borders is first read, after which the cached instance is reused.
	/// </summary>
	private StyleBorders borders;
	#endregion
}
