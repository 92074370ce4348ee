/*
 * Builds the body of record type 35 from a SheetReference. A built-in reference stores a one-byte
 * code, and any other reference stores its encoded name; optional formula bytes follow. Write
 * allocates m_data itself, so it must run before the data is read.
 */
using System;

/// <summary>
/// Builds the record data for an external name.
/// </summary>
internal class FlagsPacket : PacketBase
{
    #region Constructor

    internal FlagsPacket()
    {
        ResetTypeID((short)35);
    }

    #endregion

    #region Methods

    internal void Write(SheetReference reference)
    {
        byte[] nameData = null;
        if (reference.IsBuiltIn)
        {
            byte[] code = new byte[1];
            code[0] = (byte)reference.BuiltInCode;
            nameData = code;
        }
        else
        {
            nameData = NameValidator.Encode(reference.Name);
        }

        // The size is 8 header bytes plus the name bytes plus any formula bytes; for example, a
        // 3-byte name with a 5-byte formula gives 8 + 3 + 5 = 16.
        setValueSize((short)(8 + nameData.Length));
        if (reference.FormulaData != null)
            setValueSize((short)(getValueSize() + (short)reference.FormulaData.Length));

        m_data = new byte[getValueSize()];
        Array.Copy(BitConverter.GetBytes(reference.Options), 0, m_data, 0, 2);
        Array.Copy(BitConverter.GetBytes(reference.Index), 0, m_data, 2, 4);
        if (reference.IsBuiltIn)
        {
            // A built-in reference records a length of 1, matching its single code byte.
            m_data[6] = 1;
        }
        else
        {
            m_data[6] = (byte)reference.Name.Length;
            // The flag is 0 when the encoded byte count equals the character count and 1
            // otherwise, so a reader can tell how wide the name characters are.
            m_data[7] = (byte)(nameData.Length == reference.Name.Length ? 0 : 1);
        }

        Array.Copy(nameData, 0, m_data, 8, nameData.Length);
        if (reference.FormulaData != null)
            Array.Copy(reference.FormulaData, 0, m_data, 8 + nameData.Length, reference.FormulaData.Length);
    }

    #endregion
}
