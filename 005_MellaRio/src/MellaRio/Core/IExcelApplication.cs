using System;


namespace MellaRio.Core
{
    /// <summary>
    /// IExcelApplication interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IExcelApplication
    {
        #region Properties
        #region Public
		/// <summary>
		/// Gets the parent.
		/// </summary>
		object Parent { get; }
		#endregion
		#endregion
	}
}
