/*
 * Validates the date-axis scale settings of a LayoutNode and throws ArgumentException on the first
 * invalid one. It rejects a fixed minimum or maximum below zero, a fixed minimum above a fixed
 * maximum, and a fixed major or minor unit that is zero or negative or whose scale is finer than
 * the base unit. When both units are fixed, it also rejects a major step shorter than the minor
 * step.
 */
using System;

internal partial class AxisScaleCalculator
{
	private static void ScanRecords(LayoutNode node)
	{
		// Every failure uses this one message id.
		int messageId = 11;
		if (!node.IsMinAuto())
		{
			if (node.MinValue() < 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
			// Min and max are compared only when both are fixed.
			if (!node.IsMaxAuto() && node.MinValue() > node.MaxValue())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
		}
		if (!node.IsMaxAuto() && node.MaxValue() < 0.0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
		}
		// The casts compare enum ordinals. Any positive unit whose scale ordinal is at or above
		// the base unit's turns that scale's auto flag off.
		if (node.MajorUnit() > 0.0 && (int)node.MajorUnitScale() >= (int)node.BaseUnit())
		{
			node.SetMajorScaleAuto(false);
		}
		if (node.MinorUnit() > 0.0 && (int)node.MinorUnitScale() >= (int)node.BaseUnit())
		{
			node.SetMinorScaleAuto(false);
		}
		if (!node.IsMajorUnitAuto())
		{
			if (node.MajorUnit() <= 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
			// A Month base rejects a Day scale. A Year base rejects both Day and Month scales.
			if (node.BaseUnit() == DateUnit.Month && node.MajorUnitScale() == DateUnit.Day)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
			if (node.BaseUnit() == DateUnit.Year && (node.MajorUnitScale() == DateUnit.Day || node.MajorUnitScale() == DateUnit.Month))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
		}
		if (!node.IsMinorUnitAuto())
		{
			if (node.MinorUnit() <= 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
			if (node.BaseUnit() == DateUnit.Month && node.MinorUnitScale() == DateUnit.Day)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
			if (node.BaseUnit() == DateUnit.Year && (node.MinorUnitScale() == DateUnit.Day || node.MinorUnitScale() == DateUnit.Month))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
			}
		}
		// The major-versus-minor check below needs both units fixed.
		if (node.IsMajorUnitAuto() || node.IsMinorUnitAuto())
		{
			return;
		}
		// Each unit is sized with AddDateInterval from the base unit, its scale, its value
		// truncated to int, a count of 1 and the workbook's 1904 date flag. The major result must
		// not be less than the minor result.
		if (LabelRenderer.AddDateInterval(node.BaseUnit(), node.MajorUnitScale(), (int)node.MajorUnit(), 1, node.GetParentBook().IsDate1904()) < LabelRenderer.AddDateInterval(node.BaseUnit(), node.MinorUnitScale(), (int)node.MinorUnit(), 1, node.GetParentBook().IsDate1904()))
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, messageId));
		}
	}
}
