#if !NETSTANDARD
using System;
using System.Web;
using System.Text;
#else
using System;
using System.Text;
#endif

internal partial class FractionalSecondsFormat : DurationBase
{
	internal FractionalSecondsFormat(FormatContext book, string parent, string parentWorksheet, int decimalAmount) : base(book, parent, parentWorksheet)
	{
		m_decNum = decimalAmount;
	}

	protected override void InitValueSpans(FormatContext2 context, DateTime dtDate, double dblOADate, StringBuilder value)
	{
		int millisecond = dtDate.Millisecond;
		switch (m_decNum)
		{
			case 1:
				millisecond = (int)((float)millisecond / 100f);
				break;
			case 2:
				millisecond = (int)((float)millisecond / 10f);
				break;
		}
		value.Append(CultureProvider.GetInstance().GetCurrentCulture().NumberFormat.NumberDecimalSeparator);
		string text = millisecond.ToString();
		for (int num = text.Length; num < m_decNum; num++)
		{
			value.Append('0');
		}
		value.Append(text);
	}
}
