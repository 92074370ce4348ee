using system = System;
using spire = Spire.Presentation;
using System.IO;

/// <summary>
/// Helper class to process binary files
/// </summary>
internal partial class BinaryReaderHelper
{
    /// <summary>
    /// class constructor
    /// </summary>
    private BinaryReaderHelper()
    {
    }

    #region Bytes to numeric types

    /// <summary>
    /// Method used to convert bytes to Int16 value
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <param name="readfrom">Read from byte index</param>
    /// <returns>Int16</returns>
    public static system::Int16 ToInt16(system::Byte[] targetBuffer, system::Int32 readfrom)
    {
        return (system::Int16)BytesToValue(targetBuffer, readfrom, 2);
    }

    /// <summary>
    /// Method used to convert bytes to UInt16 value
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <param name="readfrom">Read from byte index</param>
    /// <returns>UInt16 value</returns>
    public static system::Int32 ToUInt16(system::Byte[] targetBuffer, system::Int32 readfrom)
    {
        system::Int16 signedNumber = (system::Int16)BytesToValue(targetBuffer, readfrom, 2);
        system::UInt16 unsignedShort = (system::UInt16)signedNumber;
        return unsignedShort;
    }

    /// <summary>
    /// Reads one dimension array of Int16 from buffer
    /// </summary>
    /// <param name="targetBuffer">buffer to read bytes from</param>
    /// <param name="readFrom">read bytes from offset</param>
    /// <param name="length">count of items to read</param>
    /// <returns>array of Int16</returns>
    public static system::Int16[] ToInt16Array(system::Byte[] targetBuffer, system::Int32 readFrom,
        system::Int32 length)
    {
        system::Int16[] ArrToReturn = new system::Int16[length];
        for (system::Int32 i = 0; i < length; i++)
        {
            ArrToReturn[i] = ToInt16(targetBuffer, readFrom + sizeof(system::Int16) + (i * sizeof(system::Int16)));
        }

        return ArrToReturn;
    }

    /// <summary>
    /// Reads one dimension array of Int16 from buffer by taking length value from start of targetBuffer
    /// </summary>
    /// <param name="targetBuffer">bytes to read from</param>
    /// <param name="readFrom">read from this index</param>
    /// <returns> one dimension array filled with Int16 values</returns>
    public static system::Int16[] ToInt16Array(system::Byte[] targetBuffer, system::Int32 readFrom)
    {
        system::Int16 length = (system::Int16)BytesToValue(targetBuffer, readFrom, sizeof(system::Int16));
        return ToInt16Array(targetBuffer, readFrom, length);
    }

    /// <summary>
    /// Method used to convert bytes to Int16 value by taking bytes from beginning of targetBuffer
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <returns>Int16</returns>
    public static system::Int16 ToInt16(system::Byte[] targetBuffer)
    {
        return ToInt16(targetBuffer, 0);
    }

    /// <summary>
    /// Method used to convert bytes to UInt16 value by taking bytes from beginning of targetBuffer
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <returns>UInt16 value</returns>
    public static system::Int32 ToUInt16(system::Byte[] targetBuffer)
    {
        return ToUInt16(targetBuffer, 0);
    }

    /// <summary>
    /// Method used to convert bytes to Int32 value
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <param name="readfrom">Read from byte index</param>
    /// <returns>Int32 value</returns>
    public static system::Int32 ToInt32(system::Byte[] targetBuffer, system::Int32 readfrom)
    {
        system::Int32 number = (system::Int32)BytesToValue(targetBuffer, readfrom, 4);
        return number;
    }

    /// <summary>
    /// Method used to convert bytes to Int32 value by taking bytes from beginning of targetBuffer
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <returns>Int32 value</returns>
    public static system::Int32 ToInt32(system::Byte[] targetBuffer)
    {
        return ToInt32(targetBuffer, 0);
    }

    /// <summary>
    /// Method used to convert bytes to UInt32 value
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <param name="readfrom">Read from byte index</param>
    /// <returns>UInt32 value</returns>
    public static system::Int64 ToUInt32(system::Byte[] targetBuffer, system::Int32 readfrom)
    {
        system::Int32 number = (system::Int32)BytesToValue(targetBuffer, readfrom, 4);
        system::UInt32 returnValue = (system::UInt32)number;//Fills 32 bits of UInt32
        return returnValue;
    }

