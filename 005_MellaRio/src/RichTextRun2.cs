/*
 * Splits a string containing ampersand codes into an ArrayList of RichTextRun2 objects: plain-text
 * runs, placeholder runs such as page number, date or sheet name, and the CellInfo3 font format
 * that applies to each. ParseRuns scans the string once, cutting text runs at each code.
 * Consecutive format codes accumulate into one CellInfo3 built from the workbook's application.
 * SetFontProperty handles the quoted font-name code.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class RichTextRun2
{
	/// <summary>
	/// Which kind of run this is; only Text runs carry text, placeholder runs store null.
	/// </summary>
	private RunKind m_state;
	/// <summary>
	/// Runs parsed after a format code share the same CellInfo3 instance. Text before any format
	/// code has a null format.
	/// </summary>
	internal CellInfo3 FormatStyle;
	private string m_strText;



	public RunKind Kind
	{
		get { return m_state; }
	}

	public CellInfo3 Format
	{
		get { return FormatStyle; }
	}

	public string Text
	{
		get { return m_strText; }
	}

	internal RichTextRun2(RunKind state, CellInfo3 xFormat, string strText)
	{
		m_state = state;
		FormatStyle = xFormat;
		m_strText = strText;
	}

	/// <summary>
	/// Returns null for null or empty input. Example "ab&amp;Bcd": "ab" becomes a Text run with
	/// null format, &amp;B creates a bold CellInfo3, and "cd" becomes a Text run using it.
	/// </summary>
	internal static ArrayList ParseRuns(Workbook3 wb, string strValue)
	{
		if (strValue == null)
		{
			return null;
		}

		if (strValue == "")
		{
			return null;
		}

		ArrayList arrResult = new ArrayList();
		CellInfo3 xFormat = null;
		bool bCode = false;
		int prePos = 0;
		int i = 0;
		// bFormatOpen stays true only while format codes follow each other directly. Any plain
		// character clears it, so the next format code starts a fresh CellInfo3 instead of adding
		// to the previous one.
		bool bFormatCode = false, bFormatOpen = false;

		while (i < strValue.Length)
		{
			bCode = false;
			if (strValue[i] != '&')
			{
				bFormatOpen = false;
				i++;
				continue;
			}

			// A lone ampersand at the very end is left in place and becomes part of the final text
			// run.
			if (i + 1 >= strValue.Length)
			{
				i++;
				continue;
			}

			switch (strValue[i + 1])
			{
				case '"':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				case 'B':
				case 'E':
				case 'I':
				case 'K':
				case 'S':
				case 'U':
				case 'X':
				case 'Y':
					bFormatCode = true;
					i++;
					bCode = true;
					break;

				case '&':
				case 'A':
				case 'D':
				case 'F':
				case 'G':
				case 'N':
				case 'P':
				case 'T':
				case 'Z':
					i++;
					bCode = true;
					bFormatCode = false;
					bFormatOpen = false;
					break;

				default:
					i++;
					bCode = false;
					bFormatCode = false;
					bFormatOpen = false;
					break;
			}

			if (!bCode)
			{
				if (i - 1 > prePos)
				{
					arrResult.Add(new RichTextRun2(RunKind.Text, xFormat, strValue.Substring(prePos, i - 1 - prePos)));
					i++;
					prePos = i;
				}
				i++;
				continue;
			}

			// Emits the text between the previous cut and the ampersand before handling the code.
			if (i - 1 > prePos)
			{
				arrResult.Add(new RichTextRun2(RunKind.Text, xFormat, strValue.Substring(prePos, i - 1 - prePos)));
			}

			if (bFormatCode)
			{
				// Font size is preset to the application's standard size so a new format has a
				// size even without a numeric code.
				if (xFormat == null || !bFormatOpen)
				{
					xFormat = new CellInfo3(wb.Application, null, false);
					xFormat.FontSize = wb.Application.StandardFontSize;
				}
				bFormatOpen = true;
			}

			char code = strValue[i];
			// The quoted code reads up to the next double quote, leaving i on it, so the text
			// resumes after the quote.
			if (code == '"')
			{
				i++;
				prePos = i;
				while (i < strValue.Length && strValue[i] != '"')
				{
					i++;
				}
				SetFontProperty(xFormat, strValue.Substring(prePos, i - prePos));
			}
			else if (code != '&')
			{
				switch (code)
				{
					case 'A':
						arrResult.Add(new RichTextRun2(RunKind.SheetName, xFormat, null));
						break;

					case 'B':
						xFormat.IsBold = true;
						break;

					case 'D':
						arrResult.Add(new RichTextRun2(RunKind.Date, xFormat, null));
						break;

					case 'E':
						xFormat.UnderlineStyle = ValueKind4.Double;
						break;

					case 'F':
						arrResult.Add(new RichTextRun2(RunKind.FileName, xFormat, null));
						break;

					case 'G':
						arrResult.Add(new RichTextRun2(RunKind.Picture, xFormat, null));
						break;

					case 'I':
						xFormat.IsItalic = true;
						break;

					case 'K':
						// parsing &KRRGGBB
						if (i + 6 < strValue.Length)
						{
							try
							{
								int red = Int32.Parse(strValue.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber);
								int green = Int32.Parse(strValue.Substring(i + 3, 2), System.Globalization.NumberStyles.HexNumber);
								int blue = Int32.Parse(strValue.Substring(i + 5, 2), System.Globalization.NumberStyles.HexNumber);
								xFormat.FontColor = Color.FromArgb(red, green, blue);
							}
							catch
							{
							}
							i += 6;
						}
						else
							throw new SpreadsheetException(ErrorCode.InvalidFormat, "fastrecord_IncorrectFormat");
						break;

					case 'N':
						arrResult.Add(new RichTextRun2(RunKind.PageCount, xFormat, null));
						break;

					case 'P':
						arrResult.Add(new RichTextRun2(RunKind.PageNumber, xFormat, null));
						break;

					case 'S':
						xFormat.IsStrikethrough = true;
						break;

					case 'T':
						arrResult.Add(new RichTextRun2(RunKind.Time, xFormat, null));
						break;

					case 'U':
						xFormat.UnderlineStyle = ValueKind4.Single;
						break;

					case 'X':
						xFormat.IsSuperscript = true;
						break;

					case 'Y':
						xFormat.IsSubscript = true;
						break;

					case 'Z':
						arrResult.Add(new RichTextRun2(RunKind.FilePath, xFormat, null));
						break;

					default:
						// Only digits 1 to 9 reach this branch, so it reads the whole run of
						// digits as the font size. The step back leaves i on the last digit for
						// the shared prePos update.
						prePos = i;
						i++;
						while (i < strValue.Length && Char.IsDigit(strValue[i]))
						{
							i++;
						}
						xFormat.FontSize = Int32.Parse(strValue.Substring(prePos, i - prePos));
						i--;
						break;
				}
			}

			// For "a&&b" the second ampersand becomes the start of the next run, giving Text runs
			// "a" and "&b".
			if (strValue[i] == '&')
				prePos = i;
			else
				prePos = i + 1;
			i++;
		}

		// Flushes any text remaining after the last code.
		if (i > prePos && prePos < strValue.Length)
		{
			arrResult.Add(new RichTextRun2(RunKind.Text, xFormat, strValue.Substring(prePos, i - prePos)));
		}

		return arrResult;
	}

	/// <summary>
	/// Text before the first comma becomes the font name. The space-separated words after it can
	/// switch bold or italic on, or switch both off. Without a comma the whole string is the font
	/// name.
	/// </summary>
	private static void SetFontProperty(CellInfo3 xFormat, string strValue)
	{
		{
			int pos = strValue.IndexOf(',');
			if (pos != -1)
			{
				xFormat.FontName = strValue.Substring(0, pos);
				strValue = strValue.Substring(pos + 1);
				string [] strSub = strValue.Split(' ');

				int i=0;
				while(i < strSub.Length)
				{
					string strTemp=strSub[i];
					if(strTemp==null)
					{
						i++;
						continue;
					}

					if(strTemp.Equals("B") || strTemp.Equals(""))
					{
						xFormat.IsBold=true;
					}
					else if(strTemp.Equals("I") || strTemp.Equals(""))
					{
						xFormat.IsItalic=true;
					}
					else if(strTemp.Equals("") || strTemp.Equals(""))
					{
						xFormat.IsItalic=false;
						xFormat.IsBold=false;
					}
					i++;
				}
			}
			else
			{
				xFormat.FontName = strValue;
			}
		}
	}
}
