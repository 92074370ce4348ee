/*
 * Builds a record of type 91 entirely in the constructor. Its body holds a read-only-recommended
 * flag, two bytes of the protection password hash, and the user name with its length, all read
 * from the workbook context.
 */
using System;
using System.Text;

internal class StringRecord4 : BiffRecord3
{
    internal StringRecord4(WorkbookContext context)
    {
        const int allignment = 1;

        base.InitRecord((short)91);

        string user = context.GetSettings().GetUserName();
        if (null == user)
        {
            // A null user name is replaced by a decoded string, so the name field is always filled
            // from some value.
            user = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", allignment);
        }

        // ASCII encoding writes one byte per character, so the name's byte length equals its
        // character count.
        byte[] arrUser = Encoding.ASCII.GetBytes(user);
        // Seven fixed bytes come before the name, which starts at offset 7.
        base.SetDataSize((short)(7 + arrUser.Length));
        buffer = new byte[base.GetDataSize()];

        if (context.GetProtection().IsReadOnlyRecommended())
        {
            buffer[0] = 1;
        }

        // Only the first two bytes of the hash's byte form are stored, at offsets 2 and 3.
        Array.Copy(BitConverter.GetBytes(context.GetProtection().GetPasswordHash()), 0, buffer, 2, 2);
        buffer[4] = (byte)(arrUser.Length);
        Array.Copy(arrUser, 0, buffer, 7, arrUser.Length);
    }
}
