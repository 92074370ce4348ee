/*
 * Serializes worksheet XML fragments: the extension list with regenerated sparkline data, the
 * protection element with its option flags and password hashes, the allow-edit ranges, and fixed
 * pairs of opening and closing elements. WriteExtensionList builds sparkline XML in memory, then
 * either wraps it in a new element or merges it into the extension XML already stored on the
 * sheet. WriteSheetProtection chooses, by sheet kind, a name table, a default table and one of the
 * two option writers at the end of the file, then passes every option through the chosen writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{
	/// <summary>
	/// Needs no particular stream position on entry, because the stored extension stream is rewound
	/// before it is read.
	/// </summary>
	private void WriteExtensionList(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 19));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 19));
		}

		MemoryStream sparklineStream = null;
		XmlDocument sparklineDocument = null;
		// Sparkline XML is produced only for these three versions and only when the sheet has at
		// least one sparkline group; otherwise sparklineDocument stays null.
		if (sheet.Version == ExcelVersion.Version2010 || sheet.Version == ExcelVersion.Version2013 || sheet.Version == ExcelVersion.Version2016)
		{
			if (sheet.SparklineGroups.Count > 0)
			{
				sparklineStream = new MemoryStream();
				XmlWriterSettings settings = new XmlWriterSettings();
				// The encoding is UTF-8 without a byte-order mark, and the stream is reparsed
				// below.
				settings.Encoding = new UTF8Encoding(false);
				settings.Indent = true;
				XmlWriter sparklineWriter = XmlWriter.Create(sparklineStream, settings);
				try
				{
					SparklineExtensionWriter sparklineExtensionWriter = new SparklineExtensionWriter(workbook);
					sparklineExtensionWriter.Write(sparklineWriter, sheet);
					sparklineWriter.Flush();
					// If the extension writer emits nothing, the stream stays empty and no
					// document is built, so an empty stream is never parsed.
					if (sparklineStream.Length > 0)
					{
						sparklineDocument = new XmlDocument();
						// Rewinds the stream so that Load reads the XML from its first byte.
						sparklineStream.Position = 0L;
						sparklineDocument.Load(sparklineStream);
					}
				}
				finally
				{
					// Disposes the writer even when Write or Load throws; the memory stream itself
					// is left open.
					if (sparklineWriter != null)
					{
						((IDisposable)sparklineWriter).Dispose();
					}
				}
			}
		}

		// With no stored extension XML, only the generated sparkline root is written, wrapped in a
		// newly started element; if there is no sparkline document either, nothing is written.
		Stream extensionStream = sheet.ExtLstStream;
		if (extensionStream == null)
		{
			if (sparklineDocument != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 19), RecordTableEnumerator.DecryptString("", 19));
				writer.WriteNode(sparklineDocument.DocumentElement.CreateNavigator(), false);
				writer.WriteEndElement();
			}
			return;
		}

		// The stream may have been read already, so it is rewound before loading.
		extensionStream.Position = 0L;
		XmlReader reader = UtilityMethods.CreateXmlReader(extensionStream);
		XmlDocument extensionDocument = new XmlDocument();
		extensionDocument.Load(reader);
		XmlElement root = extensionDocument.DocumentElement;
		XmlNode sparklineNode = null;
		// The break leaves only the inner loop, so when several extensions match, the match under
		// the last one wins.
		foreach (XmlNode extension in root.ChildNodes)
		{
			if (extension.LocalName == RecordTableEnumerator.DecryptString("", 19))
			{
				foreach (XmlNode child in extension.ChildNodes)
				{
					if (child.LocalName == RecordTableEnumerator.DecryptString("", 19))
					{
						sparklineNode = child;
						break;
					}
				}
			}
		}

		if (sparklineNode != null)
		{
			if (sparklineDocument == null)
			{
				// The sheet has no sparklines now, so the stale child is removed and the extension
				// that held it stays in place.
				sparklineNode.ParentNode.RemoveChild(sparklineNode);
			}
			else
			{
				// Replaces the whole extension element that held the match, not just the child,
				// with an imported deep copy of the generated root.
				root.ReplaceChild(extensionDocument.ImportNode(sparklineDocument.DocumentElement, true), sparklineNode.ParentNode);
			}
		}
		else if (sparklineDocument != null)
		{
			// With no existing sparkline child, the generated root is appended as a new last child
			// of the stored root.
			root.AppendChild(extensionDocument.ImportNode(sparklineDocument.DocumentElement, true));
		}

		writer.WriteNode(extensionDocument.DocumentElement.CreateNavigator(), false);
		writer.Flush();
	}

	/// <summary>
	/// Ends the two innermost open elements; it writes nothing of its own.
	/// </summary>
	public static void WriteClosingElements(XmlWriter writer)
	{
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens two nested elements and writes two attributes on the inner one, leaving both open for
	/// the caller to close.
	/// </summary>
	public static void WriteHeaderElements(XmlWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 8), RecordTableEnumerator.DecryptString("", 8), RecordTableEnumerator.DecryptString("", 8));
		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 8), RecordTableEnumerator.DecryptString("", 8), RecordTableEnumerator.DecryptString("", 8));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 8), RecordTableEnumerator.DecryptString("", 8), null, RecordTableEnumerator.DecryptString("", 8));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 8), RecordTableEnumerator.DecryptString("", 8));
	}

	/// <summary>
	/// Opens an element with one attribute and a nested element with another, leaving both open.
	/// </summary>
	public static void WriteFooterElements(XmlWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 11), RecordTableEnumerator.DecryptString("", 11), RecordTableEnumerator.DecryptString("", 11));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 11), RecordTableEnumerator.DecryptString("", 11), null, RecordTableEnumerator.DecryptString("", 11));
		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 11), RecordTableEnumerator.DecryptString("", 11), RecordTableEnumerator.DecryptString("", 11));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 11), RecordTableEnumerator.DecryptString("", 11));
	}

	internal void WriteSheetProtection(XmlWriter writer, XlsWorksheetBase sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 19));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 19));
		}

		SheetProtectionType protection = sheet.Protection;
		// Charts use the inverted writer and their own name and default tables; other sheets use
		// the plain writer.
		bool isChart = sheet is XlsChart;
		ProtectionWriter writeOption;
		string[] names;
		bool[] defaults;
		if (isChart)
		{
			writeOption = new ProtectionWriter(WriteInvertedProtectionOption);
			names = ProtectionAttributes.ChartOptionNames;
			defaults = ProtectionAttributes.ChartOptionDefaults;
		}
		else
		{
			writeOption = new ProtectionWriter(WriteProtectionOption);
			names = ProtectionAttributes.SheetOptionNames;
			defaults = ProtectionAttributes.SheetOptionDefaults;
		}

		bool hasChangedOption = false;
		// Index 0 is never compared or written. An option counts as changed when "bit clear"
		// differs from its default; for example, a set bit against a default of true marks a
		// change.
		for (int i = 1; i < names.Length; i++)
		{
			bool isOptionOff = (protection & ProtectionAttributes.OptionFlags[i]) == 0;
			if (isOptionOff != defaults[i])
			{
				hasChangedOption = true;
				break;
			}
		}

		// The element is written when contents are locked with a password, when a chart has any
		// flag set, or when an option differs from its default and either a password or some flag
		// is present.
		bool writeElement = (sheet.ProtectContents && sheet.IsPasswordProtected)
			|| (isChart && protection != 0)
			|| (hasChangedOption && (sheet.IsPasswordProtected || protection != 0));
		if (!writeElement)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 19));
		if (sheet.IsPasswordProtected)
		{
			ushort legacyHash = sheet.Password.GetLegacyHash();
			// The legacy hash is a 16-bit value formatted with a format string before being
			// written as an attribute.
			string hashText = legacyHash.ToString(RecordTableEnumerator.DecryptString("", 19));
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 19), hashText);
		}
		if (sheet.ProtectContents)
		{
			WriteBoolAttribute(writer, RecordTableEnumerator.DecryptString("", 19), true, false);
		}
		// Every option from index 1 on is passed to the chosen writer along with its default.
		for (int r = 1; r < names.Length; r++)
		{
			writeOption(writer, names[r], ProtectionAttributes.OptionFlags[r], defaults[r], protection);
		}
		// Algorithm name, Base64 hash, Base64 salt and spin count are written together, only when
		// an encoded hash exists.
		if (sheet.Password != null && sheet.Password.GetEncodedHash() != null)
		{
			EncodedName hash = sheet.Password.GetEncodedHash();
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 19), hash.AlgorithmName);
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 19), Convert.ToBase64String(hash.HashValue));
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 19), Convert.ToBase64String(hash.SaltValue));
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 19), SpreadsheetEnumConverter.FormatInt(hash.SpinCount));
		}
		writer.WriteEndElement();
	}

	internal void WriteAllowEditRanges(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 7));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 7));
		}
		// With no ranges, nothing is written, not even the container element.
		if (sheet.AllowEditRanges.Count <= 0)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 7));
		foreach (KeyValuePair<string, AllowEditRange> pair in sheet.AllowEditRanges)
		{
			AllowEditRange editRange = pair.Value;
			writer.WriteStartElement(RecordTableEnumerator.DecryptString("", 7));
			// The password and name attributes are each written only when non-empty, and the
			// password is written as returned.
			if (!string.IsNullOrEmpty(editRange.GetPassword()))
			{
				writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 7), editRange.GetPassword());
			}
			if (editRange.GetRange() != null)
			{
				CellRange cellRange = editRange.GetRange();
				string address = cellRange.RangeAddressLocal;
				// The address joins the primary range and then each combined range with a
				// separator; for example, "A1:B2" plus combined "D4" gives "A1:B2", separator,
				// "D4".
				if (cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0)
				{
					foreach (CellRange combinedRange in cellRange.CombinedRanges)
					{
						address = address + RecordTableEnumerator.DecryptString("", 7) + combinedRange.RangeAddressLocal;
					}
				}
				writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 7), address);
			}
			if (!string.IsNullOrEmpty(editRange.GetName()))
			{
				writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", 7), editRange.GetName());
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The written value is true when the flag bit is clear, and the default is passed on to
	/// WriteBoolAttribute.
	/// </summary>
	private void WriteProtectionOption(XmlWriter writer, string name, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
	{
		bool value = (protection & flag) == 0;
		WriteBoolAttribute(writer, name, value, defaultValue);
	}

	/// <summary>
	/// The reverse of WriteProtectionOption: the value is true when the flag bit is set.
	/// </summary>
	private void WriteInvertedProtectionOption(XmlWriter writer, string name, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
	{
		bool value = (protection & flag) != 0;
		WriteBoolAttribute(writer, name, value, defaultValue);
	}
}
