/*
 * Formats the minute part of a date stored as an OLE Automation double and matches minute tokens
 * in a format string with one shared compiled regex. ApplyFormat converts the value with
 * DateTime.FromOADate and pads to two digits when the token text is longer than one character.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
namespace MellaRio.Core.FormatParser.FormatTokens
{
	internal class MinuteToken : FormatTokenBase
	{
		private const string DefaultMinuteFormat = "00";
		private static readonly Regex s_minuteRegex;

		public MinuteToken()
		{
		}
		public override int TryParse(string stringValue,int startIndex)
		{
			return TryParseRegex(s_minuteRegex, stringValue, startIndex);
		}

		public override string ApplyFormat(ref double value,bool hasForm,CultureInfo culture,FormatSection section)
		{
			DateTime dateTime = DateTime.FromOADate(value);
			int minute = dateTime.Minute;
			// For minute 7, a token of "mm" yields "07" and a single "m" yields "7".
			if (this.m_strFormat.Length > 1)
			{
				return minute.ToString("D2");
			}
			return minute.ToString();
		}

		public override string ApplyFormat(string stringValue,bool hasForm)
		{
			return string.Empty;
		}
		internal override TokenType TokenType
		{
			get
			{
				return TokenType.Minute;
			}
		}

		protected override void OnFormatChange()
		{
			base.OnFormatChange();
			m_strFormat = m_strFormat.ToLower();
		}
		static MinuteToken()
		{
			s_minuteRegex = new Regex("(?(1)((d|$).{0,2}d.{0,2}$))", RegexOptions.Compiled);
		}
	}
}
