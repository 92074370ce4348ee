/*
 * Formats cell numbers in exponent notation. Scanning the format code fills axrq and sets axrr to
 * the number of characters before the decimal point, or before the exponent when there is no
 * point. When axrr is above one, a second pattern axrt is built. At output, the value's magnitude
 * picks axrt or axrq, and axrs may be inserted before the exponent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;


internal class ScientificFormatter : NumberFormatter
{

	internal ScientificFormatter(FormatContext A_0, string A_1) : base(A_0, A_1)
	{
		ApplySettings(TemplateHelper.adge());
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
	{
		axrr = -1;
		StringBuilder stringBuilder = new StringBuilder(A_2 - A_1 + 1);
		iel(A_0, A_1, A_2, stringBuilder);
		axrq = stringBuilder.ToString();
		if (axrr <= 1)
		{
			return;
		}
		if (FormatCursor.aawi() > -1)
		{
			axrt = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + (axrq.Substring(axrq.IndexOf('.')));
			return;
		}
		axrt = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + (axrq.Substring(axrq.IndexOf('E')));
	}

	protected override int __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2, StringBuilder A_3)
	{
		char c = A_0[A_1];
		if (c == '.')
		{
			if (axrr == -1)
			{
				// Stores the point position as -length-2, which keeps it below the unset -1; one
				// character before '.' gives -3.
				axrr = -A_3.Length - 2;
			}
			return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
		}
		if (axrr >= 0 || c != 'E' && c != 'e')
		{
			return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
		}
		if (axrr == -1)
		{
			axrr = A_3.Length;
		}
		else
		{
			// Turns the stored point position back into a count: -3 becomes 1.
			axrr = -axrr - 2;
		}
		// The exponent marker is always stored uppercase, so the IndexOf('E') calls elsewhere find
		// it.
		A_3.Append('E');
		A_1++;
		return A_1;
	}

	protected override double __n5feceb66ffc86f38d952786c(double A_0)
	{
		if (A_0 == 0.0)
		{
			return 0.0;
		}
		return DoubleFormatter.yep(A_0, FormatCursor.aawh());
	}

	internal override void __n5feceb66ffc86f38d952786c(DateInfo A_0, double A_1, FormatResult5 A_2)
	{
		string text = null;
		if (axrr > 1 && A_1 != 0.0)
		{
			int num = (int)Math.Log10(Math.Abs(A_1));
			// For example, 12345 gives num = 4, so axrt is used only when axrr is at least 4.
			if (Math.Abs(num) <= axrr)
			{
				text = A_1.ToString(axrt, axrp);
			}
		}
		if (text == null)
		{
			text = A_1.ToString(axrq, axrp);
		}
		if (FormatCursor.aawi() > -1 && text.IndexOf(axrs) < 0)
		{
			if (axrr > -1)
			{
				int num2 = text.IndexOf('E');
				text = text.Substring(0, num2) + axrs + text.Substring(num2);
			}
			else
			{
				text += axrs;
			}
		}
		A_2.adfn(CellValueKind.aema, text);
	}

	private void ApplySettings(Visitor A_0)
	{
		axrp = A_0.mlt();
		axrs = A_0.mly().ahqw();
	}

	public override void Configure(Visitor A_0)
	{
		ApplySettings(A_0);
	}
}
