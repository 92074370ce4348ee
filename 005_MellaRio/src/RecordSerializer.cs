/*
 * Moves record data from a reader into a container and a table. It first fills a RecordBlock3 from
 * all three, then removes a named key from the container. If the reader holds a particular named
 * record, that record is written to the table as its title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal partial class RecordSerializer
{
    internal static void WriteRecord(RecordContainer container, RecordTable3 table, RecordReader3 reader)
    {
        NamedItem record;

        // A null container ends the call before the table or reader is touched.
        if (container == null)
        {
            return;
        }

        RecordBlock3 data = new RecordBlock3();
        data.anbo(container.lxv(), table, reader);

        container.lxv().Remove("\x0aff");
        container.lxv().Remove("\x0aff");

        if (reader.Contains("\x0affd"))
        {
            record = reader.__n5feceb66ffc86f38d952786c("\x0affd");
            byte[] name = record.mfe() as byte[];
            // Values that are not byte arrays are written through ToString. Byte arrays are
            // decoded as UTF-16 with their final two bytes left out.
            if (name == null)
            {
                table.WriteTitle(record.ToString());
            }
            else
            {
                table.WriteTitle(Encoding.Unicode.GetString(name, 0, name.Length - 2));
            }

            reader.RemoveByName("\x0aff");
        }
    }
}
