using System;
using System.Collections;
using System.Collections.Generic;

namespace MellaRio.Core
{
    /// <summary>
    /// IListObjects interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IListObjects : IEnumerable, IList<IListObject>
    {
        #region Methods
        #region Public
		/// <summary>
		/// Creates new list object in the current worksheet.
		/// </summary>
		IListObject Create(string name, IXLSRange range);
		#endregion
	  #endregion
	}
}
