/*
 * Internal serializable exception whose constructors all forward to ApplicationException.
 */
#pragma warning disable 1591
using System;

namespace MellaRio
{

	[Serializable]
	internal partial class AppFailureException : ApplicationException
	{

		/// <summary>
		/// Chains to the message constructor with an empty string.
		/// </summary>
		public AppFailureException() : this("")
		{
		}

		public AppFailureException(string message) : base(message)
		{
		}

		public AppFailureException(string message, Exception inner_exception) : base(message, inner_exception)
		{
		}
	}

}
