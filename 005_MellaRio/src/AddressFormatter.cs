using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class AddressFormatter
{
    private const long CompoundFileSignature = -2226271756974174256L;
    private const long ZipSignature = 67324752L;
    private const long PdfSignature = 1178882085L;
    private const long BiffSignature = 526345L;

    private static string sourceName;
    private static string targetName;
    private static string tag;

    public static string GetConfigValue()
    {
        return ConfigSource.mpp();
    }

    public static bool CheckFileFormat(string path)
    {
        FileStream stream = File.OpenRead(path);
        bool result;
        try
        {
            result = HasRecognizedHeader(stream);
        }
        finally
        {
            stream.Close();
        }
        return result;
    }

    public static bool HasRecognizedHeader(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        long signature = reader.ReadInt64();
        stream.Seek(-8, SeekOrigin.Current);
        if (signature != CompoundFileSignature)
            return false;

        PackageReader package = new PackageReader(stream);
        KeyedStore storage = package.kcp().tzd("6");
        if (storage == null)
            return false;
        KeyedStore inner = storage.tzd("WordDocument");
        if (inner == null)
            return false;

        IList keys = inner.GetKeyList();
        IEnumerator enumerator = keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string key = (string)enumerator.Current;
            if (key.ToUpper().IndexOf("PAYLOAD") != -1)
                return true;
        }
        return false;
    }

    public static void ParseCellReference(string reference, out int row, out int column)
    {
        if (reference == null)
            throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 16));

        column = 0;
        int position = 0;
        while (position < reference.Length)
        {
            int letter = reference[position] | 32;
            if (letter < 97 || letter > 122)
                break;
            column = column * 26 + letter - 97 + 1;
            position++;
        }
        if (position == 0)
            throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 16));
        if (position == reference.Length)
            throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 16));

        column = column - 1;
        row = 0;
        while (position < reference.Length)
        {
            int digit = reference[position];
            if (digit < 48 || digit > 57)
                break;
            row = row * 10 + reference[position] - 48;
            position++;
        }
        if (position != reference.Length)
            throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 16));
        if (row == 0)
            throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 16));

        row = row - 1;
        if (row > 1048575 || column > 16383)
            throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 16));
    }

    public static string FormatCellReference(int row, int column)
    {
        AreaFormatter.ayhn(row, column);
        row++;
        return ColumnIndexToLetters(column) + row;
    }

    public static string ColumnIndexToLetters(int column)
    {
        if (column < 0)
            throw new ArgumentOutOfRangeException();
        if (column > 16383)
            throw new ArgumentOutOfRangeException();

        string result = ((char)(column % 26 + 65)).ToString();
        if (column >= 26)
        {
            column /= 26;
            while (column > 0)
            {
                int remainder = (column - 1) % 26;
                column = (column - 1) / 26;
                result = (char)(remainder + 65) + result;
            }
        }
        return result;
    }

    public static int LettersToColumnIndex(string letters)
    {
        int column = 0;
        for (int i = 0; i < letters.Length; i++)
        {
            if (!char.IsLetter(letters[i]))
                throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 15));
            column = column * 26 + (letters[i] | 32) - 97 + 1;
        }
        if (column > 0)
            column--;
        if (column > 16383)
            throw new FormulaParseException(ErrorCode.ColumnOutOfRange, RecordTableEnumerator.b("", 15));
        return column;
    }

    internal static int ParseColumnLetters(string letters, bool allowOutOfRange)
    {
        int column = 0;
        for (int i = 0; i < letters.Length; i++)
        {
            if (!char.IsLetter(letters[i]))
                throw new FormulaParseException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", 11));
            column = column * 26 + letters[i] - 65 + 1;
        }
        if (column > 0)
            column--;
        if (allowOutOfRange)
            return column;
        if (column > 16383)
            throw new FormulaParseException(ErrorCode.ColumnOutOfRange, RecordTableEnumerator.b("", 11));
        return column;
    }

    public static string ToOneBasedString(int index)
    {
        index++;
        return index.ToString();
    }

    public static int ParseZeroBased(string text)
    {
        int value = Int32.Parse(text);
        value--;
        return value;
    }

    public static string ExtractText(string text, int start, int length)
    {
        return TextHelper.avnb(text, start, length);
    }

    public static string ExtractRange(string text, int start, int length)
    {
        return TextHelper.avnd(text, start, length);
    }

    public static DateTime ToDateTime(double value, bool use1904)
    {
        return ExcelValueConverter.ToDateTime(value, use1904);
    }

    public static double ToSerialDate(DateTime value, bool use1904)
    {
        return ExcelValueConverter.FromDateTime(value, use1904);
    }

    public static FileFormat2 DetectFormat(string path)
    {
        FileStream stream = null;
        try
        {
            stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            if (stream.Length != 0)
            {
                bool recognized = false;
                int header = 0;
                FileFormat2 detected = DetectFormatFromStream(null, stream, out recognized, out header);
                stream.Close();
                if (recognized)
                    return detected;
                return FileFormat2.Unknown;
            }

            string extension = Path.GetExtension(path);
            if (extension == null)
                return FileFormat2.Unknown;

            switch (extension.ToLower())
            {
                case "\x432e\x6c78\x78":
                    return FileFormat2.Xls;
                case "\x642e\x717" + "3\x78" + "6c":
                    return FileFormat2.Xlsx;
                case "\x652e\x7371\x586c":
                    return FileFormat2.Xlsx;
                case "\x632e\x7376":
                    return FileFormat2.Csv;
                case "\x672e\x7378" + "\x586c":
                    return FileFormat2.Xlsx;
                case "\x632e\x766f":
                    return FileFormat2.Xlsb;
                case "\x722e\x6574":
                    return FileFormat2.Xlsx;
                case "\x692e\x736c":
                    return FileFormat2.Html;
                case "\x782e\x766f":
                    return FileFormat2.Html;
                case "\x672e\x7378" + "\x6c78" + "\x74" + "\x6d":
                    return FileFormat2.Xml;
                case "\x6d2e\x7383" + "\x74":
                    return FileFormat2.Pdf;
                case "\x732e\x6d76" + "\x6c":
                    return FileFormat2.Ods;
                default:
                    return FileFormat2.Unknown;
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    public static FileFormat2 DetectStreamFormat(Stream stream)
    {
        bool recognized = false;
        int header = 0;
        FileFormat2 format = DetectFormatFromStream(null, stream, out recognized, out header);
        if (!recognized)
            return FileFormat2.Unknown;
        return format;
    }

    internal static FileFormat2 DetectFormatFromStream(string fileName, Stream stream, out bool recognized, out int header)
    {
        long start = stream.Position;
        recognized = false;
        FileFormat2 format = FileFormat2.Unknown;
        BinaryReader reader = new BinaryReader(stream);
        long signature = reader.ReadInt64();
        header = (int)(signature & 0xFFFF);
        stream.Seek(-8, SeekOrigin.Current);

        if (signature == CompoundFileSignature)
        {
            recognized = true;
            PackageReader package = new PackageReader(stream);
            if (package.kcp().tze("\x57" + 5534) != null)
            {
                format = FileFormat2.Xls;
            }
            else if (package.kcp().tze(RecordTableEnumerator.b("", 12)) != null)
            {
                format = FileFormat2.Xlsx;
            }
            else
            {
                recognized = false;
                format = FileFormat2.Unknown;
            }
            stream.Seek(start, SeekOrigin.Begin);
            return format;
        }

        if ((signature & 0xFFFFFFFF) == ZipSignature)
        {
            recognized = true;
            format = FileFormat2.Xlsx;
            if (fileName == null)
            {
                MemoryStream buffer = new MemoryStream();
                AreaFormatter.ayhd(stream, buffer);
                PackageArchive archive = PackageArchive.fap(buffer);
                if (archive.fau("\x57" + 5534, true) != -1)
                    format = FileFormat2.Xlsb;
                else if (archive.fau("\x78" + "\x6c78", true) != -1)
                    format = FileFormat2.Ods;
                archive.fco();
                buffer.Close();
                return format;
            }

            string extension = Path.GetExtension(fileName);
            if (extension == null)
                return format;
            string key = extension.ToLower();
            if (key == RecordTableEnumerator.b("", 12))
                format = FileFormat2.Xlsb;
            else if (key == RecordTableEnumerator.b("", 12) || key == RecordTableEnumerator.b("", 12)
                || key == RecordTableEnumerator.b("", 12) || key == RecordTableEnumerator.b("", 12))
                format = FileFormat2.Xlsx;
            else if (key == RecordTableEnumerator.b("", 12) || key == RecordTableEnumerator.b("", 12))
                format = FileFormat2.Ods;
            return format;
        }

        int kind = AreaFormatter.ayhd(stream, reader, signature);
        if (kind == 1)
        {
            recognized = true;
            format = FileFormat2.Csv;
        }
        else if (kind == 2)
        {
            recognized = true;
            format = FileFormat2.Html;
        }
        return format;
    }

    public static ExcelVersion2 ReadFileFormat(string path)
    {
        FileStream stream = null;
        ExcelVersion2 result;
        try
        {
            stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            ExcelVersion2 version = ReadFormatFromStream(path, stream);
            stream.Close();
            result = version;
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
        return result;
    }

    public static ExcelVersion2 ReadFormat(Stream stream)
    {
        return ReadFormatFromStream(null, stream);
    }

    internal static ExcelVersion2 ReadFormatFromStream(string fileName, Stream stream)
    {
        long start = stream.Position;
        bool recognized = false;
        ExcelVersion2 version = ExcelVersion2.Unknown;
        BinaryReader reader = new BinaryReader(stream);
        long signature = reader.ReadInt64();
        int recordType = (int)(signature & 0xFFFF);
        stream.Seek(-8, SeekOrigin.Current);

        if (signature == CompoundFileSignature)
        {
            PackageReader package = new PackageReader(stream);
            if (package.kcp().tze("\x57" + 5534) != null)
            {
                version = ExcelVersion2.Version97to2003;
            }
            else if (package.kcp().tze(RecordTableEnumerator.b("", 1)) != null)
            {
                version = ExcelVersion2.Version2007;
            }
            else if (package.kcp().tze(RecordTableEnumerator.b("", 1)) != null)
            {
                MemoryStream bookStream = package.kcp().tze(RecordTableEnumerator.b("", 1));
                byte[] header = new byte[6];
                bookStream.Read(header, 0, header.Length);
                if (header[0] != 9 || header[1] != 8 || header[2] != 16
                    || header[3] != 0 || header[4] != 0 || header[5] != 6)
                    version = ExcelVersion2.Version95;
                else
                    version = ExcelVersion2.Version97to2003;
            }
            else
            {
                version = ExcelVersion2.Unknown;
            }
            stream.Seek(start, SeekOrigin.Begin);
            return version;
        }

        if (recordType == 1033)
            return ExcelVersion2.Version4;
        if (recordType == 521)
            return ExcelVersion2.Version3;
        if (recordType == 9)
            return ExcelVersion2.Version2;
        if ((signature & 0xFFFFFFFF) == BiffSignature)
            return ExcelVersion2.Version95;

        if ((signature & 0xFFFFFFFF) == ZipSignature)
        {
            version = ExcelVersion2.Version2007;
            if (fileName == null)
            {
                MemoryStream buffer = new MemoryStream();
                AreaFormatter.ayhd(stream, buffer);
                PackageArchive archive = PackageArchive.fap(buffer);
                if (archive.fau("\x57" + 5534, true) != -1)
                    version = FormatResolver.nmd(archive);
                else if (archive.fau(RecordTableEnumerator.b("", 1), true) != -1)
                    version = ExcelVersion2.Xlsb;
                else if (archive.fau(RecordTableEnumerator.b("", 1), true) != -1)
                    version = ExcelVersion2.Ods;
                else if (archive.fau(RecordTableEnumerator.b("", 1), true) != -1)
                    version = ExcelVersion2.Numbers;
                else if (archive.fau(RecordTableEnumerator.b("", 1), true) != -1)
                    version = ExcelVersion2.Et;
                else
                    version = ExcelVersion2.Unknown;
                archive.fco();
                buffer.Close();
                return version;
            }

            string extension = Path.GetExtension(fileName);
            if (extension == null)
                return version;
            string key = extension.ToLower();
            if (key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Xlsb;
            else if (key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Version2007;
            else if (key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Version2010;
            else if (key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Version2013;
            else if (key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Version2016;
            else if (key == RecordTableEnumerator.b("", 1) || key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Ods;
            else if (key == RecordTableEnumerator.b("", 1))
                version = ExcelVersion2.Unknown;
            return version;
        }

        if ((signature & 0xFFFFFFFF) == PdfSignature)
            return ExcelVersion2.Pdf;

        int kind = AreaFormatter.ayhd(stream, reader, signature);
        if (kind == 1)
        {
            recognized = true;
            version = ExcelVersion2.Csv;
        }
        if (recognized)
            return version;
        if (fileName == null)
            return version;

        string fileExtension = Path.GetExtension(fileName);
        if (fileExtension == null)
            return version;
        string lowered = fileExtension.ToLower();
        if (lowered == RecordTableEnumerator.b("", 1))
            return ExcelVersion2.Xml;
        if (lowered == RecordTableEnumerator.b("", 1))
            return ExcelVersion2.Html;
        return version;
    }

    internal static bool TrialMode
    {
        get
        {
            return LicenseManager.aoao();
        }
    }

    public static string RegistrationKey
    {
        get
        {
            return LicenseManager.aoan();
        }
        set
        {
            LicenseManager.aoan(value);
            new LicenseManager(true);
        }
    }

    public static ArrayList ItemList
    {
        get
        {
            return LicenseManager.anzl;
        }
        set
        {
            LicenseManager.anzl = value;
            new LicenseManager(true);
        }
    }

    public static ArrayList ExcludedItems
    {
        get
        {
            return LicenseManager.anzm;
        }
        set
        {
            LicenseManager.anzm = value;
            new LicenseManager(true);
        }
    }

    public static string SourceName
    {
        get
        {
            return sourceName;
        }
        set
        {
            sourceName = value;
        }
    }

    public static string TargetName
    {
        get
        {
            return targetName;
        }
        set
        {
            targetName = value;
        }
    }

    public static string Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }

    public static Color[] ReadColorPalette(Workbook2 workbook)
    {
        return PaletteProvider.pdv(workbook);
    }

    public static void ApplyBorderStyles(string name, int row, int column, BorderEdge[] edges, BorderEdge edge)
    {
        Binder[] styles = new Binder[edges.Length];
        for (int i = 0; i < styles.Length; i++)
        {
            switch (edges[i])
            {
                case BorderEdge.None:
                    styles[i] = Binder.None;
                    break;
                case BorderEdge.Thin:
                    styles[i] = Binder.Thin;
                    break;
                case BorderEdge.Thick:
                    styles[i] = Binder.Thick;
                    break;
            }
        }

        Binder style = Binder.Thin;
        switch (edge)
        {
            case BorderEdge.None:
                style = Binder.None;
                break;
            case BorderEdge.Thick:
                style = Binder.Thick;
                break;
        }
        BorderRenderer2.ahvd(name, row, column, styles, style);
    }
}
