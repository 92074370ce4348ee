/// <summary>
/// Builds a formula decoder and a secondary writer over one sheet context. On each encode call it
/// hands the bytes to one of the two, chosen by a flag read from the context at call time.
/// </summary>
internal class EncodingRouter
{
    private FormulaDecoder2 formulaDecoder;

    private SecondaryWriter secondaryWriter;

    private SheetContext3 context;

    internal EncodingRouter(SheetContext3 sheetContext)
    {
        context = sheetContext;
        formulaDecoder = new FormulaDecoder2(sheetContext);
        secondaryWriter = new SecondaryWriter(sheetContext);
    }

    /// <summary>
    /// Sets the same switch on both back ends so they stay in step whichever one handles a call.
    /// </summary>
    internal void SetWriterMode(bool enabled)
    {
        formulaDecoder.isEnabled = enabled;
        secondaryWriter.mam = enabled;
    }

    internal string Encode(int kind, byte[] data, int offset, int length, bool option)
    {
        // Omitting the index passes -1 to the full overload.
        return Encode(kind, -1, data, offset, length, option);
    }

    internal string Encode(int kind, int index, byte[] data, int offset, int length, bool option)
    {
        if (context.tby().afog())
        {
            return secondaryWriter.maq(kind, index, data, offset, length, option);
        }
        return formulaDecoder.DecompileFormula(kind, index, data, offset, length, option);
    }
}
