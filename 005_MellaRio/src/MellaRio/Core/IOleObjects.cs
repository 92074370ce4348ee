using System;
using System.Collections.Generic;
using MellaRio.Core;
using System.Drawing;
using MellaRio.Core.Interface;

namespace MellaRio.Core
{
	/// <summary>
	/// IOleObjects interface.
	/// </summary>
	[CLSCompliant(false)]
    public interface IOleObjects : IList<IOleObject>
	{
        #region Methods
		/// <summary>
		/// Adds new OleObject from existing file.
		/// </summary>
		IOleObject Add(string fileName, Image image, OleLinkType linkType);
        #endregion
	}
}
