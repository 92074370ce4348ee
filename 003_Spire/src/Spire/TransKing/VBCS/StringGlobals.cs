/*
 * Holds shared string constants used when building paths and code text, plus static helpers that
 * join a directory and file name with the platform separator, join strings with spaces or periods,
 * and test whether a string is a comma or an integer.
 */
using System;
using System.Windows.Forms;
namespace Spire.TransKing.VBCS
{
	public class StringGlobals
	{
		public const string GUID_BRACKET = @"B";
		public const string VB_SUB_DIR = "\\VB7";
		public const string CSHARP_SUB_DIR = "\\CSharp";
		// the separator of the system it runs on ("\\" on Windows), so that joined paths open under Mono too
		public static readonly string FOLDER_SEPARATOR_CHAR = System.IO.Path.DirectorySeparatorChar.ToString();
		public const string COMMA = ",";
		public const char DOUBLE_QUOTE = '"';
		public const string LPAREN = "(";
		public const string RPAREN = ")";
		public const string LBRACKET = "[";
		public const string RBRACKET = "]";
		public const char RPAREN_CHAR = ')';
		public const char SPACE_CHAR = ' ';
		public const string EMPTY_PARENS = "()";
		public const string DOUBLE_BRACKET = "[]";
		public const string OBJECT_TYPE = "System.Object";
		public const string PERIOD = ".";
		/// <summary>
		/// Only the directory is trimmed, and a separator is added only when it is missing, so "
		/// C:\src " with "a.vb" gives "C:\src\a.vb".
		/// </summary>
		public static string ConcatenateFolderAndFile(string InputDirectoryName, string InputFileName)
		{
			string tempRefParam = InputDirectoryName;
			string directoryPlusSlash = tempRefParam.Trim();
			if (!directoryPlusSlash.EndsWith(FOLDER_SEPARATOR_CHAR))
			{
				directoryPlusSlash += FOLDER_SEPARATOR_CHAR;
			}
			directoryPlusSlash += InputFileName;
			return directoryPlusSlash;
		}
		/// <summary>
		/// Works like ConcatenateFolderAndFile without the file name, so an empty directory returns
		/// just the separator.
		/// </summary>
		public static string EnsureCombining(string InputDirectoryName)
		{
			string tempRefParam2 = InputDirectoryName;
			string directoryPlusSlash = tempRefParam2.Trim();
			if (!directoryPlusSlash.EndsWith(FOLDER_SEPARATOR_CHAR))
			{
				directoryPlusSlash += FOLDER_SEPARATOR_CHAR;
			}
			return directoryPlusSlash;
		}
		public static string SpaceBetween(params string[] InputStrings)
		{
			return listOfStrings(SPACE_CHAR.ToString(), InputStrings);
		}
		/// <summary>
		/// The first string seeds the result and each later one is prefixed with the separator, so
		/// ("a","b","c") gives "a b c". At least one string is required, or indexing element 0
		/// throws.
		/// </summary>
		private static string listOfStrings(string separatorString, params string[] InputStrings)
		{
			string allStrings = InputStrings[0];
			for (int loopVariable = 1; loopVariable < InputStrings.Length; loopVariable++)
			{
				allStrings += separatorString + InputStrings[loopVariable];
			} //loopVariable
			return allStrings;
		}
		public static string PeriodsBetween(params string[] InputStrings)
		{
			return listOfStrings(PERIOD.ToString(), InputStrings);
		}
		/// <summary>
		/// Any exception from int.Parse, including a null input, is swallowed and gives false, so
		/// "-5" is true while "1.5" is false.
		/// </summary>
		public static bool IsDigitOrPart(string InputString)
		{
			bool IDOP = InputString == COMMA;
			if (!IDOP)
			{
				try
				{
					int tryInt = int.Parse(InputString);
					IDOP = true;
				}
				catch
				{

				}
			}
			return IDOP;
		}
	}

}
