/*
 * A drawing group container record built on the shared container base. It can be created empty for
 * a parent, or parsed from a byte buffer at an offset, optionally with a parse context.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Represent office art drawing group's header containter
/// </summary>
[CLSCompliant(false)]
[ClientTextboxAttribute(MsoRecords.msofbtDggContainer)]
internal class DrawingGroupContainer : DrawingContainer
{
    #region Constructors
    public DrawingGroupContainer(MsoRecord parent)
        : base(parent)
    {
        // Only the empty-record constructor sets Version to 15; the parsing constructors do not
        // set it here.
        this.Version = 15;
    }

    public DrawingGroupContainer(MsoRecord parent, byte[] data, int iOffset)
        : base(parent, data, iOffset)
    {
       
    }

    public DrawingGroupContainer(MsoRecord parent, byte[] data, int iOffset, ParseContext2 records_parts)
        : base(parent, data, iOffset, records_parts)
    {
      
    }
    #endregion

}
