/*
 * Adds no members of its own to ExtFormatCollection; its internal constructor hands both arguments
 * straight to the base constructor.
 */
using Spire.License;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using System.Drawing.Imaging;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;


class ConvertedRecord : ExtFormatCollection{

    #region Constructors

    internal ConvertedRecord(ErrorContext dg, object spT):base(dg, spT) { }


    #endregion
}
