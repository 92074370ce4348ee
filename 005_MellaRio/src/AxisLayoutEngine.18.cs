/*
 * Validates an sprᩩ axis and throws ArgumentException when its values or LegendPosition pairs
 * conflict. Along the way it may clear two settings through ᜃ(false) and ᜆ(false). Checks run in
 * order, so the first failing rule decides the exception.
 */
using System;

internal partial class AxisLayoutEngine
{
	private static void ScanRecords(sprᩩ axis)
	{
		// These bounds apply only while this flag is false. The value must be non-negative and,
		// unless __n844e20388dd97f9e974f1348 holds, must not exceed __n7d47d6f177ecfcc035affa0d.
		if (!axis.__n31947bfb9e0da96472aaac41())
		{
			if (axis.__n9ba8e90e2376b82eff7294a5() < 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
			if (!axis.__n844e20388dd97f9e974f1348() && axis.__n9ba8e90e2376b82eff7294a5() > axis.__n7d47d6f177ecfcc035affa0d())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
		}
		if (!axis.__n844e20388dd97f9e974f1348() && axis.__n7d47d6f177ecfcc035affa0d() < 0.0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// A positive number paired with a LegendPosition at or above ᜢ turns off the matching
		// setting. The same rule follows for the second pair.
		if (axis.ᜈ() > 0.0 && axis.ᜡ() >= axis.ᜢ())
		{
			axis.ᜃ(false);
		}
		if (axis.__n01485efd6a05ab365aec7ee8() > 0.0 && axis.__ndaa8f60f065c43639695d66b() >= axis.ᜢ())
		{
			axis.ᜆ(false);
		}
		// Each pair is checked only while its flag is false. Its number must be positive, and its
		// position may not be ᜀ when ᜢ is ᜁ, nor ᜀ or ᜁ when ᜢ is ᜂ.
		if (!axis.__n956e6de7a9f35b6174829277())
		{
			if (axis.ᜈ() <= 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
			if (axis.ᜢ() == LegendPosition.ᜁ && axis.ᜡ() == LegendPosition.ᜀ)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
			if (axis.ᜢ() == LegendPosition.ᜂ && (axis.ᜡ() == LegendPosition.ᜀ || axis.ᜡ() == LegendPosition.ᜁ))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
		}
		if (!axis.__n7e6de8310002e8a3b1672ab1())
		{
			if (axis.__n01485efd6a05ab365aec7ee8() <= 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
			if (axis.ᜢ() == LegendPosition.ᜁ && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜀ)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
			if (axis.ᜢ() == LegendPosition.ᜂ && (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜀ || axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
		}
		// The final comparison needs both pairs, so a set flag on either ends validation here.
		if (axis.__n956e6de7a9f35b6174829277() || axis.__n7e6de8310002e8a3b1672ab1())
		{
			return;
		}
		// Both pairs use ᜢ, a count of 1 and the same icw value. Each number is truncated to int,
		// so 2.9 becomes 2. The first result must not be smaller than the second.
		if (ValueFormatter.ᜀ(axis.ᜢ(), axis.ᜡ(), (int)axis.ᜈ(), 1, axis.icw().__ndd235c913ad50da834ff0bb6()) < ValueFormatter.ᜀ(axis.ᜢ(), axis.__ndaa8f60f065c43639695d66b(), (int)axis.__n01485efd6a05ab365aec7ee8(), 1, axis.icw().__ndd235c913ad50da834ff0bb6()))
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
	}
}