    /// <summary>
    /// Method used to convert bytes to UInt32 value by taking bytes from beginning of targetBuffer
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <returns>UInt32 value</returns>
    public static system::Int64 ToUInt32(system::Byte[] targetBuffer)
    {
        return ToUInt32(targetBuffer, 0);
    }

    /// <summary>
    /// Method used to convert bytes to Int64 value
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <param name="readfrom">Read from byte index</param>
    /// <returns>Int64 value</returns>
    public static system::Int64 ToInt64(system::Byte[] targetBuffer, system::Int32 readfrom)
    {
        system::Int64 number = BytesToValue(targetBuffer, readfrom, 8);
        return number;
    }

    /// <summary>
    /// Method used to convert bytes to Int64 value by taking bytes from beginning of targetBuffer
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <returns>Int64 value</returns>
    public static system::Int64 ToInt64(system::Byte[] targetBuffer)
    {
        return ToInt64(targetBuffer, 0);
    }

    #endregion

    #region Numeric types to bytes

    /// <summary>
    /// Method used to convert Int16 value to bytes
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int16 value</param>
    /// <param name="writeFrom">Write starting from this index</param>
    /// <param name="value">Int16 value to convert to bytes</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int32 writeFrom, system::Int16 value)
    {
        ValueToBytes(targetBuffer, writeFrom, value, sizeof(system::Int16));
    }

    /// <summary>
    /// Method used to write the lowest byte of a value
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write byte value</param>
    /// <param name="writeFrom">Write starting from this index</param>
    /// <param name="value">value whose lowest byte is written</param>
    public static void FillByte(system::Byte[] targetBuffer, system::Int32 writeFrom, system::Int16 value)
    {
        ValueToBytes(targetBuffer, writeFrom, (system::Int64)value, sizeof(system::Byte));
    }

    /// <summary>
    /// Method used to write Int32 value as two bytes
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write the value</param>
    /// <param name="writeTo">Write from this index</param>
    /// <param name="value">value to write as two bytes</param>
    public static void FillUInt16(system::Byte[] targetBuffer, system::Int32 writeTo, system::Int32 value)
    {
        ValueToBytes(targetBuffer, writeTo, (system::Int64)value, sizeof(system::UInt16));
    }

    /// <summary>
    /// Method used to write one dimension array of Int16 preceded by its length
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write the values</param>
    /// <param name="writeTo">Write from this index</param>
    /// <param name="values">values to write</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int32 writeTo, system::Int16[] values)
    {
        ValueToBytes(targetBuffer, writeTo, (system::Int64)values.Length, sizeof(system::Int16));
        for (system::Int32 i = 0; i < values.Length; i++)
        {
            ValueToBytes(targetBuffer, writeTo + sizeof(system::Int16) + (i * sizeof(system::Int16)),
                (system::Int64)values[i], sizeof(system::Int16));
        }
    }

    /// <summary>
    /// Method used to convert Int16 value to bytes starting writing from 0 index of target array
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int16 value</param>
    /// <param name="value">Int16 value to convert to bytes</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int16 value)
    {
        FillBytes(targetBuffer, 0, value);
    }

    /// <summary>
    /// Method used to convert Int32 value to bytes
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int32 value</param>
    /// <param name="writeTo">Write from this index</param>
    /// <param name="value">Int32 value to write as bytes</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int32 writeTo, system::Int32 value)
    {
        ValueToBytes(targetBuffer, writeTo, value, sizeof(system::Int32));
    }

    /// <summary>
    /// Method used to convert Int32 value to bytes starting writing from 0 index of target buffer
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int32 value</param>
    /// <param name="value">Int32 value to write as bytes</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int32 value)
    {
        FillBytes(targetBuffer, 0, value);
    }

    /// <summary>
    /// Method used to write UInt32 value starting writing from 0 index of target buffer
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write the value</param>
    /// <param name="value">value to write as four bytes</param>
    public static void FillUInt32(system::Byte[] targetBuffer, system::Int64 value)
    {
        FillUInt32(targetBuffer, 0, value);
    }

    /// <summary>
    /// Method used to write UInt32 value as four bytes
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write the value</param>
    /// <param name="writeTo">Write from this index</param>
    /// <param name="value">value to write as four bytes</param>
    public static void FillUInt32(system::Byte[] targetBuffer, system::Int32 writeTo, system::Int64 value)
    {
        ValueToBytes(targetBuffer, writeTo, value, sizeof(system::UInt32));
    }

