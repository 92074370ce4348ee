/*
 * Reads a stream of typed records from the value channel until an end record arrives. String
 * records fill a list, and cell records attach one of those strings, chosen by index, to a
 * worksheet cell. A later record then processes its payload against the most recently chosen cell.
 */
using System;
using System.Collections;

internal class CommandRunner
{
    private SessionContext session;
    private Workbook2 workbook;
    private KeyProvider keyProvider;
    private ValueChannel channel;
    private int recordType;
    private byte[] data;
    private int skipLength;
    /// <summary>
    /// Built once in the constructor and never cleared, so strings gathered in earlier
    /// ExecuteCommands calls stay addressable by index.
    /// </summary>
    private ArrayList strings;
    private ReaderContext reader;
    private Worksheet2 worksheet;
    internal CommandRunner(SessionContext A_0)
    {
        this.session = A_0;
        this.workbook = A_0.ggz;
        this.keyProvider = A_0.gha;
        this.strings = new ArrayList();
    }
    internal void ExecuteCommands(ReaderContext A_0, ValueChannel A_1)
    {
        this.channel = A_1;
        this.reader = A_0;
        this.worksheet = A_0.gma;
        PageHandle loc1 = null;
        int loc2 = 0;
        int loc4 = 0;
        int loc5 = 0;
        CellRange2 loc6 = null;
        string loc8 = null;
        while (true)
        {
            this.recordType = this.channel.stc();
            loc2 = this.recordType;
            switch (loc2)
            {
                // Returns after passing 1 to the channel.
                case 629:
                    this.channel.stc((long)1);
                    return;
                case 632:
                    this.data = this.session.ghd(this.channel);
                    loc8 = PacketCodec.aslg(this.data, 0);
                    this.strings.Add(loc8);
                    break;
                case 635:
                    this.data = this.session.ghd(this.channel);
                    loc4 = BitConverter.ToInt32(this.data, 0);
                    loc6 = PacketCodec.asld(this.data, 4);
                    loc5 = this.worksheet.jvb().mkb(loc6.FirstColumn, loc6.FirstRow);
                    loc1 = this.worksheet.jvb().mjz(loc5);
                    // Ignores indexes outside the list: with three strings stored, 3 or -1 leaves
                    // the cell unchanged.
                    if (loc4 < this.strings.Count && loc4 >= 0)
                    {
                        loc1.rml((string)this.strings[loc4]);
                    }
                    break;
                case 637:
                    this.data = this.session.ghd(this.channel);
                    // Acts on the cell resolved by the latest 635 record in this call.
                    PacketCodec.aslc(this.workbook.aday(), this.keyProvider.avtt(), loc1.rmn(), this.data, 0);
                    break;
                default:
                    // Unrecognised records are skipped: their length is read and then passed to
                    // stc.
                    this.skipLength = this.channel.std();
                    this.channel.stc((long)this.skipLength);
                    break;
            }
        }
    }
}
