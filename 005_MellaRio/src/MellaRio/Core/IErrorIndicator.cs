using System;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents cell errors which are ignored.
    /// </summary>
    [CLSCompliant(false)]
    public interface IErrorIndicator
	{
		#region Properties
		#region Public
        /// <summary>
        /// Sets cell errors which will be ignored.
        /// </summary>
        IgnoreErrorType IgnoreOptions { get; set; }
		#endregion
		#endregion
	}
}
