/*
 * Turns sheet names, cross-workbook prefixes and names into byte tokens for a formula. The tokens
 * queue in pendingTokens until Flush moves them into the inherited arrayList_0 and adds their
 * lengths to int_0. ParseReference splits text at "!", encodes the sheet part through
 * AddSheetReference (which may call AddExternalReference) and the rest through AddName, then
 * flushes. While it runs, isReference is set, which stops sheet tokens from getting a trailing
 * terminator or second sheet token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class FormulaTokenEncoder : AddressParser
{
	internal FormulaTokenEncoder(Workbook3 workbook) : base(workbook)
	{
		foreach (Worksheet4 sheet in workbook)
		{
			// Byte 0 stays zero and bytes 1–2 take the first two bytes of BitConverter's output
			// for method_127.
			byte[] value = new byte[3];
			Array.Copy(BitConverter.GetBytes(sheet.method_127()), 0, value, 1, 2);
			// Keys are upper-cased for case-insensitive lookup, so two sheets whose names differ
			// only in case make Hashtable.Add throw.
			this.sheetTokens.Add(sheet.method_19().ToUpper(), value);
		}
		this.sheetPrefix = new byte[]
		{
			1,
			2
		};
		this.refError = new byte[]
		{
			3
		};
		this.terminator = new byte[]
		{
			2
		};
		this.pendingTokens = new ArrayList();
	}

	internal override int[] ParseReference(FormulaNode node, string reference, int row)
	{
		this.pendingTokens.Clear();
		// AddSheetReference and AddExternalReference read this flag, so it must be set before they
		// run and is cleared again once Flush has run.
		this.isReference = true;
		int[] result = new int[2];
		int separator = reference.IndexOf("!");
		if (separator != -1)
		{
			string sheetName = reference.Substring(0, separator);
			reference = reference.Substring(separator + 1);
			reference.ToUpper();
			this.AddSheetReference(sheetName);
			this.AddName(reference, reference);
		}
		else
		{
			// With no sheet part, an 0xFF,0xFF marker stands in for the sheet and result[0] is -1.
			this.pendingTokens.Add(new byte[]
			{
				byte.MaxValue,
				byte.MaxValue
			});
			this.AddName(reference, reference);
			result[0] = -1;
		}
		this.Flush(null, 0);
		this.isReference = false;
		return result;
	}

	private void AddName(string name, string text)
	{
		// The token has 4 bytes, plus the encoded text only when smethod_1 returns -1.
		int length = 4;
		int index = CellFormula2.smethod_1(name);
		byte[] nameBytes = null;
		if (index == -1)
		{
			nameBytes = BlobReader.smethod_7(text);
			length += nameBytes.Length;
		}
		byte[] token = new byte[length];
		// Byte 0 stores index + 1, so a lookup miss (-1) writes 0 and index 2 writes 3.
		token[0] = (byte)(index + 1);
		if (nameBytes != null)
		{
			BlobReader.smethod_8(token, 1, nameBytes, text);
		}
		this.pendingTokens.Add(token);
	}

	internal override int[] ParseName(string name)
	{
		this.pendingTokens.Clear();
		this.AddSheetReference(name);
		return new int[4];
	}

	internal override byte[] EncodeValue(FormulaNode node, string value, int row, int column, int sheetIndex, string text, FormulaFlags flags, WrapMode4 mode)
	{
		this.pendingTokens.Clear();
		// ParseReference has already queued and flushed the tokens, so the returned array holds
		// only the mode code in byte 0; an unlisted mode leaves all seven bytes zero.
		this.ParseReference(node, value, sheetIndex);
		byte[] result = new byte[7];
		switch (mode)
		{
		case WrapMode4.Code0:
			result[0] = 57;
			break;
		case WrapMode4.Code1:
			result[0] = 89;
			break;
		case WrapMode4.Code2:
			result[0] = 121;
			break;
		}
		return result;
	}

	private void AddSheetReference(string sheetName)
	{
		if (sheetName.Length == 0)
		{
			return;
		}
		string name = ValueConverter.smethod_5(sheetName);
		string upperName = name.ToUpper();
		if (name == "#REF" || name == "#REF!")
		{
			// A broken sheet reference becomes the sheet prefix followed by the single error byte.
			this.pendingTokens.Add(this.sheetPrefix);
			this.pendingTokens.Add(this.refError);
			return;
		}
		// The Hashtable indexer gives null for an unknown key, so unknown names fall through to
		// the checks below.
		object token = this.sheetTokens[upperName];
		if (token != null)
		{
			this.pendingTokens.Add(this.sheetPrefix);
			this.pendingTokens.Add(token);
			if (!this.isReference)
			{
				this.pendingTokens.Add(this.terminator);
			}
			return;
		}
		// "[Book]Sheet" gives workbook "Book" and sheet "Sheet"; for "C:\dir\[Book]Sheet" the text
		// before the bracket is kept, giving "C:\dir\Book".
		int open = name.LastIndexOf('[');
		if (open != -1)
		{
			string workbookName = null;
			int close = name.LastIndexOf(']');
			if (open == 0)
			{
				workbookName = name.Substring(1, close - 1);
			}
			else
			{
				workbookName = name.Substring(0, open) + name.Substring(open + 1, close - open - 1);
			}
			name = name.Substring(close + 1);
			this.AddExternalReference(workbookName, name);
			return;
		}
		int colon = name.IndexOf(":");
		// A colon followed by \ or / is read as part of a path, so only text like "Sheet1:Sheet3"
		// is treated as a sheet range.
		if (colon != -1 && colon + 1 < name.Length && name[colon + 1] != '\\' && name[colon + 1] != '/')
		{
			string[] parts = upperName.Split(':', StringSplitOptions.None);
			if (parts.Length != 2)
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula.");
			}
			object first = this.sheetTokens[parts[0]];
			object last = this.sheetTokens[parts[1]];
			if (first != null && last != null)
			{
				this.pendingTokens.Add(this.sheetPrefix);
				this.pendingTokens.Add(first);
				// Outside reference mode the last sheet's token follows the first; in reference
				// mode only the first is written.
				if (!this.isReference)
				{
					this.pendingTokens.Add(last);
					return;
				}
			}
			else
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula.");
			}
		}
		else
		{
			this.AddExternalReference(name, null);
		}
	}

	private void AddExternalReference(string workbookName, string sheetName)
	{
		string name = Cell3.smethod_1(workbookName, QuoteMode.const_0);
		byte[] nameBytes = BlobReader.smethod_7(name);
		int length = nameBytes.Length + 3;
		byte[] sheetBytes = null;
		byte[] lastSheetBytes = null;
		string sheetText = null;
		string lastSheetText = null;
		// A workbook name that contains a colon never gets sheet bytes.
		if (sheetName != null && workbookName.IndexOf(':') == -1)
		{
			sheetBytes = BlobReader.smethod_7(sheetName);
		}
		if (sheetBytes != null)
		{
			length += sheetBytes.Length + 4;
		}
		else
		{
			length += 4;
			if (!this.isReference)
			{
				// lastSheetBytes is null here, so one extra byte is reserved for the terminator.
				length = ((lastSheetBytes != null) ? (length + lastSheetBytes.Length + 4) : (length + 1));
			}
		}
		byte[] token = new byte[length];
		this.pendingTokens.Add(token);
		int offset = 0;
		offset = BlobReader.smethod_8(token, 0, nameBytes, name);
		if (sheetBytes == null)
		{
			// A marker byte of 1 precedes three zero bytes.
			token[offset] = 1;
			offset++;
			offset += 3;
			if (!this.isReference)
			{
				if (lastSheetBytes == null)
				{
					token[offset] = this.terminator[0];
					offset++;
					return;
				}
				token[offset] = 1;
				offset++;
				BlobReader.smethod_8(token, offset, lastSheetBytes, lastSheetText);
				return;
			}
		}
		else
		{
			token[offset] = 1;
			offset++;
			BlobReader.smethod_8(token, offset, sheetBytes, sheetText);
		}
	}

	internal override void Flush(byte[] buffer, int offset)
	{
		// The arguments are not used; tokens keep their queued order, and int_0 grows by their
		// total byte length.
		this.arrayList_0.AddRange(this.pendingTokens);
		foreach (byte[] token in this.pendingTokens)
		{
			this.int_0 += token.Length;
		}
		this.pendingTokens.Clear();
	}

	private bool isReference;

	private byte[] sheetPrefix;

	private byte[] refError;

	private byte[] terminator;

	private Hashtable sheetTokens = new Hashtable();

	private ArrayList pendingTokens;
}
