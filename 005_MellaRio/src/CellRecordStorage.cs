using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.Conditional_Formatting;
using MellaRio;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Convertor;
using MellaRio.Core.Parser;
using System.Diagnostics.CodeAnalysis;
internal partial class CellRecordStorage : IDisposable, IRecordStorage, IBlockWriter
    {
        #region Public Methods


		/// <summary>
		/// Sets the anchor of the array reference held by the formula record
		/// found for the given index.
		/// </summary>
		/// <param name="index">Index used to locate the record.</param>
		/// <param name="column">New anchor column.</param>
		/// <param name="row">New anchor row.</param>
		/// <param name="handle">Handle passed on when the record is written back.</param>
		public void ParseRecordAt(int index, int column, int row, int handle)
		{
            Ptg[] tokens;
            ArrayExpPtg expPtg;
            int offset = FindRecordOffset(index, out bool found);
            if (!found)
            {
                return;
            }
			TBIFFRecord recordCode = (TBIFFRecord)dataProvider.ReadInt16(offset);
            if (recordCode != TBIFFRecord.Formula)
            {
                return;
            }
            FormulaRecord formula = RecordFactory.ParseRecordStructure(dataProvider, offset, GetVersion()) as FormulaRecord;
            tokens = formula.GetFormulaTokens();
            if (tokens == null || tokens.Length == 0)
            {
                return;
            }
            expPtg = tokens[0] as ArrayExpPtg;
            if (expPtg == null)
            {
                return;
            }
            expPtg.SetColumn(column);
            expPtg.SetRow(row);
            formula.SetFormulaTokens(tokens);
            int recordLength = formula.GetStoreSize(GetVersion()) + 4;
            MoveRecordData(offset, recordLength, recordLength, formula, handle);
        }
		
        /// <summary>
        /// Check whether record is in current block
        /// </summary>
        /// <param name="recordCode">Record to be checked out</param>
        /// <returns>true if record is in current block, otherwise false</returns>
        public bool HasRecordAt(int recordCode)
        {
            FindRecordOffset(recordCode, out bool b);
            return b;
        }

        /// <summary>
        /// Copies all records of another storage into this storage.
        /// When this storage already holds records, the copied records
        /// replace those in the same range.
        /// </summary>
        /// <param name="other">Storage to copy from.</param>
        /// <param name="handle">Handle used when the data buffer grows.</param>
        /// <param name="buffer">Buffer to attach when this storage is empty.</param>
        public void CopyFrom(CellRecordStorage other, int handle, IntPtr buffer)
        {
            if (other == null)
            {
                throw new ArgumentNullException();
            }
            if (other.dataLength <= 0)
            {
                return;
            }
            excelVersion = other.excelVersion;
            int otherFirst = other.GetFirstRow();
            int otherLast = other.GetFirstColumn();
            if (dataProvider == null || dataLength <= 0)
            {
                dataLength = other.dataLength;
                AttachBuffer(buffer);
                EnsureDataCapacity(dataLength, handle);
                other.dataProvider.CopyTo(0, dataProvider, 0, dataLength);
            }
            else
            {
                RemoveRecords(otherFirst, otherLast, handle);
                int insertOffset = FindRecordOffset(otherFirst, out bool found);
                int tailLength = dataLength - insertOffset;
                int copyLength = other.dataLength;
                EnsureDataCapacity(dataLength + copyLength, handle);
                if (tailLength > 0)
                {
                    dataProvider.MoveMemory(insertOffset + copyLength, insertOffset, tailLength);
                }
                other.dataProvider.CopyTo(0, dataProvider, insertOffset, copyLength);
                dataLength += copyLength;
            }
            if (firstRow < 0)
            {
                firstRow = otherFirst;
                firstColumn = otherLast;
            }
            else
            {
                firstRow = Math.Min(firstRow, otherFirst);
                firstColumn = Math.Max(firstColumn, otherLast);
            }
            cachedColumn = -1;
            cachedIndex = -1;
        }

		/// <summary>
		/// Offset all formulas in a range.
		/// </summary>
		/// <param name="offset_Rows"></param>
		/// <param name="offset_Columns"></param>
		public void ShiftFormulaRanges(int offset_Rows, int offset_Columns, Rectangle oldRect, int offsetMinRow, Rectangle oldRectMinRow, int handle, XlsWorkbook wbase)
		{	
			if (dataProvider == null || dataLength <= 0 || firstRow < 0)
			{
				return;
			}

			int b = 0;
            TBIFFRecord recordCode;
			Ptg[] tokens;

			while(b < dataLength)
			{
                recordCode = (TBIFFRecord)dataProvider.ReadInt16(b);
				int recordSize = dataProvider.ReadInt16(b + 2);

				if (recordCode == TBIFFRecord.Formula)
				{
					FormulaRecord formula = RecordFactory.ParseRecordStructure(dataProvider, b, GetVersion()) as FormulaRecord;
					tokens = formula.GetFormulaTokens();
					formula.SetFormulaTokens(wbase.FormulaUtil.MoveFormula(tokens, offset_Rows, offset_Columns, 
						oldRect, offsetMinRow, oldRectMinRow, formula.GetRow() + 1, formula.GetColumn() + 1));
					MoveRecordData(b, recordSize + 4, formula.GetStoreSize(GetVersion()) + 4, formula, handle);
					recordSize = formula.GetStoreSize(GetVersion());
				}
				else if (recordCode == TBIFFRecord.Array)
				{
					ArrayFormulaRecord2 arrayRecord = RecordFactory.ParseRecordStructure(dataProvider, b, GetVersion()) as ArrayFormulaRecord2;
					Ptg[] frmlas = arrayRecord.GetFormula();
					arrayRecord.SetFormula(wbase.FormulaUtil.MoveFormula(frmlas, offset_Rows, offset_Columns, 
						oldRect, offsetMinRow, oldRectMinRow, arrayRecord.GetFirstRow() + 1, arrayRecord.GetFirstColumn() + 1));
                    int recordLength = recordSize + 4;
                    MoveRecordData(b, recordLength, arrayRecord.GetStoreSize(GetVersion()) + 4, arrayRecord, handle);
					recordSize = arrayRecord.GetStoreSize(GetVersion());
				}

				b = b + recordSize + 4;
			}
		}

        /// <summary>
        /// Move records by rows and columns.
        /// </summary>
        /// <param name="rowOffset"></param>
        /// <param name="colOffset"></param>
        /// <param name="handle"></param>
        public void ApplyRowOffset(int rowOffset, int colOffset, int handle)
        {
            int b = 0;
            firstRow += colOffset;
            firstColumn += colOffset;
            while (b < dataLength)
            {
                short code = dataProvider.ReadInt16(b);
                TBIFFRecord recordCode = (TBIFFRecord)code;
                int recordSize = dataProvider.ReadInt16(b + 2);
                if (recordCode == TBIFFRecord.Array)
                {
                    ArrayFormulaRecord2 arrayRecord = (ArrayFormulaRecord2)RecordFactory.ParseRecordStructure(dataProvider, b, GetVersion());
                    arrayRecord.SetFirstColumn(arrayRecord.GetFirstColumn() + colOffset);
                    arrayRecord.SetLastColumn(arrayRecord.GetLastColumn() + colOffset);
                    arrayRecord.SetFirstRow(arrayRecord.GetFirstRow() + rowOffset);
                    arrayRecord.SetLastRow(arrayRecord.GetLastRow() + rowOffset);
                    int recordLength = recordSize + 4;
                    MoveRecordData(b, recordLength, recordLength, arrayRecord, handle);
                }
                else if (recordCode != TBIFFRecord.String)
                {
                    int rowValue = ReadVersionedValue(b);
                    WriteVersionedValue(b, rowValue + rowOffset);
                    int columnValue = ReadVersionedIndex(b);
                    WriteFieldIndex(b, columnValue + colOffset);
                    if (recordCode == TBIFFRecord.MulBlank || recordCode == TBIFFRecord.MulRK)
                    {
                        CellRecordBlock.ShiftColumns(dataProvider, b, recordSize, GetVersion(), colOffset);
                    }
                }
                b += recordSize + 4;
            }
        }

        /// <summary>
        /// Updates the name indexes of all formula and array records.
        /// </summary>
        /// <param name="wbase">Workbook base object.</param>
        /// <param name="indexes">New name indexes.</param>
        /// <param name="handle">Handle passed on when records are written back.</param>
        public void UpdateFormulaIndexes(XlsWorkbook wbase, int[] indexes, int handle)
        {
            if (indexes == null)
            {
                throw new ArgumentNullException();
            }

            int recordOfs = 0;
            while (recordOfs < dataLength)
            {
                TBIFFRecord recCode = (TBIFFRecord)dataProvider.ReadInt16(recordOfs);
                int recSize = dataProvider.ReadInt16(recordOfs + 2);

                if (recCode == TBIFFRecord.Formula || recCode == TBIFFRecord.Array)
                {
                    FormulaTokenRecord formRecord = (FormulaTokenRecord)RecordFactory.ParseRecordStructure(dataProvider, recordOfs, GetVersion());
                    Ptg[] formula = formRecord.GetFormula();
                    if (wbase.FormulaUtil.UpdateNameIndexes(formula, indexes))
                    {
                        formRecord.SetFormula(formula);
                    }
                    BiffRecordRaw record = (BiffRecordRaw)formRecord;
                    MoveRecordData(recordOfs, recSize + 4, record.GetStoreSize(GetVersion()) + 4, record, handle);
                    recSize = record.GetStoreSize(GetVersion());
                }

                recordOfs += recSize + 4;
            }
        }

        /// <summary>
        /// Remaps the name indexes of all formula and array records.
        /// </summary>
        /// <param name="wbase">Workbook base.</param>
        /// <param name="recTable">Table of old to new indexes.</param>
        /// <param name="handle">Handle passed on when records are written back.</param>
        public void RemapFormulaIndexes(XlsWorkbook wbase, IDictionary<int, int> recTable, int handle)
		{
			if (recTable == null)
			{
				throw new ArgumentNullException();
			}

			int recordOfs = 0;
			while (recordOfs < dataLength)
			{
                TBIFFRecord recCode = (TBIFFRecord)dataProvider.ReadInt16(recordOfs);
				int recSize = dataProvider.ReadInt16(recordOfs + 2);

				if (recCode == TBIFFRecord.Formula || recCode == TBIFFRecord.Array)
				{
					FormulaTokenRecord formRecord = (FormulaTokenRecord)RecordFactory.ParseRecordStructure(dataProvider, recordOfs, GetVersion());
					Ptg[] formula = formRecord.GetFormula();

					if (wbase.FormulaUtil.UpdateNameIndexes(formula, recTable))
					{
						formRecord.SetFormula(formula);
					}
					BiffRecordRaw record = (BiffRecordRaw)formRecord;
					MoveRecordData(recordOfs, recSize + 4, record.GetStoreSize(GetVersion()) + 4, record, handle);
					recSize = record.GetStoreSize(GetVersion());
				}

				recordOfs += recSize + 4;
			}
		}

        /// <summary>
        /// Rebuilds the formulas of the cells within the bounds that belong
        /// to the array formula anchored at the given cell.
        /// </summary>
        /// <param name="wbase">Workbook base object.</param>
        /// <param name="column">Anchor column of the array formula.</param>
        /// <param name="row">Anchor row of the array formula.</param>
        /// <param name="bounds">Bounds of the array formula.</param>
        [
            CLSCompliant(false)
        ]
        internal void RecalculateFormulas(XlsWorkbook wbase, int column, int row, CellBounds bounds)
		{
			int handle = wbase.ReservedHandle.GetHandle();
			if (HasPendingData())
			{
				FlushBlock(false, handle);
			}
			if (firstRow > bounds.GetEnd() || firstColumn < bounds.GetStart())
			{
				return;
			}

			int recordOfs = FindRecordOffset(bounds.GetStart(), out bool b1);
			int cellIndex = -1;

			while (recordOfs < dataLength)
			{
                TBIFFRecord recCode = (TBIFFRecord)dataProvider.ReadInt16(recordOfs);
				int recSize = dataProvider.ReadInt16(recordOfs + 2);

				if (recCode != TBIFFRecord.Array && recCode != TBIFFRecord.String)
				{
					cellIndex = ReadVersionedIndex(recordOfs);
					if (cellIndex > bounds.GetEnd())
					{
						return;
					}
					if (cellIndex >= bounds.GetStart() && recCode == TBIFFRecord.Formula)
					{
						FormulaRecord formRecord = (FormulaRecord)RecordFactory.ParseRecordStructure(dataProvider, recordOfs, GetVersion());
						formRecord.SetCalculateOnOpen(true);
						formRecord.SetRecalculate(true);
						formRecord.SetShared(false);
						Ptg[] formula = formRecord.GetFormulaTokens();
						if (formula != null && formula.Length == 1 && formula[0].TokenCode == FormulaToken.tExp)
						{
							ArrayExpPtg expPtg = (ArrayExpPtg)formula[0];
							if (expPtg.GetColumn() == column && expPtg.GetRow() == row)
							{
								formula = FormulaUtil.CreateArrayFormula(bounds, wbase, formRecord.GetRow(), cellIndex);
								formRecord.SetFormulaTokens(formula);
								int storeSize = formRecord.GetStoreSize(GetVersion());
								MoveRecordData(recordOfs, recSize + 4, storeSize + 4, formRecord, handle);
								recSize = storeSize;
							}
						}
					}
				}

				recordOfs += recSize + 4;
			}
		}

		/// <summary>
		/// Replaces every string index in the storage by the value
		/// that the list holds at that index.
		/// </summary>
		/// <param name="list">New string indexes.</param>
		public void ComputeStoreSize(List<int> list)
		{
			if (list == null)
			{
				throw new ArgumentNullException();
			}

			int recordOfs = 0;

			while (recordOfs < dataLength)
			{
                TBIFFRecord recCode = (TBIFFRecord)dataProvider.ReadInt16(recordOfs);
				int recSize = dataProvider.ReadInt16(recordOfs + 2);

				if (recCode == TBIFFRecord.LabelSST)
				{
					int value = SstLabelRecord.ReadSstIndex(dataProvider, recordOfs, GetVersion());

					if (value < list.Count)
					{
						value = list[value];
						SstLabelRecord.WriteSstIndex(dataProvider, recordOfs, value, GetVersion());
					}
				}

				recordOfs += recSize + 4;
			}
		}

        public List<long> FindAllMatches(int row, int column, string stringToFind, FindType flags, int specChar, bool checkMatchCase, XlsWorkbook wb)
        {
            return FindCells(row, column, stringToFind, flags, ExcelFindOptions.None, specChar, checkMatchCase, wb);
        }

		#endregion
	}
