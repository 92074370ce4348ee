/*
 * Builds byte-encoded formula data for a worksheet cell. WriteFormula picks a bounds pair from the
 * cell's expression list, then derives primary data from kfp, from the worksheet's mdl for text
 * starting with '=', or from EncodeValue, and hands it to kfb. Secondary data comes the same way
 * from kfh or kfk and goes to keu. EncodeValue dispatches on the cell kind to encoders that emit
 * tagged arrays: 0x1e plus a two-byte integer, 0x1F plus an eight-byte double, or 0x17 plus UTF-16
 * text. The encoders read the bounds fields, so they rely on WriteFormula having set them for the
 * current cell.
 */
using System;
using System.Text;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaDataWriter
{
    /// <summary>
    /// Start at 1048575 and 16383, are reset to those values by every WriteFormula call, and then
    /// lowered to the chosen CellBounds' Left and aees before being passed to mdl.
    /// </summary>
    private int maxRowIndex;
    private int maxColumnIndex;
    private Worksheet2 worksheet;
    /// <summary>
    /// Message for the FormulaException thrown on bad number or date input.
    /// </summary>
    private string errorMessage;

    internal FormulaDataWriter(Worksheet2 worksheet)
    {
        maxRowIndex = 65536 * 16 - 1;
        maxColumnIndex = 256 * 64 - 1;
        errorMessage = RecordTableEnumerator.b("", 0);
        this.worksheet = worksheet;
    }

    internal int MaxRowIndex
    {
        get { return maxRowIndex; }
    }

    internal int MaxColumnIndex
    {
        get { return maxColumnIndex; }
    }

    /// <summary>
    /// Returns without calling kfb or keu when kes() is true or the expression list holds no
    /// CellBounds.
    /// </summary>
    internal void WriteFormula(BoolValue cell)
    {
        byte[] formulaData = null;
        byte[] SharedFormulaData = null;
        object ob = null;
        CellBounds sa = null;
        int count = 0, index = 0;

        if (cell.kes())
            return;

        // Resetting is needed because the fields still hold the previous cell's values; without
        // it, any bounds whose Left is not below the old value would be ignored.
        maxRowIndex = 65536 * 16 - 1;
        maxColumnIndex = 256 * 64 - 1;

        count = 0;
        // Keeps the entry with the smallest Left, and the first one on ties: entries with Left 5
        // then 3 end with maxRowIndex 3. count includes every CellBounds, even those not taken,
        // and an entry with Left 1048575 or more leaves the defaults in place.
        for (index = 0; index < cell.kfn().Count; index++)   // process all expressions in formula
        {
            ob = cell.kfn()[index];

            if (ob is CellBounds)
            {
                sa = (CellBounds)ob;
                if (sa.Left < maxRowIndex)
                {
                    maxRowIndex = sa.Left;
                    maxColumnIndex = sa.aees;
                }
                count++;
            }
        }

        if (count == 0)
            return;

        if (cell.kew() != CellKind3.General)
        {
            // kfp wins over kfg. A Text cell whose kfg starts with '=' still goes to EncodeValue,
            // which sends it on to mdl through EncodeText.
            if ((cell.kfg() != null && cell.kfg() != "") || cell.kfp() != null)
            {
                if (cell.kfp() != null)
                {
                    formulaData = cell.kfp();
                }
                else if (cell.kew() != CellKind3.Text && cell.kfg()[0] == '=')
                {
                    formulaData = worksheet.loe().ten().mdl(cell.kfg(), MaxRowIndex, MaxColumnIndex, CalcOption.XlProcess, TextAlignment2.A1, true, false);
                }
                else
                {
                    formulaData = EncodeValue(cell, 1);
                }
                // This can receive null when EncodeValue meets a kind it has no case for.
                cell.kfb(formulaData);
            }
        }

        // Runs only for cells whose kind is none of Text, Formula or General, and only when ket is
        // None or Formula.
        if ((cell.ket() == ValueKind.None || cell.ket() == ValueKind.Formula) &&
             cell.kew() != CellKind3.Text && cell.kew() != CellKind3.Formula && cell.kew() != CellKind3.General)
        {
            // kfh takes precedence over kfk; when both are null, keu receives null.
            if (cell.kfh() != null)
            {
                SharedFormulaData = cell.kfh();
            }
            else if (cell.kfk() != null)
            {
                if (cell.kfk()[0] == '=')
                    SharedFormulaData = worksheet.loe().ten().mdl(cell.kfk(), MaxRowIndex, MaxColumnIndex, CalcOption.XlProcess, TextAlignment2.R1C1, true, false);
                else
                    SharedFormulaData = EncodeValue(cell, 2);
            }
            cell.keu(SharedFormulaData);
        }
    }

    private byte[] EncodeValue(BoolValue cell, int source)
    {
        string stringValue;
        CellKind3 type;

        if (source == 1)
            stringValue = cell.kfg();
        else
            stringValue = cell.kfk();

        // Null input, or input equal to the b("", 4) string, yields nine bytes with tag 43 and the
        // other eight left zero.
        if (stringValue == null || stringValue == RecordTableEnumerator.b("", 4))
        {
            byte[] abyte = new byte[9];
            abyte[0] = 43;
            return abyte;
        }

        if (stringValue == "")
            throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 4));

        type = cell.kew();

        // Kinds without a case fall through and return null.
        switch (type)
        {
            case CellKind3.Number:
            case CellKind3.Currency:
            case CellKind3.Percent:
                return EncodeNumber(stringValue);
            case CellKind3.Text:
                return EncodeText(stringValue);
            case CellKind3.Date:
                return EncodeDateTime(stringValue, false);
            case CellKind3.Time:
                return EncodeDateTime(stringValue, true);
        }

        return null;
    }

    private byte[] EncodeText(string value)
    {
        byte[] DefaultFormulaData;
        byte[] textBytes;

        if (value[0] == '=')
        {
            DefaultFormulaData = worksheet.loe().ten().mdl(value, MaxRowIndex,
                        MaxColumnIndex, CalcOption.XlProcess, TextAlignment2.A1, true, false);
            return DefaultFormulaData;
        }

        // For "ab" the result is seven bytes: 0x17, 2, 1, then the four UTF-16 little-endian
        // bytes. The count byte holds characters, not bytes. EncodeValue has already rejected
        // empty input, so value[0] exists.
        value = value.Replace(',', '\0');
        textBytes = Encoding.Unicode.GetBytes(value);
        DefaultFormulaData = new byte[3 + textBytes.Length];
        DefaultFormulaData[0] = 0x17;
        DefaultFormulaData[1] = (byte)(value.Length);
        DefaultFormulaData[2] = 1;
        Array.Copy(textBytes, 0, DefaultFormulaData, 3, textBytes.Length);
        return DefaultFormulaData;
    }

    private byte[] EncodeDateTime(string value, bool isTime)
    {
        byte[] formulaData = null;
        double st = 0;
        DateTime dt;
        int serial;

        if (value == null)
            return null;

        if (value.Length == 0)
            return null;

        if (value[0] == '=')
            return worksheet.loe().ten().mdl(value, MaxColumnIndex,
                    MaxColumnIndex, CalcOption.XlProcess, TextAlignment2.A1, true, false);

        try
        {
            // DateTime.Parse uses the current culture, and any exception in this block becomes
            // InvalidDateTime. For a time, 12:00:00 gives 43200 / 86400 = 0.5; for a date, the
            // serial comes from DateConverter.avgo.
            dt = DateTime.Parse(value);
            if (isTime == true)
                st = (double)(dt.Hour * 3600 + dt.Minute * 60 + dt.Second) / 86400.0;
            else
                st = DateConverter.avgo(dt, worksheet.loe().tdi().afok().zqz());

            // Whole values from 0 to 65535 take three bytes: for example, a serial of 45000
            // becomes 0x1e and its two bytes in the platform's byte order. Fractions, negatives
            // and larger values take 0x1F and the eight-byte double.
            if (!(Math.Abs(st - (int)st) < Double.Epsilon))
            {
                formulaData = new byte[9];
                formulaData[0] = 0x1F;
                Array.Copy(BitConverter.GetBytes(st), 0, formulaData, 1, 8);
            }
            else
            {
                serial = (int)st;
                if (serial >= 0 && serial <= (int)ushort.MaxValue)
                {
                    formulaData = new byte[3];
                    formulaData[0] = 0x1e;
                    Array.Copy(BitConverter.GetBytes((ushort)serial), 0, formulaData, 1, 2);
                }
                else
                {
                    formulaData = new byte[9];
                    formulaData[0] = 0x1F;
                    Array.Copy(BitConverter.GetBytes(st), 0, formulaData, 1, 8);
                }
            }
        }
        catch
        {
            throw new FormulaException(ErrorCode3.InvalidDateTime, this.errorMessage);
        }
        return formulaData;
    }

    private byte[] EncodeNumber(string value)
    {
        byte[] formulaData = null;
        double v = 0;
        int serial;

        if (value[0] == '=')
            return worksheet.loe().ten().mdl(value, MaxRowIndex,
                    MaxColumnIndex, CalcOption.XlProcess, TextAlignment2.R1C1, true, false);

        // Input must pass NameValidator.bbkf before it is parsed with the invariant culture, so
        // "2.5" is read the same in every locale.
        if (NameValidator.bbkf(value))
            v = double.Parse(value, CultureInfo.InvariantCulture);
        else
            throw new FormulaException(ErrorCode3.InvalidValue, errorMessage);

        // "7" gives 0x1e, 7, 0, while "2.5", "-3" and "70000" each give nine bytes.
        if (!(Math.Abs(v - (int)v) < Double.Epsilon))
        {
            formulaData = new byte[9];
            formulaData[0] = 0x1F;
            Array.Copy(BitConverter.GetBytes(v), 0, formulaData, 1, 8);
        }
        else
        {
            serial = (int)v;
            if (serial >= 0 && serial <= (int)ushort.MaxValue)
            {
                formulaData = new byte[3];
                formulaData[0] = 0x1e;
                Array.Copy(BitConverter.GetBytes((ushort)serial), 0, formulaData, 1, 2);
            }
            else
            {
                formulaData = new byte[9];
                formulaData[0] = 0x1F;
                Array.Copy(BitConverter.GetBytes(v), 0, formulaData, 1, 8);
            }
        }
        return formulaData;
    }
}