    /// <summary>
    /// Method used to convert Int64 value to bytes
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int64 value</param>
    /// <param name="writeTo">Write from this index</param>
    /// <param name="value">Int64 value to write as bytes</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int32 writeTo, system::Int64 value)
    {
        ValueToBytes(targetBuffer, writeTo, (system::Int64)value, sizeof(system::Int64));
    }

    /// <summary>
    /// Method used to convert Int64 value to bytes starting writing from 0 index of target array
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int64 value</param>
    /// <param name="value">Int64 value to write as bytes</param>
    public static void FillBytes(system::Byte[] targetBuffer, system::Int64 value)
    {
        FillBytes(targetBuffer, 0, value);
    }

    #endregion Numeric types to bytes

    #region Reading bytes from stream

    /// <summary>
    /// Method used to read Int16 value from buffer and move stream pointer 2 bytes next
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <returns>integer read from file</returns>
    public static system::Int16 ReadInt16(Stream stream)
    {
        return ToInt16(ReadBytes(stream, 2));
    }

    /// <summary>
    /// Method used to save Int16 value to buffer and move stream pointer 2 bytes next
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <param name="value">integer to save to file</param>
    public static void WriteInt16(Stream stream, system::Int16 value)
    {
        byte[] buf = new byte[2];
        FillBytes(buf, 0, (short)value);
        stream.Write(buf, 0, buf.Length);
    }

    /// <summary>
    /// Method used to read Int32 value from buffer and move stream pointer 4 bytes next
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <returns>integer read from file</returns>
    public static system::Int32 ReadInt32(Stream stream)
    {
        return ToInt32(ReadBytes(stream, 4));
    }

    /// <summary>
    /// Method used to save Int32 value to buffer and move stream pointer 4 bytes next
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <param name="value">integer to save to file</param>
    public static void WriteInt32(Stream stream, system::Int32 value)
    {
        byte[] buf = new byte[4];
        FillBytes(buf, 0, (int)value);
        stream.Write(buf, 0, buf.Length);
    }

    /// <summary>
    /// Method used to read Int64 value from buffer and move stream pointer 8 bytes next
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <returns>integer read from file</returns>
    public static system::Int64 ReadInt64(Stream stream)
    {
        return ToInt64(ReadBytes(stream, 8));
    }

    /// <summary>
    /// Method used to save Int64 value to buffer and move stream pointer 8 bytes next
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <param name="value">integer to save to file</param>
    public static void WriteInt64(Stream stream, system::Int64 value)
    {
        byte[] buf = new byte[8];
        FillBytes(buf, 0, value);
        stream.Write(buf, 0, buf.Length);
    }

    /// <summary>
    /// Method used to read byte array from stream and move stream pointer
    /// </summary>
    /// <param name="stream">stream to read</param>
    /// <param name="length">number of bytes to read</param>
    /// <returns>bytes read from file as array</returns>
    public static system::Byte[] ReadBytes(Stream stream, system::Int32 length)
    {
        byte[] result;
        result = new byte[length];
        system::Int32 bytesRead = stream.Read(result, 0, result.Length);
        if (bytesRead == -1)
        {
            system::Array.Clear(result, 0, length);
            return result;
        }
        if (bytesRead != length)
        {
            throw new IncompleteReadException();
        }

        return result;
    }
    #endregion

    /// <summary>
    /// Method used to convert bytes from Int64 value to bytes.
    /// </summary>
    /// <param name="targetBuffer">An array of bytes where to write int64 value</param>
    /// <param name="writeTo">Write from this index</param>
    /// <param name="value">Int64 value to write as bytes</param>
    /// <param name="length">length of bytes to write</param>
    private static void ValueToBytes(system::Byte[] targetBuffer, system::Int32 writeTo, system::Int64 value,
        system::Int32 length)
    {
        system::Int32 targetEndPosition = length + writeTo;
        system::Int64 Value = value;
        for (int i = writeTo; i < targetEndPosition; i++)
        {
            targetBuffer[i] = (system::Byte)(Value & 0xFF);
            Value >>= 0x08;
        }
    }

    /// <summary>
    /// Method used to convert bytes to number
    /// </summary>
    /// <param name="targetBuffer">Buffer containing bytes</param>
    /// <param name="readfrom">Read from byte index</param>
    /// <param name="length">length of bytes to read</param>
    /// <returns>Int64 value</returns>
    private static system::Int64 BytesToValue(system::Byte[] targetBuffer, system::Int32 readfrom,
        system::Int32 length)
    {
        system::Int64 number = 0;
        system::Int32 startIndex = length + readfrom - 1;
        for (system::Int32 i = readfrom; i <= startIndex; i++)
        {
            number <<= 0x08;
            number |= ((byte)(0xFF & targetBuffer[startIndex - (i - readfrom)]));

        }

        return number;
    }

