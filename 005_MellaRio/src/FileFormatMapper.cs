internal partial class FileFormatMapper
{
  /// <summary>
  /// Maps a context mode to the file format of the same name. None maps to Int32 rather than to the
  /// default. Any mode without a case here, such as Double, TimeSpan, Unknown or DynamicError,
  /// yields defaultFormat.
  /// </summary>
  internal static FileFormat ToFormatOrDefault(ContextMode mode, FileFormat defaultFormat)
  {
    switch (mode)
    {
      case ContextMode.None:
        return FileFormat.Int32;
      case ContextMode.Byte:
        return FileFormat.Byte;
      case ContextMode.Int16:
        return FileFormat.Int16;
      case ContextMode.Int32:
        return FileFormat.Int32;
      case ContextMode.Int64:
        return FileFormat.Int64;
      case ContextMode.UInt32:
        return FileFormat.UInt32;
      case ContextMode.UInt64:
        return FileFormat.UInt64;
      case ContextMode.Single:
        return FileFormat.Single;
      case ContextMode.Decimal:
        return FileFormat.Decimal;
      case ContextMode.String:
        return FileFormat.String;
      case ContextMode.Char:
        return FileFormat.Char;
      case ContextMode.Boolean:
        return FileFormat.Boolean;
      case ContextMode.DateTime:
        return FileFormat.DateTime;
      default:
        return defaultFormat;
    }
  }

  /// <summary>
  /// Builds the writer for a file. A None mode is first resolved from the file name's extension,
  /// and a mode that is still unresolved gets a GenericWriter with no mode. Each writer created
  /// here receives the owner except the NullWriter.
  /// </summary>
  internal static FormatWriter CreateFileWriter(string fileName, ContextMode mode, FormatWriter owner)
  {
    if (mode == ContextMode.None)
    {
      // A null file name skips the lookup and leaves mode at None, so the mode-less GenericWriter
      // is returned.
      if (fileName != null)
      {
        // Path.GetExtension keeps the leading period, so "data.abc" gives ".abc", and it returns
        // an empty string when the name has no extension. The empty check matters because
        // GetFileTypeByExtension reads the first character of its argument.
        string extension = System.IO.Path.GetExtension(fileName);
        if (!string.IsNullOrEmpty(extension))
          mode = FileFormatMapper.GetFileTypeByExtension(extension);
      }
      // Unknown comes from an unmatched extension. Both None and Unknown stop here before the
      // switch.
      if (mode == ContextMode.None || mode == ContextMode.Unknown)
        return new GenericWriter(owner);
    }
    // Int32 through UInt64 pass their mode on to GenericWriter. Modes with no case here, including
    // Double, DateTime, Decimal, TimeSpan and Unknown, fall to a GenericWriter without a mode.
    switch (mode)
    {
      case ContextMode.Byte:
      case ContextMode.Single:
        return new ExcelWriter(mode, owner);
      case ContextMode.Int16:
        return new TextWriter(owner);
      case ContextMode.Int32:
      case ContextMode.Int64:
      case ContextMode.UInt32:
      case ContextMode.UInt64:
        return new GenericWriter(mode, owner);
      case ContextMode.String:
        return new BinaryWriter(owner);
      case ContextMode.Char:
        return new XmlWriter2(owner);
      case ContextMode.Boolean:
        return new HtmlWriter(owner);
      // DynamicError is the only mode whose writer is built without the owner.
      case ContextMode.DynamicError:
        return new NullWriter();
      default:
        return new GenericWriter(owner);
    }
  }

  /// <summary>
  /// Looks up a format key in the lower-cased extension. Unlike GetFileTypeByExtension, it adds no
  /// prefix, so the text must match a key exactly as given. Null or unmatched input returns
  /// defaultFormat.
  /// </summary>
  internal static FileFormat GetFormatByExtension(string extension, FileFormat defaultFormat)
  {
    FileFormat format = defaultFormat;
    if (extension != null)
    {
      switch (extension.ToLower())
      {
        // A main key and an alternate key both map to Int16. DateTime below uses the same kind of
        // pair.
        case FileTypeStrings.FormatKeyInt16:
        case FileTypeStrings.FormatKeyInt16Alt:
          format = FileFormat.Int16;
          break;
        case FileTypeStrings.FormatKeyInt32:
          format = FileFormat.Int32;
          break;
        case FileTypeStrings.FormatKeyInt64:
          format = FileFormat.Int64;
          break;
        case FileTypeStrings.FormatKeyChar:
          format = FileFormat.Char;
          break;
        case FileTypeStrings.FormatKeyUInt32:
          format = FileFormat.UInt32;
          break;
        case FileTypeStrings.FormatKeyBoolean:
          format = FileFormat.Boolean;
          break;
        case FileTypeStrings.FormatKeyUInt64:
          format = FileFormat.UInt64;
          break;
        case FileTypeStrings.FormatKeyDateTime:
        case FileTypeStrings.FormatKeyDateTimeAlt:
          format = FileFormat.DateTime;
          break;
        case FileTypeStrings.FormatKeySingle:
          format = FileFormat.Single;
          break;
        case FileTypeStrings.FormatKeyByte:
          format = FileFormat.Byte;
          break;
        case FileTypeStrings.FormatKeyDecimal:
          format = FileFormat.Decimal;
          break;
        case FileTypeStrings.FormatKeyString:
          format = FileFormat.String;
          break;
        case FileTypeStrings.FormatKeyTimeSpan:
          format = FileFormat.TimeSpan;
          break;
        case FileTypeStrings.FormatKeyGuid:
          format = FileFormat.Guid;
          break;
        case FileTypeStrings.FormatKeyVersion:
          format = FileFormat.Version;
          break;
        case FileTypeStrings.FormatKeyVoid:
          format = FileFormat.Void;
          break;
      }
    }
    return format;
  }

  /// <summary>
  /// Resolves an extension to a context mode, prepending ExtensionPrefix when the first character
  /// is not a period. The string must be non-empty: an empty string throws IndexOutOfRangeException
  /// and null throws NullReferenceException. An unmatched extension returns Unknown.
  /// </summary>
  public static ContextMode GetFileTypeByExtension(string extension)
  {
    if (extension[0] != '.')
      extension = FileTypeStrings.ExtensionPrefix + extension;
    // Only the lower-cased text is compared, so the case of the input does not change which
    // lower-case key it matches.
    switch (extension.ToLower())
    {
      case FileTypeStrings.TypeKeyInt16:
      case FileTypeStrings.TypeKeyInt16Alt:
        return ContextMode.Int16;
      case FileTypeStrings.TypeKeyInt32:
        return ContextMode.Int32;
      case FileTypeStrings.TypeKeyInt64:
        return ContextMode.Int64;
      case FileTypeStrings.TypeKeyChar:
        return ContextMode.Char;
      case FileTypeStrings.TypeKeyUInt32:
        return ContextMode.UInt32;
      case FileTypeStrings.TypeKeyBoolean:
        return ContextMode.Boolean;
      case FileTypeStrings.TypeKeyUInt64:
        return ContextMode.UInt64;
      // Double has a type key here but no case in CreateFileWriter, so a file with this extension
      // gets the mode-less GenericWriter.
      case FileTypeStrings.TypeKeyDouble:
      case FileTypeStrings.TypeKeyDoubleAlt:
        return ContextMode.Double;
      case FileTypeStrings.TypeKeyDateTime:
      case FileTypeStrings.TypeKeyDateTimeAlt:
        return ContextMode.DateTime;
      case FileTypeStrings.TypeKeySingle:
        return ContextMode.Single;
      case FileTypeStrings.TypeKeyByte:
        return ContextMode.Byte;
      case FileTypeStrings.TypeKeyDecimal:
        return ContextMode.Decimal;
      case FileTypeStrings.TypeKeyString:
      case FileTypeStrings.TypeKeyStringAlt:
        return ContextMode.String;
      case FileTypeStrings.TypeKeyTimeSpan:
        return ContextMode.TimeSpan;
      // An extension that maps to DynamicError is one way CreateFileWriter ends up returning its
      // NullWriter.
      case FileTypeStrings.TypeKeyDynamicError:
        return ContextMode.DynamicError;
    }
    return ContextMode.Unknown;
  }

  /// <summary>
  /// Returns true only for the four supported extension constants. It first applies the same prefix
  /// and lower-case normalization as GetFileTypeByExtension, so the same empty-string and null
  /// preconditions apply.
  /// </summary>
  public static bool IsSupportedExtension(string extension)
  {
    if (extension[0] == '.')
      extension = extension.ToLower();
    else
      extension = FileTypeStrings.ExtensionPrefix + extension.ToLower();
    if (!(extension == FileTypeStrings.SupportedExtensionA) && !(extension == FileTypeStrings.SupportedExtensionB) && !(extension == FileTypeStrings.SupportedExtensionC))
      return extension == FileTypeStrings.SupportedExtensionD;
    return true;
  }

  /// <summary>
  /// Gives the code name for seven code kinds and null for None, Unknown or any other kind, so
  /// callers must handle a null result.
  /// </summary>
  public static string GetCodeName(CodeKind kind)
  {
    switch (kind)
    {
      case CodeKind.Byte:
        return FileTypeStrings.CodeNameByte;
      case CodeKind.Int16:
        return FileTypeStrings.CodeNameInt16;
      case CodeKind.Int32:
        return FileTypeStrings.CodeNameInt32;
      case CodeKind.Single:
        return FileTypeStrings.CodeNameSingle;
      case CodeKind.String:
        return FileTypeStrings.CodeNameString;
      case CodeKind.Char:
        return FileTypeStrings.CodeNameChar;
      case CodeKind.Boolean:
        return FileTypeStrings.CodeNameBoolean;
      default:
        return null;
    }
  }

  /// <summary>
  /// Reverses ToCode for the kinds it produces. Any kind without a case, including Unknown, becomes
  /// ContextMode.Unknown.
  /// </summary>
  public static ContextMode FromCode(CodeKind kind)
  {
    switch (kind)
    {
      case CodeKind.None:
        return ContextMode.None;
      case CodeKind.Byte:
        return ContextMode.Byte;
      case CodeKind.Int16:
        return ContextMode.Int16;
      case CodeKind.Int32:
        return ContextMode.Int32;
      case CodeKind.Single:
        return ContextMode.Single;
      case CodeKind.String:
        return ContextMode.String;
      case CodeKind.Char:
        return ContextMode.Char;
      case CodeKind.Boolean:
        return ContextMode.Boolean;
      default:
        return ContextMode.Unknown;
    }
  }

  /// <summary>
  /// Returns the extension constant for twelve modes and null for the rest, such as None, DateTime,
  /// TimeSpan or Unknown.
  /// </summary>
  public static string GetExtension(ContextMode mode)
  {
    switch (mode)
    {
      case ContextMode.Byte:
        return FileTypeStrings.ExtensionByte;
      case ContextMode.Int16:
        return FileTypeStrings.ExtensionInt16;
      case ContextMode.Int32:
        return FileTypeStrings.ExtensionInt32;
      case ContextMode.Int64:
        return FileTypeStrings.ExtensionInt64;
      case ContextMode.UInt32:
        return FileTypeStrings.ExtensionUInt32;
      case ContextMode.UInt64:
        return FileTypeStrings.ExtensionUInt64;
      case ContextMode.Single:
        return FileTypeStrings.ExtensionSingle;
      case ContextMode.Double:
        return FileTypeStrings.ExtensionDouble;
      case ContextMode.Decimal:
        return FileTypeStrings.ExtensionDecimal;
      case ContextMode.String:
        return FileTypeStrings.ExtensionString;
      case ContextMode.Char:
        return FileTypeStrings.ExtensionChar;
      case ContextMode.Boolean:
        return FileTypeStrings.ExtensionBoolean;
      default:
        return null;
    }
  }

  /// <summary>
  /// Reduces a mode to its code kind, with four integer modes sharing CodeKind.Int32. The mapping
  /// loses information: Int64 becomes CodeKind.Int32, and FromCode turns that back into
  /// ContextMode.Int32, not Int64.
  /// </summary>
  public static CodeKind ToCode(ContextMode mode)
  {
    switch (mode)
    {
      case ContextMode.None:
        return CodeKind.None;
      case ContextMode.Byte:
        return CodeKind.Byte;
      case ContextMode.Int16:
        return CodeKind.Int16;
      case ContextMode.Int32:
      case ContextMode.Int64:
      case ContextMode.UInt32:
      case ContextMode.UInt64:
        return CodeKind.Int32;
      case ContextMode.Single:
        return CodeKind.Single;
      case ContextMode.String:
        return CodeKind.String;
      case ContextMode.Char:
        return CodeKind.Char;
      case ContextMode.Boolean:
        return CodeKind.Boolean;
      // Double, Decimal, DateTime and every other mode without a case become CodeKind.Unknown.
      default:
        return CodeKind.Unknown;
    }
  }

  /// <summary>
  /// Builds a writer from a file format instead of a mode, and differs from CreateFileWriter in
  /// several places. String has no case here. SByte, UInt16 and Object share TextWriter with Int16,
  /// and Array shares XmlWriter2 with Char. Void gets a NullWriter that does receive the owner.
  /// </summary>
  internal static FormatWriter CreateFormatWriter(FileFormat format, FormatWriter owner)
  {
    switch (format)
    {
      case FileFormat.Byte:
        return new ExcelWriter(ContextMode.Byte, owner);
      case FileFormat.SByte:
      case FileFormat.UInt16:
      case FileFormat.Object:
      case FileFormat.Int16:
        return new TextWriter(owner);
      case FileFormat.Int32:
        return new GenericWriter(ContextMode.Int32, owner);
      case FileFormat.Int64:
        return new GenericWriter(ContextMode.Int64, owner);
      case FileFormat.UInt32:
        return new GenericWriter(ContextMode.UInt32, owner);
      case FileFormat.UInt64:
        return new GenericWriter(ContextMode.UInt64, owner);
      case FileFormat.Array:
      case FileFormat.Char:
        return new XmlWriter2(owner);
      case FileFormat.Single:
        return new ExcelWriter(ContextMode.Single, owner);
      case FileFormat.Boolean:
        return new HtmlWriter(owner);
      case FileFormat.Void:
        return new NullWriter(owner);
      // Every unlisted format, including String, Decimal and DateTime, falls back to an Int32
      // GenericWriter rather than the mode-less one CreateFileWriter uses.
      default:
        return new GenericWriter(ContextMode.Int32, owner);
    }
  }
}
