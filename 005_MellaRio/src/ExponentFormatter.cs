/*
 * Converts a scientific-notation format section into .NET format strings and renders values with
 * them. Parsing copies the section into m_strMainFormat and records in m_iELength where the dot or
 * E falls. When that offset exceeds 1, a second format is built for values whose decimal exponent
 * magnitude is within it. Formatting picks one of the two formats, may splice in the separator,
 * and passes the text to the result section.
 */
using System;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExponentFormatter : FormatNode
{

	#region Fields

	private IFormatProvider m_provider;
	private string m_strMainFormat;
	/// <summary>
	/// Holds -1 until a dot or E is seen, then -n-2 for a dot at builder offset n. After the first
	/// E it holds n, or the E's own offset if no dot came first; for example "# ##0.0E+0" gives -7,
	/// then 5.
	/// </summary>
	private int m_iELength;
	private string m_strOutputFormatSeparator;
	private string m_strDotNetFormat;

	#endregion

	#region Constructors

	internal	ExponentFormatter(FormatContext parser, string formatSection):base(parser,formatSection)
	{
		Init (CultureProvider.adjm());
	}

	#endregion

	#region Methods

	protected override void __n5feceb66ffc86f38d952786c(char[] array, int startOffset, int endOffset)
	{
		//# ##0.0E+0
		int pos = 12;
		m_iELength = -1;
		StringBuilder strbuild = new StringBuilder(endOffset - startOffset + 1);
		igi(array, startOffset, endOffset, strbuild);
		m_strMainFormat = strbuild.ToString();

		// An offset of 0 or 1, or no E at all, leaves m_strDotNetFormat unset, so only the main
		// format is used.
		if (m_iELength <= 1)
		{
			return;
		}

		if (FormatState.aazo() <= -1)
		{
			m_strDotNetFormat =  RecordTableEnumerator.b(string.Empty, pos) + m_strMainFormat.Substring(m_strMainFormat.IndexOf('E'));
			return;
		}

		m_strDotNetFormat =  RecordTableEnumerator.b(string.Empty, pos) + m_strMainFormat.Substring(m_strMainFormat.IndexOf('.'));
	}

	protected override int __n5feceb66ffc86f38d952786c(char[] array, int startOffset, int endOffset, System.Text.StringBuilder builder)
	{
		char ch = array[startOffset];
		switch(ch)
		{
			case 'E':
			case 'e':
				// Only the first E is recorded; later ones go to the base parser.
				if(m_iELength >= 0)
				{
					startOffset = base.__n5feceb66ffc86f38d952786c(array, startOffset, endOffset, builder);
					break;
				}
				if(m_iELength != -1)
				{
					m_iELength = - m_iELength - 2;
				}
				else
				{
					m_iELength = builder.Length;
				}

				builder.Append('E');
				++startOffset;
				break;
			case '.':
				if(m_iELength == -1)
				{
					m_iELength = - builder.Length - 2;
				}
				startOffset = base.__n5feceb66ffc86f38d952786c(array, startOffset, endOffset, builder);
				break;
			default:
				startOffset = base.__n5feceb66ffc86f38d952786c(array, startOffset, endOffset, builder);
				break;
		}

		return startOffset;
	}

	protected override double __n5feceb66ffc86f38d952786c(double fValue)
	{
		// Zero skips the rounding call.
		if (fValue == 0)
		{
			return 0;
		}
		return NumberRounder.yht(fValue, FormatState.aazn());
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatContext2 obj, double val, FormatResult3 section)
	{
		string strResult = null;
		if (m_iELength > 1 && val != 0)
		{
			// For example, 12345 gives 4, which is within an offset of 5, so m_strDotNetFormat is
			// used.
			int pos = (int)Math.Log10(Math.Abs(val));
			if (Math.Abs(pos) <= m_iELength)
			{
				strResult = val.ToString(m_strDotNetFormat, m_provider);
			}
		}
		if(strResult == null)
		{
			strResult = val.ToString(m_strMainFormat, m_provider);
		}
		// The separator goes before the E when an E was parsed, otherwise at the end.
		if(FormatState.aazo() > -1 && strResult.IndexOf(m_strOutputFormatSeparator) < 0)
		{
			if( m_iELength <= -1 )
			{
				strResult = strResult + m_strOutputFormatSeparator;
			}
			else
			{
				int pos = strResult.IndexOf('E');
				strResult = strResult.Substring(0, pos) + m_strOutputFormatSeparator + strResult.Substring(pos);
			}
		}
		section.adiv(ErrorCode.Xl_text, strResult);
	}

	public override void Configure(FormatInfo formatInfo)
	{
		Init(formatInfo);
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Must run before formatting, because formatting reads m_provider and
	/// m_strOutputFormatSeparator.
	/// </summary>
	private void Init(FormatInfo formatInfo)
	{
		m_provider = formatInfo.mns();
		m_strOutputFormatSeparator = formatInfo.mnx().ahue();
	}

	#endregion
}
