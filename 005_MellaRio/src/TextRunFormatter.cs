/*
 * Formats date and number values through a character-table encoder and appends the result, either
 * in full or as its last character only, depending on table and locale.
 */
using System;

partial class TextRunFormatter : BaseTextRenderer
{
    internal TextRunFormatter(FormatContext A_0, string A_1, string A_2, bool A_3) : base(A_0, A_1, A_2)
    {
		this.encoder = new CharTableEncoder(A_0, (!A_3) ? CharTableProvider.GetDefaultTable() : CharTableProvider.GetAlternateTable(), false);
		// Last-character-only mode applies only with the default table and when the locale matches
		// 2052; a context locale id of 0 falls back to the culture's id.
		if (!A_3 && CodePageChecker.IsMatch(2052, (A_0.GetLocaleId() == 0) ? A_0.GetCulture().GetLocaleId() : A_0.GetLocaleId()))
		{
			this.lastCharOnly = true;
			return;
		}
		this.lastCharOnly = false;
    }

    protected override void AppendFormatted(FormatContext2 A_0, DateTime A_1, double A_2, System.Text.StringBuilder A_3)
    {
		char[] array = this.encoder.Format(A_0, A_1, A_2, false).GetChars();
		// A null or empty encoding appends nothing.
		if (array == null || array.Length < 1)
		{
			return;
		}
		if (this.lastCharOnly)
		{
			A_3.Append(array[array.Length - 1]);
			return;
		}
		else
		{
			A_3.Append(array);
		}
    }
}
