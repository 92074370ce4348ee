/*
 * Pairs a string (aimf) with either a raw byte table or a list of ParsedToken runs that split that
 * string into segments. Each 4-byte table entry holds two UInt16 values read with BitConverter: a
 * start offset into the string, and an index for the object attached to the run starting there.
 * Parse and BuildTokens turn the entries into runs. A run lasts from its start to the next entry's
 * start, or to the end of the string. A leading run is added when the first entry does not start
 * at 0, and entries stop at the first start at or past the string length. SetData and ReplaceData
 * drop the tokens. Parse and ParseData drop the raw table. BuildTokens prefers tokens when there
 * are any and falls back to the table.
 */
using System;
using System.Text;

internal class DataPart : NamedDataPart
{
	private Byte[] data;
	/// <summary>
	/// Holds the parsed runs. It is nulled whenever the byte table is replaced, so runs built from
	/// an old table are never returned for a new one.
	/// </summary>
	private System.Collections.ArrayList tokens;

	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	internal DataPart(String url, Byte[] array)
	{
		this.aimf = url;
		this.data = array;
	}

	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	internal DataPart(String url, Byte[] array, Int32 index)
	{
		this.aimf = url;
		this.data = array;
		this.aimg = index;
	}

	internal Boolean IsPacked()
	{
		return false;
	}

	internal Boolean IsUnpacked()
	{
		return true;
	}

	internal Byte[] Data()
	{
		return this.data;
	}

	internal void SetData(Byte[] array)
	{
		this.data = array;
		// Clearing the tokens makes BuildTokens fall through to the new table.
		this.tokens = null;
	}

	internal System.Collections.ArrayList Tokens()
	{
		return this.tokens;
	}

	internal void SetTokens(System.Collections.ArrayList value)
	{
		this.tokens = value;
	}

	internal void ReplaceData(Byte[] array)
	{
		this.data = array;
		this.tokens = null;
		// Unlike SetData, this also resets aimg, the value the three-argument constructor sets, to
		// 0.
		this.aimg = 0;
	}

	/// <summary>
	/// Gets whether inner data array is null or not
	/// </summary>
	internal Boolean HasData()
	{
		return this.data != null;
	}

	internal void RemapReferences(Cell2 Workbookimpl,
		WorksheetRefData stream, IndexMapper hybridwb)
	{
		// Existing tokens are validated first. Then the raw table, if present, has each entry's
		// index validated and rewritten in place.
		if (this.tokens != null && this.tokens.Count > 0)
		{
			for (Int32 k = 0; k < this.tokens.Count; k++)
			{
				ParsedToken token = (ParsedToken)this.tokens[k];
				BoundsValidator.azjq(stream, token.akst(), hybridwb);
			}
		}

		if (this.data == null || this.data.Length <= 0)
			return;

		// The index half is read at i + 2, so the table length must be a multiple of 4, unless an
		// earlier entry ends the loop.
		for (Int32 i = 0; i < this.data.Length; i += 4)
		{
			Int32 len = System.BitConverter.ToUInt16(this.data, i);
			// A start at or beyond the string length ends the table, and later entries are left
			// unchanged.
			if (len >= this.aimf.Length)
				break;

			Int32 index = System.BitConverter.ToUInt16(this.data, i + 2);
			CellFormat6 sheetimpl =
				Workbookimpl.tdb().afcd().sfa(index);

			BoundsValidator.azjq(stream, sheetimpl, hybridwb);
			index = Workbookimpl.tdb().afcd().sfd(sheetimpl);
			// Only the first two bytes of the Int32 are written back. On a little-endian platform
			// these are the low-order bytes, so the new index must fit in 16 bits.
			Array.Copy(System.BitConverter.GetBytes(index), 0,
				this.data, i + 2, 2);
		}
	}

	internal void LoadFrom(DataPart source, Cell2 book)
	{
		// Only the source's raw table is parsed, and its tokens are ignored. A source with no
		// table gives an empty token list.
		this.Parse(source.data, book);
	}