    /// <summary>
    /// Converts byte value to its unsigned value
    /// </summary>
    /// <param name="number">byte value to convert to unsigned form</param>
    /// <returns>unsigned integer value extended 128 if number was less than zero</returns>
    public static system::Int32 ConvertToUnsigned(system::Byte number)
    {
        if ((number & 0x80) != 0)
        {
            return (number & 0x7F) + 128;
        }

        return number;
    }

    #region Read int32 from bytes in "ToUnsignedworld" 


    /// <summary>
    /// Method used to read Int32 variable from buffer and read its unsigned world value
    /// </summary>
    /// <param name="buffer">buffer to read value from</param>
    /// <param name="readFrom">byte index to read int value from</param>
    /// <returns>integer value read from buffer and converted to unsigned mode</returns>
    public static system::Int32 ReadUInt16(system::Byte[] buffer, system::Int32 readFrom)
    {
        return (system::Int32)BytesToValue(buffer, readFrom, 2);
    }

    /// <summary>
    /// Method used to read Int32 variable from buffer and read its unsigned world value
    /// </summary>
    /// <param name="buffer">buffer to read value from</param>
    /// <returns>integer value read from buffer and converted to unsigned mode</returns>
    public static system::Int32 ReadUInt16(system::Byte[] buffer)
    {
        return ReadUInt16(buffer, 0);
    }

    /// <summary>
    /// Copies a buffer to a new buffer
    /// </summary>
    /// <param name="bytes">buffer to copy bytes from</param>
    /// <param name="startIndex">index of byte to start copying from</param>
    /// <param name="howMany">count of bytes to copy</param>
    /// <returns>copied buffer</returns>
    public static system::Byte[] CopyBuffer(system::Byte[] bytes, system::Int32 startIndex, system::Int32 howMany)
    {
        byte[] targetBuffer = new byte[howMany];
        system::Array.Copy(bytes, startIndex, targetBuffer, 0, howMany);
        return targetBuffer;

    }

    /// <summary>
    /// Reads a single byte from a buffer
    /// </summary>
    /// <param name="bytes">buffer to read the byte from</param>
    /// <param name="startIndex">index of the byte to read</param>
    /// <returns>byte read</returns>
    public static system::Byte ReadByte(system::Byte[] bytes, system::Int32 startIndex)
    {
        byte[] buf = BinaryReaderHelper.CopyBuffer(bytes, startIndex, 1);
        return buf[0];
    }


    #endregion

    /// <summary>
    /// Convert ushort to double, eg 0x18000 to 1.5
    /// </summary>
    /// <param name="number">number to convert</param>
    /// <returns></returns>
    public static double Float16Dot16ToDouble(uint number)
    {
        double returnValue = ((number & 0xFFFF) / (double)0xFFFF);
        ushort leftpart = (ushort)(number >> 0x10);
        if ((leftpart & 0x8000) != 0)
        {
            double tempDouble = leftpart - 0x10000;
            returnValue = tempDouble + returnValue;
        }
        else
        {
            returnValue += leftpart;
        }

        return returnValue;
    }

    /// <summary>
    /// Convert a double to a 16.16 fixed point value
    /// </summary>
    /// <param name="number">number to convert</param>
    /// <returns></returns>
    public static uint ConvertDoubleToFloatpoint16Dot16(double number)
    {
        uint returnValue;
        if (!(number < 0))
        {
            double truncated = system::Math.Floor(number);
            returnValue = ((uint)truncated) << 0x10;
            returnValue |= ((uint)((number - truncated) * 0xFFFF) & 0xFFFF);
        }
        else
        {
            double truncated = system::Math.Floor(number);
            short truncatedShort = (short)truncated;
            returnValue = (uint)((0x10000 + truncatedShort) << 0x10);
            returnValue |=
                ((uint)((1 - system::Math.Abs(number) + (system::Math.Abs(truncated) - 1)) * 0xFFFF) & 0xFFFF);
        }

        return returnValue;
    }

    /// <summary>
    /// Convert card to card fixed, 512 to 64.0
    /// </summary>
    /// <param name="number">number to convert</param>
    /// <returns></returns>
    public static double ConvertCardToCardFixed(double number)
    {
        return number / 8d;
    }
}
