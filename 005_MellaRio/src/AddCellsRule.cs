/*
 * Template rule that, once its pattern matches a marker token, inserts one blank column or row
 * just after the current cell. It then shifts the stored marker positions past the insertion
 * point. CreateFromMatch records whether the optional modifier group captured any text and returns
 * a clone, and Apply reads that flag to choose the insert options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.TemplateMarkers;

[MatcherRule]
internal class AddCellsRule : TokenMatcher
{
	private const int ModifierGroupIndex = 1;

	private const string RuleName = "add";

	private const int InsertCount = 1;

	private static readonly Regex pattern;

	private bool hasModifier;

	protected override TokenMatcher CreateFromMatch(Match match)
	{
		if (match == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("删淽匾夭嘽ㄹ承幽堭熙ᠥ璧㜩䍯㭫⭭㽯⡱坳摵昷", 8));
		}
		// Group 1 is the modifier, so an empty capture leaves the flag false.
		this.hasModifier = (match.Groups[1].Value.Length > 0);
		return (TokenMatcher)this.Clone();
	}

	public override void Apply(IWorksheet sheet, Point position, ref int row, ref int column, IList<long> markerRows, DataMarker marker)
	{
		// Without the modifier the insert uses FormatAsAfter; with it, the zero default option
		// value is passed.
		InsertOptionsType insertOptions = this.hasModifier ? default(InsertOptionsType) : InsertOptionsType.FormatAsAfter;
		if (marker.Direction() == DataMarkerDirection.Horizontal)
		{
			// Horizontal markers grow sideways, so the new column goes right after the current
			// one.
			int columnIndex = column + 1;
			((XlsWorksheet)sheet).InsertColumnCore(columnIndex, 1, insertOptions);
			TokenMatcher.ShiftValuesRight(markerRows, marker.Index(), columnIndex);
			return;
		}
		int rowIndex = row + 1;
		((XlsWorksheet)sheet).InsertRow(rowIndex, 1, insertOptions);
		TokenMatcher.ShiftValuesDown(markerRows, marker.Index(), rowIndex);
	}

	public override int Priority
	{
		get
		{
			return 1;
		}
	}

	public override bool IsReadOnly
	{
		get
		{
			return true;
		}
	}

	protected override Regex Pattern
	{
		get
		{
			return AddCellsRule.pattern;
		}
	}

	static AddCellsRule()
	{
		AddCellsRule.pattern = new Regex(RecordTableEnumerator.b("桳㶵崶帘ሷ᣹ⱻ✽㕿㭁㩃㝅均按ריݓᙕ嵗ൡՓ㹛䥝䍟㥡嵣㥥", 2), RegexOptions.Compiled);
	}
}