	internal void Parse(Byte[] buffer, Cell2 book)
	{
		// The raw table is discarded up front, so after Parse only tokens remain. A null buffer
		// yields an empty list rather than null.
		this.data = null;
		if (buffer != null)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();

			for (Int32 index = 0; index < buffer.Length; index += 4)
			{
				Int32 Temp_start = System.BitConverter.ToUInt16(buffer, index);
				if (Temp_start >= this.aimf.Length)
					break;

				// When the first entry starts after 0, the uncovered prefix [0, start) becomes its
				// own run, attached to book.ted().anhv().
				if (index == 0 && Temp_start != 0)
				{
					ParsedToken sheetInfo =
						new ParsedToken(0, Temp_start, book.tdb().afcd(), false);
					sheetInfo.akst().whx(book.ted().anhv());
					list.Add(sheetInfo);
				}

				Int32 Temp_index = System.BitConverter.ToUInt16(buffer, index + 2);
				Int32 Temp_len;
				// For example, with a string of length 10 and entries starting at 0 and 4, the
				// runs are [0,4) and [4,10). No clamping is applied here, unlike in BuildTokens.
				if (index + 4 < buffer.Length)
					Temp_len = System.BitConverter.ToUInt16(buffer, index + 4) - Temp_start;
				else
					Temp_len = this.aimf.Length - Temp_start;

				ParsedToken token = new ParsedToken(Temp_start,
					Temp_len, book.tdb().afcd(), false);
				token.akst().whx(book.tdb().afcd().sfa(Temp_index));
				list.Add(token);
			}
			this.tokens = list;
		}
		else
		{
			this.tokens = new System.Collections.ArrayList();
		}
	}

	internal void ParseData(Cell2 book)
	{
		this.Parse(this.data, book);
		this.data = null;
	}

	internal void CopyTokensFrom(Cell2 sourceBook, DataPart source, Cell2 targetBook)
	{
		// Copies the string and rebuilds every run against the target workbook's context, keeping
		// each run's two constructor values and its attached object. The source's BuildTokens may
		// insert a leading run into the source's own token list.
		this.aimf = source.aimf;
		this.tokens = new System.Collections.ArrayList();
		this.data = null;
		System.Collections.ArrayList data = source.BuildTokens(sourceBook.tdb().afcd(), sourceBook);
		for (int i = 0; data != null && i < data.Count; i++)
		{
			ParsedToken token = (ParsedToken)data[i];
			ParsedToken token1 =
				new ParsedToken(token.aksr(), token.akss(), targetBook.tdb().afcd(), false);
			token1.akst().whx(token.aksu());
			this.tokens.Add(token1);
		}
	}

	internal System.Collections.ArrayList BuildTokens(WorkbookContext sheets, Cell2 book)
	{
		// The stored token list is modified in place and returned, not copied, so callers share it
		// with this part.
		if (this.tokens != null && this.tokens.Count != 0)
		{
			FormulaUtil2.ajob(this.tokens, book.tds().Length,
				book.__nc75cb66ae28d8ebc6eded002().anhv(), false);

			ParsedToken first = (ParsedToken)this.tokens[0];
			int sheetLen = first.aksr();
			if (sheetLen != 0)
			{
				ParsedToken sheetInfo =
					new ParsedToken(0, sheetLen, sheets, false);
				sheetInfo.akst().whx(book.__nc75cb66ae28d8ebc6eded002().anhv());
				this.tokens.Insert(0, sheetInfo);
			}
			return this.tokens;
		}

		if (this.data == null)
			return null;

		Byte[] hyperlinkTextMark = this.data;

		System.Collections.ArrayList localSheet = new System.Collections.ArrayList();

		for (int i = 0; i < hyperlinkTextMark.Length; i += 4)
		{
			int start = System.BitConverter.ToUInt16(hyperlinkTextMark, i);
			// If the very first entry already lies past the text, the whole string becomes one
			// run. Otherwise the runs collected so far are returned.
			if (start >= this.aimf.Length)
			{
				if (i == 0)
				{
					ParsedToken whole =
						new ParsedToken(0, this.aimf.Length, sheets, false);
					whole.akst().whx(book.ted().anhv());
					localSheet.Add(whole);
				}
				return localSheet;
			}

			if (i == 0 && start != 0)
			{
				ParsedToken prefix =
					new ParsedToken(0, start, sheets, false);
				prefix.akst().whx(book.ted().anhv());
				localSheet.Add(prefix);
			}

			int sheet_index = System.BitConverter.ToUInt16(hyperlinkTextMark, i + 2);
			int Temp_len;
			if (i + 4 < hyperlinkTextMark.Length)
				Temp_len = System.BitConverter.ToUInt16(hyperlinkTextMark, i + 4) - start;
			else
				Temp_len = this.aimf.Length - start;

			// Clamps runs that would overrun the string. For example, with length 10, a start of 6
			// and a next start of 12, the length 6 becomes 4.
			if (start + Temp_len > this.aimf.Length)
				Temp_len = this.aimf.Length - start;

			// Zero or negative lengths, such as two entries sharing one start, produce no run.
			if (Temp_len <= 0)
				continue;

			// Indices above 4 are lowered by one before lookup: 5 maps to 4, while 4 itself stays
			// 4.
			if (sheet_index > 4)
				sheet_index--;

			CellFormat6 sheetimpl;
			// An index past the end of seh() falls back to element 0 instead of failing.
			if (sheet_index < sheets.seh().Count)
				sheetimpl = (CellFormat6)sheets.seh()[sheet_index];
			else
				sheetimpl = (CellFormat6)sheets.seh()[0];

			ParsedToken token =
				new ParsedToken(start, Temp_len, sheets, false);
			if (sheetimpl != null)
				token.akst().whx(sheetimpl);
			localSheet.Add(token);
		}

		return localSheet;
	}

	/// <summary>
	/// Checks whether the text and the data match this part.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="array"></param>
	internal Boolean MatchesData(String url, Byte[] array)
	{
		// String == compares by value. A part without a raw table never matches, and the arrays
		// must agree in length and in every byte.
		if (this.aimf != url || this.data == null)
			return false;

		if (array.Length != this.data.Length)
			return false;

		for (int i = 0; i < array.Length; i++)
		{
			if (this.data[i] != array[i])
				return false;
		}

		return true;
	}
}
