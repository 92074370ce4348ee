/*
 * Builds the body of a hyperlink record for a cell range, choosing one of four byte layouts from
 * the form of the address. Initialize sends UNC paths to WriteUncLink, drive-letter paths to
 * WriteFileLink and dotted non-web addresses to WriteRelativeLink, and writes other addresses
 * itself. Each writer first sums the body length through method_1, then allocates byte_0 at that
 * size and fills it at computed offsets, so the sums and the writes must change together.
 */
using System;
using System.Text.RegularExpressions;

internal class HyperlinkRecord : RecordBase
{
	internal HyperlinkRecord(CellArea2 area, string displayText, string address, ConditionalFormat format)
	{
		this.method_5(440);
		this.Initialize(area, displayText, address, format);
	}

	/// <summary>
	/// Splits the path from format.method_4 at its first '#' into a file path and an optional
	/// location. It stores a one-byte-per-character copy of the path, and adds a full UTF-16 copy
	/// only when some character does not fit in one byte.
	/// </summary>
	private void WriteFileLink(ConditionalFormat format)
	{
		string location = null;
		int hashIndex = format.method_4().IndexOf('#');
		string path = format.method_4();
		string description = format.method_6();
		bool hasDescription = description != null && description != "";
		if (hashIndex != -1)
		{
			location = path.Substring(hashIndex + 1);
			path = path.Substring(0, hashIndex);
		}
		byte[] unicodePath = System.Text.Encoding.Unicode.GetBytes(path);
		// Dropping the zero bytes from the UTF-16 form gives the narrow path: for C:\a.xls the 16
		// Unicode bytes leave 8 non-zero bytes, which matches the 8 characters, so needsUnicode
		// stays false.
		int count = 0;
		foreach (byte b in unicodePath)
		{
			if (b != 0)
			{
				count++;
			}
		}
		bool needsUnicode = count != unicodePath.Length / 2;
		byte[] narrowPath = new byte[count];
		count = 0;
		for (int j = 0; j < unicodePath.Length; j++)
		{
			byte current = unicodePath[j];
			if (current != 0)
			{
				narrowPath[count] = current;
				count++;
			}
		}
		this.method_5(440);
		// The length is summed piece by piece: 32 fixed bytes, the optional description, an
		// 18-byte block, the counted narrow path with its terminator, 28 bytes for the 24-byte
		// block plus a 4-byte field, and then the optional parts.
		this.method_1(32);
		if (hasDescription)
		{
			this.method_1((short)((int)this.method_0() + 6 + description.Length * 2));
		}
		this.method_1((short)((int)this.method_0() + 18));
		this.method_1((short)((int)this.method_0() + narrowPath.Length + 1 + 4));
		this.method_1((short)((int)this.method_0() + 28));
		if (needsUnicode)
		{
			this.method_1((short)((int)this.method_0() + 6 + path.Length * 2 + 2));
		}
		if (location != null)
		{
			this.method_1((short)((int)this.method_0() + 4 + location.Length * 2 + 2));
		}
		this.byte_0 = new byte[(int)this.method_0()];
		// The range comes from format.method_10, not from the caller's area.
		this.cellArea = format.method_10();
		Array.Copy(BitConverter.GetBytes((ushort)this.cellArea.StartRow), 0, this.byte_0, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)this.cellArea.EndRow), 0, this.byte_0, 2, 2);
		this.byte_0[4] = (byte)this.cellArea.StartColumn;
		this.byte_0[6] = (byte)this.cellArea.EndColumn;
		this.buffer = new byte[]
		{
			208, 201, 234, 121, 249, 186, 206, 17, 140, 130,
			0, 170, 0, 75, 169, 11, 2, 0, 0, 0
		};
		Array.Copy(this.buffer, 0, this.byte_0, 8, 20);
		this.buffer = null;
		// Byte 28 starts at 3; 8 is ORed in when there is a location and 20 when a description is
		// written.
		this.byte_0[28] = 3;
		if (location != null)
		{
			this.byte_0[28] |= 8;
		}
		int offset = 32;
		if (hasDescription)
		{
			this.byte_0[28] |= 20;
			Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, this.byte_0, offset, 4);
			offset += 4;
			Array.Copy(System.Text.Encoding.Unicode.GetBytes(description), 0, this.byte_0, offset, description.Length * 2);
			offset += description.Length * 2 + 2;
		}
		this.buffer = new byte[]
		{
			3, 3, 0, 0, 0, 0, 0, 0, 192, 0,
			0, 0, 0, 0, 0, 70
		};
		Array.Copy(this.buffer, 0, this.byte_0, offset, 16);
		this.buffer = null;
		offset += 18;
		Array.Copy(BitConverter.GetBytes(narrowPath.Length + 1), 0, this.byte_0, offset, 4);
		offset += 4;
		Array.Copy(narrowPath, 0, this.byte_0, offset, narrowPath.Length);
		offset += narrowPath.Length + 1;
		this.buffer = new byte[24];
		this.buffer[0] = byte.MaxValue;
		this.buffer[1] = byte.MaxValue;
		this.buffer[2] = 173;
		this.buffer[3] = 222;
		Array.Copy(this.buffer, 0, this.byte_0, offset, 24);
		offset += 24;
		// With a Unicode path this field holds its byte length plus 6, followed by the byte
		// length, a 2-byte marker starting with 3, and the UTF-16 bytes. Otherwise only a zero
		// 4-byte field is left.
		if (needsUnicode)
		{
			count = unicodePath.Length + 6;
			Array.Copy(BitConverter.GetBytes(count), 0, this.byte_0, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, this.byte_0, offset, 4);
			offset += 4;
			this.byte_0[offset] = 3;
			offset += 2;
			Array.Copy(unicodePath, 0, this.byte_0, offset, unicodePath.Length);
			offset += unicodePath.Length;
		}
		else
		{
			offset += 4;
		}
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, this.byte_0, offset, 4);
			offset += 4;
			Array.Copy(System.Text.Encoding.Unicode.GetBytes(location), 0, this.byte_0, offset, location.Length * 2);
		}
	}

	/// <summary>
	/// Writes a UNC path with display text, and the last '#' splits off an optional location. Each
	/// string is stored as a 4-byte count that includes the terminator, followed by UTF-16 text.
	/// </summary>
	private void WriteUncLink(CellArea2 area, string displayText, string path)
	{
		string location = null;
		int hashIndex = path.LastIndexOf('#');
		if (hashIndex != -1)
		{
			location = path.Substring(hashIndex + 1);
			path = path.Substring(0, hashIndex);
		}
		// 44 is 32 fixed bytes plus two 4-byte counts and two 2-byte terminators; a 3-character
		// display text and a 10-character path give 70.
		this.method_1((short)(44 + 2 * (displayText.Length + path.Length)));
		if (location != null)
		{
			this.method_1((short)((int)this.method_0() + 4 + location.Length * 2 + 2));
		}
		this.byte_0 = new byte[(int)this.method_0()];
		Array.Copy(BitConverter.GetBytes((ushort)area.StartRow), 0, this.byte_0, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)area.EndRow), 0, this.byte_0, 2, 2);
		this.byte_0[4] = (byte)area.StartColumn;
		this.byte_0[6] = (byte)area.EndColumn;
		this.buffer = new byte[]
		{
			208, 201, 234, 121, 249, 186, 206, 17, 140, 130,
			0, 170, 0, 75, 169, 11, 2, 0, 0, 0
		};
		Array.Copy(this.buffer, 0, this.byte_0, 8, 20);
		this.byte_0[28] = 23;
		this.byte_0[29] = 1;
		if (location != null)
		{
			this.byte_0[28] |= 8;
		}
		Array.Copy(BitConverter.GetBytes(displayText.Length + 1), 0, this.byte_0, 32, 4);
		Array.Copy(System.Text.Encoding.Unicode.GetBytes(displayText), 0, this.byte_0, 36, 2 * displayText.Length);
		int offset = 38 + 2 * displayText.Length;
		Array.Copy(BitConverter.GetBytes(path.Length + 1), 0, this.byte_0, offset, 4);
		offset += 4;
		Array.Copy(System.Text.Encoding.Unicode.GetBytes(path), 0, this.byte_0, offset, 2 * path.Length);
		offset += 2 + 2 * path.Length;
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, this.byte_0, offset, 4);
			offset += 4;
			Array.Copy(System.Text.Encoding.Unicode.GetBytes(location), 0, this.byte_0, offset, location.Length * 2);
		}
	}

	/// <summary>
	/// Writes a path relative to the workbook. It records how many leading ..\ steps the path
	/// climbs, stores the rest as single-byte text, and adds a UTF-16 copy only when that text is
	/// not plain ASCII.
	/// </summary>
	private void WriteRelativeLink(CellArea2 area, string displayText, string path)
	{
		int upLevels = 0;
		int parentIndex = path.LastIndexOf("..\\");
		string source;
		if (parentIndex != -1)
		{
			// Each ..\ is 3 characters, so for ..\..\a.xls the last one starts at 3, upLevels is 2
			// and the remaining text is a.xls; this count assumes the steps sit together at the
			// start of the path.
			upLevels = parentIndex / 3 + 1;
			source = path.Substring(parentIndex + 3);
		}
		else
		{
			source = path;
		}
		string location = null;
		string[] parts = source.Split(new char[]
		{
			'#'
		});
		source = parts[0];
		if (parts.Length > 1)
		{
			location = parts[1];
		}
		byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(source);
		byte[] unicodeBytes = System.Text.Encoding.Unicode.GetBytes(source);
		bool isAscii = true;
		// A character counts as ASCII only if its high byte is zero and its low byte equals the
		// ASCII encoding, which substitutes characters outside ASCII.
		for (int i = 0; i < unicodeBytes.Length; i += 2)
		{
			if (unicodeBytes[i + 1] != 0 || unicodeBytes[i] != asciiBytes[i / 2])
			{
				isAscii = false;
				break;
			}
		}
		// 89 covers the 32-byte header, the display count and terminator, a 16-byte block, the
		// level count, the path count and terminator, the 24-byte block and a trailing 4-byte
		// field.
		this.method_1((short)(89 + 2 * displayText.Length + asciiBytes.Length));
		if (!isAscii)
		{
			this.method_1((short)((int)this.method_0() + 6 + unicodeBytes.Length));
		}
		if (location != null)
		{
			this.method_1((short)((int)this.method_0() + 4 + location.Length * 2 + 2));
		}
		this.byte_0 = new byte[(int)this.method_0()];
		Array.Copy(BitConverter.GetBytes((ushort)area.StartRow), 0, this.byte_0, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)area.EndRow), 0, this.byte_0, 2, 2);
		this.byte_0[4] = (byte)area.StartColumn;
		this.byte_0[6] = (byte)area.EndColumn;
		this.buffer = new byte[]
		{
			208, 201, 234, 121, 249, 186, 206, 17, 140, 130,
			0, 170, 0, 75, 169, 11, 2, 0, 0, 0
		};
		Array.Copy(this.buffer, 0, this.byte_0, 8, 20);
		this.byte_0[28] = 21;
		if (location != null)
		{
			this.byte_0[28] |= 8;
		}
		Array.Copy(BitConverter.GetBytes(displayText.Length + 1), 0, this.byte_0, 32, 4);
		Array.Copy(System.Text.Encoding.Unicode.GetBytes(displayText), 0, this.byte_0, 36, 2 * displayText.Length);
		int offset = 38 + 2 * displayText.Length;
		this.byte_0[offset] = 3;
		offset++;
		this.byte_0[offset] = 3;
		offset += 7;
		this.byte_0[offset] = 192;
		offset += 7;
		this.byte_0[offset] = 70;
		offset++;
		Array.Copy(BitConverter.GetBytes((short)upLevels), 0, this.byte_0, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes(asciiBytes.Length + 1), 0, this.byte_0, offset, 4);
		offset += 4;
		Array.Copy(asciiBytes, 0, this.byte_0, offset, asciiBytes.Length);
		offset += asciiBytes.Length + 1;
		this.byte_0[offset] = byte.MaxValue;
		offset++;
		this.byte_0[offset] = byte.MaxValue;
		offset++;
		this.byte_0[offset] = 173;
		offset++;
		this.byte_0[offset] = 222;
		offset++;
		offset += 20;
		if (isAscii)
		{
			offset += 4;
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(6 + unicodeBytes.Length), 0, this.byte_0, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(unicodeBytes.Length), 0, this.byte_0, offset, 4);
			offset += 4;
			this.byte_0[offset++] = 3;
			this.byte_0[offset++] = 0;
			Array.Copy(unicodeBytes, 0, this.byte_0, offset, unicodeBytes.Length);
			offset += unicodeBytes.Length;
		}
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, this.byte_0, offset, 4);
			Array.Copy(System.Text.Encoding.Unicode.GetBytes(location), 0, this.byte_0, offset + 4, location.Length * 2);
		}
	}

	/// <summary>
	/// Uses the address when no display text is given, then dispatches on the form of the address;
	/// the first test that matches wins.
	/// </summary>
	private void Initialize(CellArea2 area, string displayText, string address, ConditionalFormat format)
	{
		if (displayText == null || displayText == "")
		{
			displayText = address;
		}
		if (address.StartsWith("\\\\"))
		{
			this.WriteUncLink(area, displayText, address);
			return;
		}
		if (address.Length > 1 && address[1] == ':')
		{
			// This branch ignores area and displayText; WriteFileLink takes the range, the path
			// and the description from format.
			this.WriteFileLink(format);
			return;
		}
		if (address.IndexOf(".") != -1)
		{
			bool isRelativeFile = true;
			string lowered = address.ToLower();
			if (!lowered.StartsWith("http:") && !lowered.StartsWith("www.") && !lowered.StartsWith("https:") && !lowered.StartsWith("mailto:"))
			{
				// An address that has '!' but no '#' skips the relative layout when smethod_27
				// accepts the part after the first '!', and falls through to the generic layout.
				if (address.IndexOf("!") != -1 && address.LastIndexOf('#') == -1)
				{
					string[] parts = address.Split(new char[]
					{
						'!'
					});
					if (parts[1] != null && parts[1] != "" && StringHelper.smethod_27(parts[1]))
					{
						isRelativeFile = false;
					}
				}
			}
			else
			{
				isRelativeFile = false;
			}
			if (isRelativeFile)
			{
				this.WriteRelativeLink(area, displayText, address);
				return;
			}
		}
		bool isLocal = false;
		string loweredAddress = address.ToLower();
		if (!Regex.Match(loweredAddress, "^\\w+:", RegexOptions.IgnoreCase).Success)
		{
			if (!loweredAddress.StartsWith("www."))
			{
				isLocal = true;
			}
		}
		if (isLocal)
		{
			this.method_1((short)(44 + 2 * (displayText.Length + address.Length)));
		}
		else
		{
			this.method_1((short)(60 + 2 * (displayText.Length + address.Length)));
		}
		this.byte_0 = new byte[(int)this.method_0()];
		Array.Copy(BitConverter.GetBytes((ushort)area.StartRow), 0, this.byte_0, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)area.EndRow), 0, this.byte_0, 2, 2);
		this.byte_0[4] = (byte)area.StartColumn;
		this.byte_0[6] = (byte)area.EndColumn;
		this.buffer = new byte[]
		{
			208, 201, 234, 121, 249, 186, 206, 17, 140, 130,
			0, 170, 0, 75, 169, 11, 2, 0, 0, 0
		};
		Array.Copy(this.buffer, 0, this.byte_0, 8, 20);
		if (isLocal)
		{
			this.byte_0[28] = 28;
		}
		else
		{
			this.byte_0[28] = 23;
		}
		Array.Copy(BitConverter.GetBytes(displayText.Length + 1), 0, this.byte_0, 32, 4);
		Array.Copy(System.Text.Encoding.Unicode.GetBytes(displayText), 0, this.byte_0, 36, 2 * displayText.Length);
		int offset = 38 + 2 * displayText.Length;
		this.urlMonikerId = new byte[]
		{
			224, 201, 234, 121, 249, 186, 206, 17, 140, 130,
			0, 170, 0, 75, 169, 11
		};
		if (!isLocal)
		{
			Array.Copy(this.urlMonikerId, 0, this.byte_0, offset, 16);
			offset += 16;
		}
		if (isLocal)
		{
			// The local form counts characters including the terminator, while the other form
			// counts bytes: a 5-character address gives 6 in the first case and 12 in the second.
			Array.Copy(BitConverter.GetBytes(address.Length + 1), 0, this.byte_0, offset, 4);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(2 * address.Length + 2), 0, this.byte_0, offset, 4);
		}
		offset += 4;
		Array.Copy(System.Text.Encoding.Unicode.GetBytes(address), 0, this.byte_0, offset, 2 * address.Length);
	}

	internal HyperlinkRecord()
	{
		this.method_5(440);
	}

	private CellArea2 cellArea;

	private byte[] buffer;

	private byte[] urlMonikerId;
}
