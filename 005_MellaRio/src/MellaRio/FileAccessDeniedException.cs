/*
 * Internal serializable exception for denied file access, built from a caller's message and an
 * inner exception.
 */
#pragma warning disable 1591
using System;

namespace MellaRio
{
	[Serializable]
	internal class FileAccessDeniedException : ApplicationException
	{
		private const string AccessDeniedMessage = "File Access denied, file has been opened.";

		/// <summary>
		/// Repeats the fixed message with one placeholder appended.
		/// </summary>
		private const string AccessDeniedMessageFormat = "File Access denied, file has been opened. {0}.";

		/// <summary>
		/// Passes both arguments unchanged to ApplicationException.
		/// </summary>
		public FileAccessDeniedException(string message, Exception inner_exception) : base(message, inner_exception)
		{
		}

	}

}
