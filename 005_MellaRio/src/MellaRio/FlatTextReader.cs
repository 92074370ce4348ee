/*
 * Reads one worksheet out of a nested, length-prefixed record stream and fills the current
 * workbook's sheet model with it. ReadWorksheet starts the parser on the root record,
 * ReadSheetRecord walks the sheet's child records, and each child kind goes to its own callback,
 * which may hand deeper levels to further callbacks through the parser. Row and cell data is set
 * aside during that walk and parsed only after all other sheet records, from the saved stream
 * position. Several callbacks share state through fields: the current cell, the current value
 * format, the colour-scale collectors, shared formula bytes and the note flags. The reading order
 * inside each record is therefore significant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;

namespace MellaRio
{
	internal class FlatTextReader : RecordParserBase
	{
		/// <summary>
		/// Style lookup wrapper for the context, fetched lazily by CreateRowFromHeader on first use
		/// and then reused for every later row.
		/// </summary>
		internal ContextWrapper _styleTable;

		/// <summary>
		/// Cell that the last cell or cell-address record produced; ReadCellValue writes style,
		/// value and formula into it, so an address record must come before those fields.
		/// </summary>
		private Cell currentCell;

		/// <summary>
		/// Created anew on each ReadWorksheet call; the drawing and auto-filter branches ask it for
		/// a fresh Shape3DReader.
		/// </summary>
		private ReaderRegistry readerRegistry;

		/// <summary>
		/// Collects the condition values of one colour-scale rule while ReadFormulaRange runs; it
		/// is non-null only inside the Enum140.const_13 branch of ReadConditionalFormat.
		/// </summary>
		private Class1991 colorScaleValues;

		/// <summary>
		/// Holds the Shape3DReader most recently created for a const_17 or const_18 record; each
		/// such record replaces it.
		/// </summary>
		private Shape3DReader shape3DReader;

		/// <summary>
		/// Together with noteSecondaryFlag, picks the BorderStyle7 code of a note in ReadCellNote;
		/// both are reset before every note is read.
		/// </summary>
		private bool notePrimaryFlag;

		private bool noteSecondaryFlag;

		/// <summary>
		/// Entry point for a sheet. Method_81(4) is checked first, and any result other than
		/// Success is returned at once without reading anything. Otherwise the length from
		/// method_67 bounds the root record, method_97 is run on the workbook, and the parser hands
		/// each top-level record to ReadRootRecord. The parser's status is returned unchanged.
		/// </summary>
		internal int ReadWorksheet()
		{
			// A fresh registry for each sheet, so shape readers created while reading this sheet
			// share this reader, context and false flag.
			this.readerRegistry = new ReaderRegistry(this.get_Reader(), this.get_Context(), false);
			int status = this.get_Reader().method_81(4);
			int result;
			if (status != StatusCodes.Success)
			{
				result = status;
			}
			else
			{
				long length = this.get_Reader().method_67();
				this.get_Context().method_20().method_97();
				status = this.get_Parser().method_7(length, new ValueProcessor(this.ReadRootRecord));
				result = status;
			}
			return result;
		}

		/// <summary>
		/// Handles the root records of a sheet. Only type 0 is read; every other type returns
		/// Continue. The sheet body is parsed first. If a row-data record was met, its position and
		/// length are then replayed, so rows and cells are always built after the sheet's column,
		/// format and other records. The reader's position is restored afterwards so the outer
		/// parse continues where it stopped.
		/// </summary>
		internal int ReadSheetRecord(byte recordType, long recordLength)
		{
			int status = StatusCodes.Success;
			if (recordType != 0)
			{
				status = StatusCodes.Continue;
			}
			else
			{
				// The target sheet is picked by the index from method_55, while the nested
				// callbacks below use CurrentSheet, the last sheet in the collection.
				int sheetIndex = this.get_Context().method_20().method_55();
				Worksheet4 sheet = this.get_Context().method_20().method_35(sheetIndex);
				// Reset before each body so a position left over from an earlier sheet is never
				// replayed; -1 means that no row-data record was seen.
				this.rowDataPosition = -1L;
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadSheetRecordBody), sheet);
				// The deferred rows are read only when a position was recorded and the sheet body
				// parsed with Success.
				if (this.rowDataPosition != -1L && status == StatusCodes.Success)
				{
					long position = this.get_Reader().method_87();
					this.get_Reader().method_59(this.rowDataPosition);
					status = this.get_Parser().method_7(this.rowDataLength, new ValueProcessor(this.ReadRowBlock));
					this.get_Reader().method_59(position);
				}
			}
			return status;
		}

		/// <summary>
		/// Dispatches one child record of a sheet body to its reader. Most kinds go to a callback
		/// through the parser together with the sheet, its page setup, auto-filter or hyperlink
		/// list. A few kinds are handled inline: row data is skipped and remembered, raw XML bytes
		/// are decoded, and pivot parts are parsed. Unknown types return Continue. Whatever the
		/// type, method_108(true) runs on the sheet before returning.
		/// </summary>
		internal int ReadSheetRecordBody(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int status = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum103.const_1:
				status = this.get_Parser().method_11<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadSheetState), sheet);
				break;
			case (byte)Enum103.const_2:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadNumberFormat), sheet);
				break;
			case (byte)Enum103.const_5:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadConditionalFormats), sheet);
				break;
			case (byte)Enum103.const_7:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadRangeRecord), sheet);
				break;
			// Row data is not parsed here. Its length and start are stored and the reader skips
			// past it; ReadSheetRecord comes back to it once the sheet body is finished.
			case (byte)Enum103.const_9:
				this.rowDataLength = recordLength;
				this.rowDataPosition = this.get_Reader().method_87();
				this.get_Reader().method_61(recordLength);
				break;
			case (byte)Enum103.const_11:
				status = this.get_Parser().method_11<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadSheetFormat), sheet);
				break;
			// The record body is fetched as raw bytes starting at the current position, decoded
			// with the reader's string_0 setting, and the text is given to the sheet. The explicit
			// seek to position plus recordLength leaves the reader exactly at the end of the
			// record, whatever method_74 did to the position.
			case (byte)Enum103.const_12:
			{
				long position = this.get_Reader().method_87();
				byte[] array = this.get_Reader().method_74(position, recordLength);
				XmlEncoder encoder = new XmlEncoder();
				encoder.string_0 = this.get_Reader().string_0;
				sheet.method_175(encoder.vmethod_3(array));
				this.get_Reader().method_59(position + recordLength);
				break;
			}
			case (byte)Enum103.const_14:
				status = this.get_Parser().method_11<PageSetup2>(recordLength, new GenericValueHandler<PageSetup2>(this.ReadPageMargins), sheet.method_92());
				break;
			case (byte)Enum103.const_15:
				status = this.get_Parser().method_11<PageSetup2>(recordLength, new GenericValueHandler<PageSetup2>(this.ReadPrintOptions), sheet.method_92());
				break;
			case (byte)Enum103.const_16:
				status = this.get_Parser().method_11<PageSetup2>(recordLength, new GenericValueHandler<PageSetup2>(this.ReadMarginSettings), sheet.method_92());
				break;
			// Each auto-filter record gets its own Shape3DReader, and its method_14 fills the
			// sheet's method_93 object.
			case (byte)Enum103.const_17:
				this.shape3DReader = this.readerRegistry.CreateShape3DReader();
				status = this.get_Parser().method_8<AutoFilter2>(recordLength, new GenericValueHandler<AutoFilter2>(this.shape3DReader.method_14), sheet.method_93());
				break;
			case (byte)Enum103.const_18:
				this.shape3DReader = this.readerRegistry.CreateShape3DReader();
				status = this.shape3DReader.method_7(recordLength, sheet.method_50());
				break;
			case (byte)Enum103.const_19:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadCellNote), sheet);
				break;
			// A data-validation band is created for the sheet before its children are read,
			// because ReadDataValidation fills its flags, ranges and rules in place.
			case (byte)Enum103.const_21:
			{
				Band band = new Band(sheet);
				status = this.get_Parser().method_8<Band>(recordLength, new GenericValueHandler<Band>(this.ReadDataValidation), band);
				break;
			}
			case (byte)Enum103.const_22:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadTableDefinition), sheet);
				break;
			case (byte)Enum103.const_24:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadSheetFlags), sheet);
				break;
			case (byte)Enum103.const_25:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadColumnDefinitions), sheet);
				break;
			// Pivot part. ReadDrawingPart first collects the offset and the XML bytes into the
			// StreamSet. The part name is built from the running counter: with _pivotTableCount 1
			// both text and fileName become "../pivotTables/pivotTable1.xml". The name is
			// registered once in the sheet's binding hashtable, the XML is parsed by Class2723,
			// pivot tables are relinked, and the counter advances so the next part gets a new
			// name.
			case (byte)Enum103.const_26:
			{
				StreamSet streams = new StreamSet();
				status = this.get_Parser().method_8<StreamSet>(recordLength, new GenericValueHandler<StreamSet>(this.ReadDrawingPart), streams);
				string text = "../pivotTables/pivotTable" + this._pivotTableCount.ToString() + ".xml";
				string fileName = "../pivotTables/" + Path.GetFileName(text);
				XmlTextReader xmlTextReader = new XmlTextReader(streams.TertiaryStream());
				if (xmlTextReader != null)
				{
					// Setting XmlResolver to null stops the XML reader from resolving external
					// entities or DTD references.
					xmlTextReader.XmlResolver = null;
					// The Class2800 holder is created on first use. The ContainsKey check keeps a
					// second record with the same file name from making Add throw on a duplicate
					// key.
					if (ServiceRegistry.GetOrCreateBindingWrapper(this.get_Context(), sheet).class1583_0.class2800_0 == null)
					{
						ServiceRegistry.GetOrCreateBindingWrapper(this.get_Context(), sheet).class1583_0.class2800_0 = new Class2800(sheet);
					}
					if (!ServiceRegistry.GetOrCreateBindingWrapper(this.get_Context(), sheet).class1583_0.class2800_0.hashtable_0.ContainsKey(fileName))
					{
						Class2796 value = new Class2796
						{
							string_0 = fileName
						};
						ServiceRegistry.GetOrCreateBindingWrapper(this.get_Context(), sheet).class1583_0.class2800_0.hashtable_0.Add(fileName, value);
					}
					Class2723 pivotReader = new Class2723(ServiceRegistry.GetOrCreateContextWrapper(this.get_Context()), ServiceRegistry.GetOrCreateBindingWrapper(this.get_Context(), sheet), text);
					pivotReader.method_0(xmlTextReader);
					xmlTextReader.Close();
				}
				// Runs after every pivot part and relinks the pivot tables of all sheets in the
				// workbook, not only the one just read.
				this.LoadPivotTables();
				this._pivotTableCount++;
				break;
			}
			case (byte)Enum103.const_27:
				status = this.get_Parser().method_8<PageSetup2>(recordLength, new GenericValueHandler<PageSetup2>(this.ReadPageSetup), sheet.method_92());
				break;
			case (byte)Enum103.const_29:
				// The string from method_75 is stored on the sheet's binding wrapper and nothing
				// else is parsed for this record.
				ServiceRegistry.GetOrCreateBindingWrapper(this.get_Context(), sheet).string_5 = this.get_Reader().method_75(recordLength);
				break;
			case (byte)Enum103.const_30:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadColumnBreaks), sheet);
				break;
			case (byte)Enum103.const_31:
				status = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadRowBreaks), sheet);
				break;
			case (byte)Enum103.const_32:
				status = this.get_Parser().method_8<FontOptionList>(recordLength, new GenericValueHandler<FontOptionList>(this.ReadHyperlinks), sheet.method_129());
				break;
			case (byte)Enum103.const_36:
				this.get_Reader().method_61(recordLength);
				break;
			default:
				status = StatusCodes.Continue;
				break;
			}
			// Runs for every child record, the unknown ones included.
			sheet.method_108(true);
			return status;
		}

		/// <summary>
		/// Collects the two pieces of a pivot part. Item3 gives the stream offset and Item4 gives
		/// the raw XML bytes, which are wrapped in a MemoryStream for the XmlTextReader. Other
		/// types return Continue.
		/// </summary>
		internal int ReadDrawingPart(byte recordType, long recordLength, StreamSet streams)
		{
			int result = StatusCodes.Success;
			switch ((PhaseKind)recordType)
			{
			case PhaseKind.Item3:
				streams.Offset(this.get_Reader().method_68());
				break;
			case PhaseKind.Item4:
			{
				byte[] array = this.get_Reader().method_93((int)recordLength);
				Encoding.Default.GetString(array);
				streams.TertiaryStream(new MemoryStream(array));
				break;
			}
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Links every pivot table of every sheet to its cache. The cache is looked up in the
		/// workbook by the table's int_11, and a back-reference to the owning collection is set on
		/// the table. When the cache has a field list, the k-th field of the table receives the
		/// k-th cache entry; this assumes the table has at least as many fields as the cache list
		/// has entries. Tables with no cache or no cache fields are linked but keep their field
		/// caches unchanged.
		/// </summary>
		internal void LoadPivotTables()
		{
			for (int i = 0; i < this.get_Context().method_20().Count; i++)
			{
				Worksheet4 sheet = this.get_Context().method_20().method_35(i);
				if (sheet.class1629_0 != null && sheet.class1629_0.Count > 0)
				{
					for (int j = 0; j < sheet.class1629_0.Count; j++)
					{
						NameRecord pivotTable = sheet.class1629_0.method_24(j);
						pivotTable.class1603_0 = this.get_Context().method_20().method_165().method_9(pivotTable.int_11);
						pivotTable.class1629_0 = sheet.class1629_0;
						if (pivotTable.class1603_0 != null && pivotTable.class1603_0.arrayList_0 != null)
						{
							for (int k = 0; k < pivotTable.class1603_0.arrayList_0.Count; k++)
							{
								pivotTable.method_45().method_3(k).Cache = (FieldCache)pivotTable.class1603_0.arrayList_0[k];
							}
							this.ApplyCellStyles(pivotTable);
						}
					}
				}
			}
		}

		/// <summary>
		/// For every pivot field that has checked items, walks the calculated fields of the cache's
		/// ChangeTracker and updates those whose first ItemIndexList points at this field's Index.
		/// The axis code decides ushort_0: const_2 gives 2, const_3 gives 4, const_4 gives 8, and
		/// any other axis leaves the value as it was. Method_2 is then called again with the
		/// entry's own method_0 and method_8 results so it picks up the change. Nothing happens
		/// when the cache has no class1611_0.
		/// </summary>
		internal void ApplyCellStyles(NameRecord pivotTable)
		{
			for (int i = 0; i < pivotTable.method_45().method_2(); i++)
			{
				PivotField2 field = pivotTable.method_45().method_3(i);
				if (field.HasItemsChecked() && pivotTable.class1603_0.class1611_0 != null)
				{
					ChangeTracker tracker = pivotTable.class1603_0.class1611_0;
					for (int j = 0; j < tracker.Count; j++)
					{
						CalculatedField calculated = tracker.method_0(j);
						ItemIndexList indexList = (ItemIndexList)calculated.class1651_0.arrayList_0[0];
						if (indexList.method_3() == field.Index)
						{
							if (field.enum576_0 == AxisTypeCode.const_2)
							{
								indexList.ushort_0 = 2;
							}
							else if (field.enum576_0 == AxisTypeCode.const_3)
							{
								indexList.ushort_0 = 4;
							}
							else if (field.enum576_0 == AxisTypeCode.const_4)
							{
								indexList.ushort_0 = 8;
							}
							calculated.method_2(calculated.method_0(), calculated.method_8());
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads one data-validation band. Zero sets bool_1. One parses the space-separated range
		/// list. Two reads one rule and attaches it to the band. Unrecognised types fall through
		/// and return Success rather than Continue.
		/// </summary>
		internal int ReadDataValidation(byte recordType, long recordLength, Band band)
		{
			int result = StatusCodes.Success;
			switch ((StateKind)recordType)
			{
			case StateKind.Zero:
				band.bool_1 = this.get_Reader().method_64();
				break;
			case StateKind.One:
			{
				ArrayList ranges = new ArrayList();
				string text = this.get_Reader().method_80((int)recordLength);
				if (text != null && text.Length > 0)
				{
					this.ParseRanges(text, ranges);
				}
				// Bands whose bool_1 is set only collect the ranges. Otherwise the band is also
				// registered with the current sheet's method_165 collection and points back to it.
				// Zero therefore has to come before One for the flag to change which path is
				// taken.
				if (band.bool_1)
				{
					band.arrayList_1.AddRange(ranges);
				}
				else
				{
					band.arrayList_1.AddRange(ranges);
					this.CurrentSheet().method_165().method_6(band);
					band.class1989_0 = this.CurrentSheet().method_165();
				}
				break;
			}
			case StateKind.Two:
			{
				Cell4 rule = new Cell4(band);
				result = this.get_Parser().method_8<Cell4>(recordLength, new GenericValueHandler<Cell4>(this.ReadConditionalFormat), rule);
				band.method_16(rule);
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Fills one conditional-format rule from its child records. Simple values go through the
		/// rule's setters or through OfficeValueConverters. Nested structures go to
		/// ReadFormulaRange (colour scale), ReadDataBar and ReadColorScale. Const_2 and const_17
		/// are read and discarded so the stream stays aligned. Unknown types return Continue.
		/// </summary>
		internal int ReadConditionalFormat(byte recordType, long recordLength, Cell4 rule)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum140.const_0:
				rule.method_52().method_2(this.get_Reader().method_64());
				break;
			case (byte)Enum140.const_1:
				rule.method_49().method_4(this.get_Reader().method_64());
				break;
			case (byte)Enum140.const_2:
				this.get_Reader().method_68();
				break;
			case (byte)Enum140.const_3:
				rule.method_52().method_4(this.get_Reader().method_64());
				break;
			case (byte)Enum140.const_4:
				OfficeValueConverters.ApplyFillCode(this.get_Reader().method_62(), rule);
				break;
			case (byte)Enum140.const_5:
				rule.method_49().method_2(this.get_Reader().method_64());
				break;
			case (byte)Enum140.const_6:
				rule.method_21(this.get_Reader().method_68());
				break;
			case (byte)Enum140.const_7:
				rule.method_49().method_6(this.get_Reader().method_68());
				break;
			case (byte)Enum140.const_8:
				rule.method_52().method_6(this.get_Reader().method_68());
				break;
			case (byte)Enum140.const_9:
				rule.method_19(this.get_Reader().method_64());
				break;
			case (byte)Enum140.const_10:
				rule.method_54(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum140.const_11:
				rule.method_56(TextUtil.smethod_154(this.get_Reader().method_80((int)recordLength)));
				break;
			case (byte)Enum140.const_12:
				rule.method_28(OfficeValueConverters.ToFillKind(this.get_Reader().method_62()));
				break;
			// Colour scale. ReadFormulaRange fills colorScaleValues with the condition values and
			// colorScaleColors with the colours, in stream order. Two values map to the low and
			// high ends (value 0 to class1990_2, value 1 to class1990_0). Three values also fill
			// the middle class1990_1. Any other count clears the scale with method_48(null). Both
			// collectors are emptied afterwards so the next rule starts fresh. The colour list is
			// indexed in step with the values, which assumes one colour per value.
			case (byte)Enum140.const_13:
				this.colorScaleValues = new Class1991(rule);
				result = this.get_Parser().method_8<Cell4>(recordLength, new GenericValueHandler<Cell4>(this.ReadFormulaRange), rule);
				if (this.colorScaleValues.Count == 2)
				{
					rule.method_46().class1990_2 = this.colorScaleValues.method_1(0);
					rule.method_46().class1990_0 = this.colorScaleValues.method_1(1);
					rule.method_46().method_16((ColorChoice)this.colorScaleColors[0]);
					rule.method_46().method_12((ColorChoice)this.colorScaleColors[1]);
				}
				else if (this.colorScaleValues.Count == 3)
				{
					rule.method_46().class1990_2 = this.colorScaleValues.method_1(0);
					rule.method_46().class1990_1 = this.colorScaleValues.method_1(1);
					rule.method_46().class1990_0 = this.colorScaleValues.method_1(2);
					rule.method_46().method_16((ColorChoice)this.colorScaleColors[0]);
					rule.method_46().method_14((ColorChoice)this.colorScaleColors[1]);
					rule.method_46().method_12((ColorChoice)this.colorScaleColors[2]);
				}
				else
				{
					rule.method_48(null);
				}
				this.colorScaleValues = null;
				this.colorScaleColors.Clear();
				break;
			case (byte)Enum140.const_14:
				result = this.get_Parser().method_8<Cell4>(recordLength, new GenericValueHandler<Cell4>(this.ReadDataBar), rule);
				break;
			case (byte)Enum140.const_15:
				rule.method_11(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum140.const_16:
				result = this.get_Parser().method_8<Cell4>(recordLength, new GenericValueHandler<Cell4>(this.ReadColorScale), rule);
				break;
			case (byte)Enum140.const_17:
				this.get_Reader().method_68();
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Reads the group that hangs off the rule's method_42 object. Zero reads one condition
		/// value and appends it to its method_4 list. One, Three and Four set converted or boolean
		/// properties. Two is read and discarded. Five reads an icon range, which is attached only
		/// when class2000_0 already exists and is otherwise dropped after parsing.
		/// </summary>
		internal int ReadColorScale(byte recordType, long recordLength, Cell4 rule)
		{
			int result = StatusCodes.Success;
			switch ((EnvironmentKind)recordType)
			{
			case EnvironmentKind.Zero:
			{
				ArgumentValue cfValue = new ArgumentValue(rule);
				result = this.get_Parser().method_8<ArgumentValue>(recordLength, new GenericValueHandler<ArgumentValue>(this.ReadCfValue), cfValue);
				rule.method_42().method_4().method_2(cfValue);
				break;
			}
			case EnvironmentKind.One:
				rule.method_42().method_6(OfficeValueConverters.ToTextureKind(this.get_Reader().method_62()));
				break;
			case EnvironmentKind.Two:
				this.get_Reader().method_64();
				break;
			case EnvironmentKind.Three:
				rule.method_42().method_13(this.get_Reader().method_64());
				break;
			case EnvironmentKind.Four:
				rule.method_42().method_11(this.get_Reader().method_64());
				break;
			case EnvironmentKind.Five:
			{
				SharedFormulaRange iconRange = new SharedFormulaRange();
				result = this.get_Parser().method_8<SharedFormulaRange>(recordLength, new GenericValueHandler<SharedFormulaRange>(this.ReadIconSet), iconRange);
				if (rule.method_42().class2000_0 != null)
				{
					rule.method_42().class2000_0.method_3(iconRange);
				}
				break;
			}
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Fills an icon range. One takes a plain int. Zero takes the same int read, cut to a byte
		/// and converted by ToTextureKind.
		/// </summary>
		internal int ReadIconSet(byte recordType, long recordLength, SharedFormulaRange iconRange)
		{
			int result = StatusCodes.Success;
			switch ((SizeMode)recordType)
			{
			case SizeMode.One:
				iconRange.method_4(this.get_Reader().method_68());
				break;
			case SizeMode.Zero:
				iconRange.method_2(OfficeValueConverters.ToTextureKind((byte)this.get_Reader().method_68()));
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Fills the rule's method_44 data-bar object. A condition value is kept only when its kind
		/// is const_6 (stored as class1990_1) or const_7 (stored as class1990_0); values of other
		/// kinds are parsed and dropped. Colour records go through ReadSheetRange and pass on only
		/// its ColorChoice. The three boolean records const_11 to const_13 change state only when
		/// true, so a false value leaves the object's default in place.
		/// </summary>
		internal int ReadDataBar(byte recordType, long recordLength, Cell4 rule)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum142.const_0:
			{
				ArgumentValue cfValue = new ArgumentValue(rule);
				result = this.get_Parser().method_8<ArgumentValue>(recordLength, new GenericValueHandler<ArgumentValue>(this.ReadCfValue), cfValue);
				if (cfValue.method_13() == ConditionValueKind.const_6)
				{
					rule.method_44().class1990_1 = cfValue;
				}
				else if (cfValue.method_13() == ConditionValueKind.const_7)
				{
					rule.method_44().class1990_0 = cfValue;
				}
				break;
			}
			case (byte)Enum142.const_1:
				rule.method_44().method_21(this.ReadSheetRange((int)recordLength).class2360_0);
				break;
			case (byte)Enum142.const_2:
				rule.method_44().method_25(this.get_Reader().method_68());
				break;
			case (byte)Enum142.const_3:
				rule.method_44().method_23(this.get_Reader().method_68());
				break;
			case (byte)Enum142.const_4:
				rule.method_44().method_27(this.get_Reader().method_64());
				break;
			case (byte)Enum142.const_5:
				rule.method_44().method_12().method_8(this.ReadSheetRange((int)recordLength).class2360_0);
				break;
			case (byte)Enum142.const_6:
				rule.method_44().method_11().method_2(this.ReadSheetRange((int)recordLength).class2360_0);
				break;
			case (byte)Enum142.const_7:
				rule.method_44().method_2(this.ReadSheetRange((int)recordLength).class2360_0);
				break;
			case (byte)Enum142.const_8:
				rule.method_44().method_12().method_2(this.ReadSheetRange((int)recordLength).class2360_0);
				break;
			case (byte)Enum142.const_9:
				rule.method_44().method_6((DataBarAxisMode)this.get_Reader().method_68());
				break;
			case (byte)Enum142.const_10:
				rule.method_44().method_10((ResultKind)this.get_Reader().method_68());
				break;
			case (byte)Enum142.const_11:
				if (this.get_Reader().method_64())
				{
					rule.method_44().method_8(CalcMode2.const_1);
				}
				break;
			case (byte)Enum142.const_12:
				if (this.get_Reader().method_64())
				{
					rule.method_44().method_12().method_12(FlagState.const_1);
				}
				break;
			case (byte)Enum142.const_13:
				if (this.get_Reader().method_64())
				{
					rule.method_44().method_12().method_6(FlagState.const_1);
				}
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Used only while a colour scale is being read, because it writes into colorScaleValues,
		/// which ReadConditionalFormat sets just before. One appends a colour and Zero appends a
		/// condition value, so the two lists grow in the order the records appear.
		/// </summary>
		internal int ReadFormulaRange(byte recordType, long recordLength, Cell4 rule)
		{
			int result = StatusCodes.Success;
			switch ((ToggleMode)recordType)
			{
			case ToggleMode.One:
			{
				ColorChoice color = this.ReadSheetRange((int)recordLength).class2360_0;
				this.colorScaleColors.Add(color);
				break;
			}
			case ToggleMode.Zero:
			{
				ArgumentValue cfValue = new ArgumentValue(rule);
				result = this.get_Parser().method_8<ArgumentValue>(recordLength, new GenericValueHandler<ArgumentValue>(this.ReadCfValue), cfValue);
				this.colorScaleValues.method_2(cfValue);
				break;
			}
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Fills one condition value: Zero is a boolean, One is a type byte converted by
		/// ToBlipFillMode, and both Two and Three give the same string setter the text of
		/// recordLength characters.
		/// </summary>
		internal int ReadCfValue(byte recordType, long recordLength, ArgumentValue cfValue)
		{
			int result = StatusCodes.Success;
			switch ((GlyphKind)recordType)
			{
			case GlyphKind.Zero:
				cfValue.method_16(this.get_Reader().method_64());
				break;
			case GlyphKind.One:
				cfValue.method_14(OfficeValueConverters.ToBlipFillMode(this.get_Reader().method_62()));
				break;
			case GlyphKind.Two:
			case GlyphKind.Three:
				cfValue.method_2(this.get_Reader().method_80((int)recordLength));
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Handles type 0 only. A CellFormat3 owned by the sheet's method_172 collection is filled
		/// by ReadColumnProperties and then added to that collection whatever status the parse
		/// returned.
		/// </summary>
		internal int ReadColumnDefinitions(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			if (recordType != 0)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				CellFormat3 format = new CellFormat3(sheet.method_172());
				result = this.get_Parser().method_8<CellFormat3>(recordLength, new GenericValueHandler<CellFormat3>(this.ReadColumnProperties), format);
				sheet.method_172().method_3(format);
			}
			return result;
		}

		/// <summary>
		/// Maps each property record onto the CellFormat3: doubles, booleans, enum bytes, colours
		/// through ReadSheetRange, a string, and a nested rule list. There is no default case, so
		/// unrecognised types return Success. Const_5 is read and discarded to keep the stream
		/// aligned.
		/// </summary>
		internal int ReadColumnProperties(byte recordType, long recordLength, CellFormat3 format)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum153.const_1:
				format.method_51(this.get_Reader().method_72());
				break;
			case (byte)Enum153.const_2:
				format.method_55(this.get_Reader().method_72());
				break;
			case (byte)Enum153.const_3:
				format.method_40(this.get_Reader().method_72());
				break;
			case (byte)Enum153.const_4:
				format.method_6((SparklineKind)this.get_Reader().method_62());
				break;
			case (byte)Enum153.const_5:
				this.get_Reader().method_64();
				break;
			case (byte)Enum153.const_6:
				format.method_8(OfficeValueConverters.ToOrientationKind(this.get_Reader().method_62()));
				break;
			case (byte)Enum153.const_7:
				format.method_32(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_8:
				format.method_12(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_9:
				format.method_16(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_10:
				format.method_24(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_11:
				format.method_28(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_12:
				format.method_20(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_13:
				format.method_44(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_14:
				format.method_10(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_15:
				format.method_53((SparklineAxisKind)this.get_Reader().method_62());
				break;
			case (byte)Enum153.const_16:
				format.method_49((SparklineAxisKind)this.get_Reader().method_62());
				break;
			case (byte)Enum153.const_17:
				format.method_38(this.get_Reader().method_64());
				break;
			case (byte)Enum153.const_18:
				format.method_36(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_19:
				format.method_22(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_20:
				format.method_42(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_21:
				format.method_34(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_22:
				format.method_26(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_23:
				format.method_30(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_24:
				format.method_14(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_25:
				format.method_18(this.ReadSheetRange(recordLength));
				break;
			case (byte)Enum153.const_26:
				format.method_47(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum153.const_27:
				result = this.get_Parser().method_8<ConditionalFormatRuleList>(recordLength, new GenericValueHandler<ConditionalFormatRuleList>(this.ReadColumnFilterSet), format.method_4());
				break;
			}
			return result;
		}

		/// <summary>
		/// Only type 28 is read. Each such record becomes a ConditionalFormatRule filled by
		/// ReadColumnFilterValues and appended to the list; other types return Success unchanged.
		/// </summary>
		internal int ReadColumnFilterSet(byte recordType, long recordLength, ConditionalFormatRuleList ruleList)
		{
			int result = StatusCodes.Success;
			if (recordType == 28)
			{
				ConditionalFormatRule rule = new ConditionalFormatRule(ruleList);
				result = this.get_Parser().method_8<ConditionalFormatRule>(recordLength, new GenericValueHandler<ConditionalFormatRule>(this.ReadColumnFilterValues), rule);
				ruleList.method_4(rule);
			}
			return result;
		}

		/// <summary>
		/// Const_30 holds a string that DateConverter.smethod_3 splits into two integers, stored by
		/// method_5 and method_10; const_29 stores the string as is.
		/// </summary>
		internal int ReadColumnFilterValues(byte recordType, long recordLength, ConditionalFormatRule rule)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum153.const_30:
			{
				int first = 0;
				int second = 0;
				DateConverter.smethod_3(this.get_Reader().method_80((int)recordLength), out first, out second);
				rule.method_5(first);
				rule.method_10(second);
				break;
			}
			case (byte)Enum153.const_29:
				rule.method_2(this.get_Reader().method_80((int)recordLength));
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Builds a ColorStyleCore from the context and sets its class2360_0 to a ColorChoice that
		/// the parser's own method_12 callback fills from the record. Callers use either the whole
		/// style or only that ColorChoice.
		/// </summary>
		internal ColorStyleCore ReadSheetRange(long recordLength)
		{
			ColorStyleCore style = this.get_Context().method_23();
			ColorChoice color = new ColorChoice(false);
			this.get_Parser().method_11<ColorChoice>(recordLength, new GenericValueHandler<ColorChoice>(this.get_Parser().method_12), color);
			style.class2360_0 = color;
			return style;
		}

		/// <summary>
		/// Sets print flags and the six header and footer texts of the page setup. Every text
		/// record is handled the same way: CRLF pairs are turned into LF, FormatApplier.smethod_7
		/// splits the text, and the first three entries go to sections 0 to 2 of the matching
		/// setter. Null entries leave that section unchanged. The loops index up to 2, so the split
		/// result must have at least three elements.
		/// </summary>
		internal int ReadPageSetup(byte recordType, long recordLength, PageSetup2 pageSetup)
		{
			int result = StatusCodes.Success;
			Enum157 section = (Enum157)recordType;
			switch (section)
			{
			case Enum157.const_0:
				pageSetup.SetPrintHeadingsFlag(this.get_Reader().method_64());
				break;
			case Enum157.const_1:
				pageSetup.SetDraftFlag(this.get_Reader().method_64());
				break;
			case Enum157.const_2:
				pageSetup.SetBlackAndWhiteFlag(this.get_Reader().method_64());
				break;
			case Enum157.const_3:
				pageSetup.SetPrintNotesFlag(this.get_Reader().method_64());
				break;
			case Enum157.const_4:
			{
				string[] array = FormatApplier.smethod_7(this.get_Reader().method_80((int)recordLength).Replace("\r\n", "\n"));
				for (int i = 0; i < 3; i++)
				{
					if (array[i] != null)
					{
						pageSetup.SetFirstHeaderSection(i, array[i]);
					}
				}
				break;
			}
			case Enum157.const_5:
			{
				string[] array = FormatApplier.smethod_7(this.get_Reader().method_80((int)recordLength).Replace("\r\n", "\n"));
				for (int j = 0; j < 3; j++)
				{
					if (array[j] != null)
					{
						pageSetup.SetEvenHeaderSection(j, array[j]);
					}
				}
				break;
			}
			case Enum157.const_6:
			{
				string[] array = FormatApplier.smethod_7(this.get_Reader().method_80((int)recordLength).Replace("\r\n", "\n"));
				for (int k = 0; k < 3; k++)
				{
					if (array[k] != null)
					{
						pageSetup.SetFirstFooterSection(k, array[k]);
					}
				}
				break;
			}
			case Enum157.const_7:
			{
				string[] array = FormatApplier.smethod_7(this.get_Reader().method_80((int)recordLength).Replace("\r\n", "\n"));
				for (int l = 0; l < 3; l++)
				{
					if (array[l] != null)
					{
						pageSetup.SetEvenFooterSection(l, array[l]);
					}
				}
				break;
			}
			case Enum157.const_8:
			{
				string[] array = FormatApplier.smethod_7(this.get_Reader().method_80((int)recordLength).Replace("\r\n", "\n"));
				for (int m = 0; m < 3; m++)
				{
					if (array[m] != null)
					{
						pageSetup.SetFooterSection(m, array[m]);
					}
				}
				break;
			}
			case Enum157.const_9:
			{
				string[] array = FormatApplier.smethod_7(this.get_Reader().method_80((int)recordLength).Replace("\r\n", "\n"));
				for (int n = 0; n < 3; n++)
				{
					if (array[n] != null)
					{
						pageSetup.SetHeaderSection(n, array[n]);
					}
				}
				break;
			}
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Const_0 and const_1 are read and discarded. Const_2 reads a break item into a
		/// ColumnBreak. An id of -1 drops the item. When both min and max are -1 the break goes to
		/// method_5(0, id); otherwise a missing min becomes 0. For example id 5, min -1, max 10
		/// calls method_2(0, 10, 5). Unrecognised types return Success.
		/// </summary>
		internal int ReadRowBreaks(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			Enum158 kind = (Enum158)recordType;
			switch (kind)
			{
			case Enum158.const_0:
				this.get_Reader().method_68();
				break;
			case Enum158.const_1:
				this.get_Reader().method_68();
				break;
			case Enum158.const_2:
			{
				ColumnBreak pageBreak = new ColumnBreak(0);
				result = this.get_Parser().method_8<ColumnBreak>(recordLength, new GenericValueHandler<ColumnBreak>(this.ReadRowBreakItem), pageBreak);
				int id = pageBreak.method_4();
				int min = pageBreak.method_0();
				int max = pageBreak.method_1();
				if (id != -1)
				{
					if (min == -1 && max == -1)
					{
						sheet.method_62().method_5(0, id);
					}
					else
					{
						if (min == -1)
						{
							min = 0;
						}
						sheet.method_62().method_2(min, max, id);
					}
				}
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Fills one break item: const_3 goes to method_5, const_5 to method_3 and const_6 to
		/// method_2. The booleans const_4 and const_7 are read and discarded.
		/// </summary>
		internal int ReadRowBreakItem(byte recordType, long recordLength, ColumnBreak pageBreak)
		{
			int result = StatusCodes.Success;
			Enum158 kind = (Enum158)recordType;
			switch (kind)
			{
			case Enum158.const_3:
				pageBreak.method_5(this.get_Reader().method_68());
				break;
			case Enum158.const_4:
				this.get_Reader().method_64();
				break;
			case Enum158.const_5:
				pageBreak.method_3(this.get_Reader().method_68());
				break;
			case Enum158.const_6:
				pageBreak.method_2(this.get_Reader().method_68());
				break;
			case Enum158.const_7:
				this.get_Reader().method_64();
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Same break layout as ReadRowBreaks, but written to the sheet's method_60 collection with
		/// the id as the first argument. Both ends missing gives method_5(id, 0); otherwise, for
		/// example, id 3, min -1, max 7 gives method_2(3, 0, 7).
		/// </summary>
		internal int ReadColumnBreaks(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			Enum158 kind = (Enum158)recordType;
			switch (kind)
			{
			case Enum158.const_0:
				this.get_Reader().method_68();
				break;
			case Enum158.const_1:
				this.get_Reader().method_68();
				break;
			case Enum158.const_2:
			{
				Hyperlink2 pageBreak = new Hyperlink2(0);
				result = this.get_Parser().method_8<Hyperlink2>(recordLength, new GenericValueHandler<Hyperlink2>(this.ReadColumnBreakItem), pageBreak);
				int min = pageBreak.method_0();
				int max = pageBreak.method_1();
				if (pageBreak.method_4() != -1)
				{
					if (min == -1 && max == -1)
					{
						sheet.method_60().method_5(pageBreak.method_4(), 0);
					}
					else
					{
						if (min == -1)
						{
							min = 0;
						}
						sheet.method_60().method_2(pageBreak.method_4(), min, max);
					}
				}
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Same field mapping as ReadRowBreakItem, applied to a Hyperlink2 item.
		/// </summary>
		internal int ReadColumnBreakItem(byte recordType, long recordLength, Hyperlink2 pageBreak)
		{
			int result = StatusCodes.Success;
			Enum158 kind = (Enum158)recordType;
			switch (kind)
			{
			case Enum158.const_3:
				pageBreak.method_5(this.get_Reader().method_68());
				break;
			case Enum158.const_4:
				this.get_Reader().method_64();
				break;
			case Enum158.const_5:
				pageBreak.method_3(this.get_Reader().method_68());
				break;
			case Enum158.const_6:
				pageBreak.method_2(this.get_Reader().method_68());
				break;
			case Enum158.const_7:
				this.get_Reader().method_64();
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Const_0 holds a nested list of link entries read by ReadHyperlinkTarget. The other
		/// records set the list's bool_0, int_0 and int_1 directly.
		/// </summary>
		internal int ReadHyperlinks(byte recordType, long recordLength, FontOptionList links)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum146.const_0:
				result = this.get_Parser().method_8<FontOptionList>(recordLength, new GenericValueHandler<FontOptionList>(this.ReadHyperlinkTarget), links);
				break;
			case (byte)Enum146.const_2:
				links.bool_0 = this.get_Reader().method_64();
				break;
			case (byte)Enum146.const_3:
				links.int_0 = this.get_Reader().method_68();
				break;
			case (byte)Enum146.const_4:
				links.int_1 = this.get_Reader().method_68();
				break;
			default:
				result = StatusCodes.Continue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Each type-1 record creates a new entry in the current sheet's method_129 collection
		/// using the index from method_2, fills it and then calls RefreshText with its own two
		/// texts. The refresh runs only after both text and alternate text have been read.
		/// </summary>
		internal int ReadHyperlinkTarget(byte recordType, long recordLength, FontOptionList links)
		{
			int result = StatusCodes.Success;
			if (recordType != 1)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				CellRecord2 link = this.CurrentSheet().method_129().method_4(this.CurrentSheet().method_129().method_2());
				result = this.get_Parser().method_11<CellRecord2>(recordLength, new GenericValueHandler<CellRecord2>(this.ReadHyperlinkFields), link);
				link.RefreshText(link.get_Text(), link.get_AlternateText());
			}
			return result;
		}

		/// <summary>
		/// Maps each field record onto the link entry through converters or direct setters.
		/// Const_14 is stored inverted, so a true in the stream turns Wrapped off. Const_17 appends
		/// parsed ranges to the entry's own range list.
		/// </summary>
		internal int ReadHyperlinkFields(byte recordType, long recordLength, CellRecord2 link)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum146.const_5:
				link.set_FormatKind(OfficeValueConverters.ToLineJoinKind(this.get_Reader().method_62()));
				break;
			case (byte)Enum146.const_6:
				link.set_Bordered(this.get_Reader().method_64());
				break;
			case (byte)Enum146.const_7:
				link.set_Comment(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum146.const_8:
				link.set_Tag(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum146.const_9:
				link.set_Alignment(OfficeValueConverters.ToAlignmentKind(this.get_Reader().method_62()));
				break;
			case (byte)Enum146.const_10:
				link.set_Origin((CellOrigin)this.get_Reader().method_62());
				break;
			case (byte)Enum146.const_11:
				link.set_Mode(OfficeValueConverters.ToFillPresetKind(this.get_Reader().method_62()));
				break;
			case (byte)Enum146.const_12:
				link.set_Prefix(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum146.const_13:
				link.set_Suffix(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum146.const_14:
				link.set_Wrapped(!this.get_Reader().method_64());
				break;
			case (byte)Enum146.const_15:
				link.set_Enabled(this.get_Reader().method_64());
				break;
			case (byte)Enum146.const_16:
				link.set_Visible(this.get_Reader().method_64());
				break;
			case (byte)Enum146.const_17:
				this.ParseRanges(this.get_Reader().method_80((int)recordLength), link.get_Ranges());
				break;
			// Values that do not start with '=' are turned into a quoted string formula before
			// TextUtil.smethod_8 processes them. For example abc becomes ="abc", an empty value
			// becomes ="", and =A1 is kept as it is.
			case (byte)Enum146.const_18:
			{
				string text = this.get_Reader().method_80((int)recordLength);
				if (text.Length == 0 || text[0] != '=')
				{
					text = "=\"" + text + "\"";
				}
				link.set_Text(TextUtil.smethod_8(text));
				break;
			}
			case (byte)Enum146.const_19:
			{
				string alternateText = this.get_Reader().method_80((int)recordLength);
				if (alternateText.Length == 0 || alternateText[0] != '=')
				{
					alternateText = "=\"" + alternateText + "\"";
				}
				link.set_AlternateText(TextUtil.smethod_8(alternateText));
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Splits the text on single spaces and trims each part. Empty parts, such as the one a
		/// double space produces, are skipped, so "A1:B2  D4" adds two CellArea2 items.
		/// </summary>
		private void ParseRanges(string text, ArrayList ranges)
		{
			foreach (string part in text.Split(new char[]
			{
				' '
			}))
			{
				string trimmed = part.Trim();
				if (trimmed.Length > 0)
				{
					CellArea2 item = TextUtil.smethod_20(trimmed);
					ranges.Add(item);
				}
			}
		}

		/// <summary>
		/// Type 8 gives a text that CellArea2.Parse reads, and the area is added to the sheet's
		/// method_130 collection. Other types return Success unchanged.
		/// </summary>
		private int ReadRangeRecord(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			if (recordType == 8)
			{
				CellArea2 item = CellArea2.Parse(this.get_Reader().method_78((int)recordLength));
				sheet.method_10().method_130().method_1(item);
			}
			return result;
		}

		/// <summary>
		/// Reads one note record of type 20. The two flag fields are cleared first because they
		/// hold values from the previous note. Combination of the flags: neither set gives Code0,
		/// only the primary gives Code1, and the secondary with or without the primary gives Code2.
		/// The note is added to the sheet's method_9 collection only after its properties and flags
		/// are known.
		/// </summary>
		private int ReadCellNote(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			if (recordType != 20)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				this.notePrimaryFlag = false;
				this.noteSecondaryFlag = false;
				WorksheetCell note = new WorksheetCell(sheet.method_9());
				note.ApplyStyle();
				result = this.get_Parser().method_11<WorksheetCell>(recordLength, new GenericValueHandler<WorksheetCell>(this.ReadCellNoteProperties), note);
				if (this.notePrimaryFlag)
				{
					if (this.noteSecondaryFlag)
					{
						note.get_Comment().method_87(BorderStyle7.Code2);
					}
					else
					{
						note.get_Comment().method_87(BorderStyle7.Code1);
					}
				}
				else if (this.noteSecondaryFlag)
				{
					note.get_Comment().method_87(BorderStyle7.Code2);
				}
				else
				{
					note.get_Comment().method_87(BorderStyle7.Code0);
				}
				sheet.method_9().method_10(note);
			}
			return result;
		}

		/// <summary>
		/// Row and column go straight to the note. Const_2 holds the nested text block. Const_4 and
		/// const_6 set two ints on the comment's method_62().method_8() object. The many remaining
		/// int and double records are read and discarded so the stream stays aligned. Const_16 and
		/// const_17 feed the flag fields that ReadCellNote evaluates afterwards.
		/// </summary>
		private int ReadCellNoteProperties(byte recordType, long recordLength, WorksheetCell note)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum135.const_0:
				note.set_Row(this.get_Reader().method_68());
				break;
			case (byte)Enum135.const_1:
				note.set_Column(this.get_Reader().method_68());
				break;
			case (byte)Enum135.const_2:
				result = this.get_Parser().method_8<WorksheetCell>(recordLength, new GenericValueHandler<WorksheetCell>(this.ReadCellNoteText), note);
				break;
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum135.const_4:
				note.get_Comment().method_62().method_8().method_15(this.get_Reader().method_68());
				break;
			case (byte)Enum135.const_5:
				this.get_Reader().method_68();
				break;
			case (byte)Enum135.const_6:
				note.get_Comment().method_62().method_8().method_11(this.get_Reader().method_68());
				break;
			case (byte)Enum135.const_7:
				this.get_Reader().method_68();
				break;
			case (byte)Enum135.const_8:
				this.get_Reader().method_68();
				break;
			case (byte)Enum135.const_9:
				this.get_Reader().method_68();
				break;
			case (byte)Enum135.const_10:
				this.get_Reader().method_68();
				break;
			case (byte)Enum135.const_11:
				this.get_Reader().method_68();
				break;
			case (byte)Enum135.const_12:
				this.get_Reader().method_72();
				break;
			case (byte)Enum135.const_13:
				this.get_Reader().method_72();
				break;
			case (byte)Enum135.const_14:
				this.get_Reader().method_72();
				break;
			case (byte)Enum135.const_15:
				this.get_Reader().method_72();
				break;
			case (byte)Enum135.const_16:
				this.notePrimaryFlag = this.get_Reader().method_64();
				break;
			case (byte)Enum135.const_17:
				this.noteSecondaryFlag = this.get_Reader().method_64();
				break;
			case (byte)Enum135.const_18:
				break;
			}
			return result;
		}

		/// <summary>
		/// Only type 3 is read. After the text fields are parsed, the format gets a new empty run
		/// list. The StringBuilder stays empty, so when there is text the single CellRecord always
		/// starts at 0 and spans the full length of method_21.
		/// </summary>
		private int ReadCellNoteText(byte recordType, long recordLength, WorksheetCell note)
		{
			int result = StatusCodes.Success;
			if (recordType != 3)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				result = this.get_Parser().method_8<WorksheetCell>(recordLength, new GenericValueHandler<WorksheetCell>(this.ReadCellNoteTextFields), note);
				note.GetFormat().method_39(new ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				if (note.GetFormat().method_21() != null)
				{
					CellRecord value = new CellRecord(stringBuilder.Length, note.GetFormat().method_21().Length, this.get_Context().method_20(), true);
					note.GetFormat().method_38().Add(value);
				}
			}
			return result;
		}

		/// <summary>
		/// Const_0 stores the note's main string and const_3 its label. The other string, boolean
		/// and skip records are read and thrown away so later fields start at the right place.
		/// </summary>
		private int ReadCellNoteTextFields(byte recordType, long recordLength, WorksheetCell note)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum136.const_0:
				note.GetFormat().method_22(this.get_Reader().method_78((int)recordLength));
				break;
			case (byte)Enum136.const_1:
				this.get_Reader().method_78((int)recordLength);
				break;
			case (byte)Enum136.const_2:
				this.get_Reader().method_78((int)recordLength);
				break;
			case (byte)Enum136.const_3:
				note.set_Label(this.get_Reader().method_78((int)recordLength));
				break;
			case (byte)Enum136.const_4:
				this.get_Reader().method_78((int)recordLength);
				break;
			case (byte)Enum136.const_5:
				this.get_Reader().method_64();
				break;
			case (byte)Enum136.const_6:
				this.get_Reader().method_64();
				break;
			case (byte)Enum136.const_7:
				this.get_Reader().method_61(recordLength);
				break;
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum136.const_9:
				this.get_Reader().method_78((int)recordLength);
				break;
			case (byte)Enum136.const_10:
				this.get_Reader().method_78((int)recordLength);
				break;
			}
			return result;
		}

		/// <summary>
		/// Only type 6 is read. A ConditionalFormat is filled from its entries and appended to the
		/// sheet's method_64 collection after parsing.
		/// </summary>
		private int ReadConditionalFormats(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			if (recordType != 6)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				ConditionalFormat format = new ConditionalFormat();
				result = this.get_Parser().method_8<ConditionalFormat>(recordLength, new GenericValueHandler<ConditionalFormat>(this.ReadConditionalFormatEntry), format);
				sheet.method_64().method_6(format);
			}
			return result;
		}

		/// <summary>
		/// Zero is parsed as an area through TextUtil.smethod_20. One and Two both go to method_5,
		/// and Three goes to method_13.
		/// </summary>
		private int ReadConditionalFormatEntry(byte recordType, long recordLength, ConditionalFormat format)
		{
			int result = StatusCodes.Success;
			switch ((FenceKind)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case FenceKind.Zero:
				format.method_11(TextUtil.smethod_20(this.get_Reader().method_78((int)recordLength)));
				break;
			case FenceKind.One:
				format.method_5(this.get_Reader().method_78((int)recordLength));
				break;
			case FenceKind.Two:
				format.method_5(this.get_Reader().method_78((int)recordLength));
				break;
			case FenceKind.Three:
				format.method_13(this.get_Reader().method_78((int)recordLength));
				break;
			}
			return result;
		}

		/// <summary>
		/// Replays the saved row data. Const_10 is a row record with nested properties, and the row
		/// is created from them once they are all read. Const_35 holds an offset to a binary row
		/// block: the reader jumps there, reads the block through ReadRowData, jumps back, and
		/// returns Continue. Other types return Success unchanged.
		/// </summary>
		internal int ReadRowBlock(byte recordType, long recordLength)
		{
			int status = StatusCodes.Success;
			if (recordType != (byte)Enum103.const_10)
			{
				if (recordType == (byte)Enum103.const_35)
				{
					long position = this.get_Reader().method_87();
					this.get_Reader().method_59(this.get_Reader().method_68());
					this.ReadRowData((byte)this.get_Reader().method_106());
					this.get_Reader().method_59(position);
					status = StatusCodes.Continue;
				}
			}
			else
			{
				FormatSettings settings = new FormatSettings();
				status = this.get_Parser().method_11<FormatSettings>(recordLength, new GenericValueHandler<FormatSettings>(this.ReadRowProperties), settings);
				this.CreateRowFromHeader(settings);
			}
			return status;
		}

		/// <summary>
		/// Walks a binary row block after one call to method_108. Type 0 is a row header that
		/// creates the row, types 1 to 11 are cells of the most recent row, and any other type ends
		/// the block after a second method_108 call. The loop also stops when an iteration leaves
		/// the reader where it started, which keeps it from spinning on a record it cannot advance
		/// past. A header has to come before the first cell, since cells are placed in row.
		/// </summary>
		internal int ReadRowData(byte recordType)
		{
			int result = StatusCodes.Success;
			this.get_Reader().method_108();
			long position = -1L;
			Row2 row = null;
			while (position != this.get_Reader().method_87())
			{
				position = this.get_Reader().method_87();
				recordType = (byte)this.get_Reader().method_106();
				if (1 <= recordType && recordType <= 11)
				{
					this.ReadCellRecord(recordType, row);
				}
				else if (recordType != 0)
				{
					this.get_Reader().method_108();
					break;
				}
				else
				{
					FormatSettings settings = new FormatSettings();
					this.ReadRowHeader(recordType, settings);
					row = this.CreateRowFromHeader(settings);
				}
			}
			return result;
		}

		/// <summary>
		/// Reads one binary cell into the given row. The record end is computed up front, and the
		/// final seek goes there, so unread trailing bytes are skipped. The column is kept to its
		/// low 14 bits (0 to 16383). A style key is kept to its low 24 bits, and a key of 0 sets no
		/// style. The value's form depends on the record type, for example 5 and 9 read a double
		/// tagged "n", while 7 reads an int tagged "s" that SetCellValue uses as a string index.
		/// </summary>
		internal void ReadCellRecord(byte recordType, Row2 row)
		{
			long endPosition = this.get_Reader().method_107() + this.get_Reader().method_87();
			int column = this.get_Reader().method_68() & 16383;
			int rowIndex = row.method_44();
			this.currentCell = row.method_17(this.CurrentSheet().method_10().method_7(), column, false, false, false, 0);
			this.currentCell.SetRow(Convert.ToUInt16(rowIndex));
			long styleBits = this.get_Reader().method_68();
			string valueType = "s";
			string valueText = "";
			if ((styleBits & 16777215L) != 0L)
			{
				int styleKey = (int)(styleBits & 16777215L);
				ContextWrapper styles = ServiceRegistry.GetOrCreateContextWrapper(this.get_Context());
				// An unknown style key falls back to index 15.
				int styleIndex = 15;
				object obj = styles.hashtable_3[styleKey];
				if (obj != null)
				{
					styleIndex = (int)obj;
				}
				this.currentCell.SetCalcIndex(styleIndex);
			}
			if (2 == recordType)
			{
				int intValue = this.get_Reader().method_68();
				valueText = (intValue.ToString() ?? "");
				valueType = "n";
			}
			else if (3 == recordType || 11 == recordType)
			{
				// The error byte is mapped to its error text, for example 7 to #DIV/0! and 42 to
				// #N/A. An unlisted byte leaves valueText empty, so no value is written for the
				// cell.
				byte errorCode = this.get_Reader().method_62();
				switch (errorCode)
				{
				case 0:
					valueText = "#NULL!";
					break;
				case 7:
					valueText = "#DIV/0!";
					break;
				case 15:
					valueText = "#VALUE!";
					break;
				case 23:
					valueText = "#REF!";
					break;
				case 29:
					valueText = "#NAME?";
					break;
				case 36:
					valueText = "#NUM!";
					break;
				case 42:
					valueText = "#N/A";
					break;
				case 43:
					valueText = "#GETTING_DATA";
					break;
				}
				valueType = "e";
			}
			else if (4 == recordType)
			{
				valueText = (this.get_Reader().method_64() ? "1" : "0");
				valueType = "b";
			}
			else if (10 == recordType)
			{
				valueText = (this.get_Reader().method_64() ? "1" : "0");
				valueType = "b";
			}
			else if (6 == recordType)
			{
				valueText = this.get_Reader().method_77();
				valueType = "str";
			}
			else if (8 == recordType)
			{
				valueText = this.get_Reader().method_77();
				valueType = "str";
			}
			else if (5 == recordType)
			{
				double doubleValue = this.get_Reader().method_72();
				valueText = (doubleValue.ToString() ?? "");
				valueType = "n";
			}
			else if (9 == recordType)
			{
				double doubleValue = this.get_Reader().method_72();
				valueText = (doubleValue.ToString() ?? "");
				valueType = "n";
			}
			else if (7 == recordType)
			{
				int intValue = this.get_Reader().method_68();
				valueText = (intValue.ToString() ?? "");
				valueType = "s";
			}
			// Types 8 to 11 carry an extension block after the value. It must be consumed before
			// the flags word is read, although its parsed result is not kept.
			if (8 <= recordType && recordType <= 11)
			{
				Class132 extension = new Class132();
				this.ReadCellExtension(extension);
			}
			ushort flags = this.get_Reader().method_65();
			// Bit 4 of the flags word means formula details follow; only the low byte is passed
			// on. Bit 8192 means a shared-data block follows, which is skipped.
			if ((flags & 4) != 0)
			{
				Class132 formulaInfo = new Class132();
				this.ReadCellFlags((byte)flags, formulaInfo);
				this.ApplyCellValueType(formulaInfo, this.currentCell);
			}
			if ((flags & 8192) != 0)
			{
				this.SkipSharedData();
			}
			if (valueText != "")
			{
				this.SetCellValue(this.currentCell, valueText, valueType);
			}
			this.get_Reader().method_59(endPosition);
		}

		/// <summary>
		/// Skips a counted list of entries. Kind 1 is a boolean followed by a counted list of
		/// strings, kind 2 is a single string, and any other kind has no payload. A count of 0 or
		/// less reads nothing.
		/// </summary>
		internal void SkipSharedData()
		{
			long count = this.get_Reader().method_68();
			while (count-- > 0L)
			{
				byte kind = this.get_Reader().method_62();
				if (1 == kind)
				{
					this.get_Reader().method_64();
					long innerCount = this.get_Reader().method_68();
					while (innerCount-- > 0L)
					{
						this.get_Reader().method_77();
					}
				}
				else if (2 == kind)
				{
					this.get_Reader().method_77();
				}
			}
		}

		/// <summary>
		/// The low two bits become the formula type that ApplyCellValueType later switches on. One
		/// string is read and discarded, then bits 8, 16, 32, 64 and 128 each switch on one boolean
		/// of the formula info.
		/// </summary>
		internal void ReadCellFlags(byte flags, Class132 formulaInfo)
		{
			formulaInfo.method_23((byte)(flags & 3));
			this.get_Reader().method_77();
			if ((flags & 8) != 0)
			{
				formulaInfo.method_1(true);
			}
			if ((flags & 16) != 0)
			{
				formulaInfo.method_3(true);
			}
			if ((flags & 32) != 0)
			{
				formulaInfo.method_7(true);
			}
			if ((flags & 64) != 0)
			{
				formulaInfo.method_9(true);
			}
			if ((flags & 128) != 0)
			{
				formulaInfo.method_11(true);
			}
		}

		/// <summary>
		/// Decodes a binary row header into the settings. The row index keeps its low 20 bits and
		/// the height its low 13 bits. The second flag byte holds an outline level in bits 0 to 2
		/// (0 to 7, where 0 leaves the default) and the selected, hidden, locked and enabled bits.
		/// The height is only applied when it is non-zero and the locked bit is set; it is divided
		/// by TwipsPerPoint and marks the settings read-only. The second int becomes LastIndex only
		/// when the enabled bit is set. The last byte is skipped and the reader moves to the
		/// precomputed record end.
		/// </summary>
		internal void ReadRowHeader(byte recordType, FormatSettings settings)
		{
			long endPosition = this.get_Reader().method_107() + this.get_Reader().method_87();
			int rowIndex = this.get_Reader().method_68() & 1048575;
			settings.FirstIndex(rowIndex);
			int value = this.get_Reader().method_68();
			int height = (int)(this.get_Reader().method_65() & 8191);
			byte flags = this.get_Reader().method_62();
			if ((flags & 1) != 0)
			{
				settings.IsRequired(true);
			}
			if ((flags & 2) != 0)
			{
				settings.IsDefault(true);
			}
			byte flags2 = this.get_Reader().method_62();
			byte outlineLevel = (byte)(flags2 & 7);
			if (outlineLevel > 0)
			{
				settings.Precision(outlineLevel);
			}
			if ((flags2 & 8) != 0)
			{
				settings.IsSelected(true);
			}
			if ((flags2 & 16) != 0)
			{
				settings.IsHidden(true);
			}
			if ((flags2 & 32) != 0)
			{
				settings.IsLocked(true);
			}
			if (height != 0 && settings.IsLocked())
			{
				settings.Scale(height / OfficeValueConverters.TwipsPerPoint);
				settings.IsReadOnly(true);
			}
			if ((flags2 & 64) != 0)
			{
				settings.IsEnabled(true);
			}
			if (settings.IsEnabled())
			{
				settings.LastIndex(value);
			}
			this.get_Reader().method_62();
			this.get_Reader().method_59(endPosition);
		}

		/// <summary>
		/// Only bit 2 of the first byte is kept. One byte after it and the two trailing ints are
		/// skipped so the flags word that follows is read from the right place.
		/// </summary>
		internal void ReadCellExtension(Class132 extension)
		{
			byte flags = this.get_Reader().method_62();
			this.get_Reader().method_61(1L);
			if ((flags & 2) != 0)
			{
				extension.method_5(true);
			}
			this.get_Reader().method_68();
			this.get_Reader().method_68();
		}

		/// <summary>
		/// Creates or fetches the row at settings.FirstIndex and copies the collected settings onto
		/// it. An enabled row with LastIndex -1 only gets method_42(true). Otherwise LastIndex is
		/// looked up in the style table, with 15 as the fallback. The lookup happens only when the
		/// table has more entries than LastIndex; for example, with 10 entries key 3 is looked up
		/// and key 12 keeps 15. A key that is looked up but absent throws a FormulaException that
		/// names the row.
		/// </summary>
		internal Row2 CreateRowFromHeader(FormatSettings settings)
		{
			Row2 row = this.CurrentSheet().method_10().method_7().method_8(settings.FirstIndex(), false, false);
			if (settings.IsEnabled())
			{
				if (settings.LastIndex() == -1)
				{
					row.method_42(true);
				}
				else
				{
					object obj = 15;
					if (this._styleTable == null)
					{
						this._styleTable = ServiceRegistry.GetOrCreateContextWrapper(this.get_Context());
					}
					if (this._styleTable.hashtable_3.Count > settings.LastIndex())
					{
						obj = this._styleTable.hashtable_3[settings.LastIndex()];
					}
					if (obj != null)
					{
						row.method_26((int)obj);
						row.method_42(true);
					}
					else
					{
						throw new FormulaException(ErrorCode2.const_6, "Invalid row style Idx, rowid:" + settings.FirstIndex().ToString());
					}
				}
			}
			row.method_39(settings.IsSelected());
			if (settings.Precision() != -1)
			{
				row.method_47((byte)settings.Precision());
			}
			// Height, lock and read-only state are applied through FormatApplier with the row's
			// index; the row's own method_50 flag is then set to the inverse of IsLocked.
			FormatApplier.smethod_9(this.CurrentSheet().method_10(), row, settings.FirstIndex(), settings.Scale(), settings.IsLocked(), settings.IsReadOnly());
			row.method_50(!settings.IsLocked());
			if (settings.IsHidden())
			{
				row.method_37(settings.IsHidden());
			}
			if (settings.IsDefault())
			{
				row.method_22(true);
			}
			if (settings.IsRequired())
			{
				row.method_24(true);
			}
			return row;
		}

		/// <summary>
		/// Collects row settings from nested records. The row index is stored minus 1, so 1 becomes
		/// row 0. A height double also marks the settings read-only. Const_4 holds the row's cells:
		/// it creates the row from whatever settings were read so far, so all header fields must
		/// come before it. Unrecognised types return Success.
		/// </summary>
		internal int ReadRowProperties(byte recordType, long recordLength, FormatSettings settings)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum108.const_0:
				settings.FirstIndex(this.get_Reader().method_68() - 1);
				break;
			case (byte)Enum108.const_1:
				settings.LastIndex(this.get_Reader().method_68());
				break;
			case (byte)Enum108.const_2:
				settings.Scale(this.get_Reader().method_72());
				settings.IsReadOnly(true);
				break;
			case (byte)Enum108.const_3:
				settings.IsHidden(this.get_Reader().method_64());
				break;
			case (byte)Enum108.const_4:
			{
				Row2 row = this.CreateRowFromHeader(settings);
				result = this.get_Parser().method_8<Row2>(recordLength, new GenericValueHandler<Row2>(this.ReadRowCells), row);
				break;
			}
			case (byte)Enum108.const_6:
				settings.IsLocked(this.get_Reader().method_64());
				break;
			case (byte)Enum108.const_7:
				settings.Precision(Convert.ToInt16(this.get_Reader().method_68()));
				break;
			case (byte)Enum108.const_8:
				settings.IsSelected(this.get_Reader().method_64());
				break;
			}
			return result;
		}

		/// <summary>
		/// Only type 5 is read; each such record is one cell, parsed by ReadCellValue against the
		/// same row.
		/// </summary>
		internal int ReadRowCells(byte recordType, long recordLength, Row2 row)
		{
			int result = StatusCodes.Success;
			if (recordType != 5)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				result = this.get_Parser().method_8<Row2>(recordLength, new GenericValueHandler<Row2>(this.ReadCellValue), row);
			}
			return result;
		}

		/// <summary>
		/// Fills the cell that Five selects, so Five must come before the style, format, value and
		/// formula records of the same cell. One sets a style, with -1 or an unknown key giving
		/// index 15. Two sets _currentFormat, which stays in force for later cells until another
		/// Two arrives. Three (a double) and Six (a string) are stored according to that format.
		/// Four reads formula details and applies them at once.
		/// </summary>
		internal int ReadCellValue(byte recordType, long recordLength, Row2 row)
		{
			int result = StatusCodes.Success;
			switch ((SpaceWidth)recordType)
			{
			case SpaceWidth.Zero:
				this.get_Reader().method_80((int)recordLength);
				break;
			case SpaceWidth.One:
			{
				int styleKey = this.get_Reader().method_68();
				ContextWrapper styles = ServiceRegistry.GetOrCreateContextWrapper(this.get_Context());
				int styleIndex = 15;
				if (styleKey != -1)
				{
					object obj = styles.hashtable_3[styleKey];
					if (obj != null)
					{
						styleIndex = (int)obj;
					}
				}
				this.currentCell.SetCalcIndex(styleIndex);
				break;
			}
			case SpaceWidth.Two:
				this._currentFormat = OfficeValueConverters.FormatShortCellType(this.get_Reader().method_62());
				break;
			case SpaceWidth.Three:
				this.SetCellValue(this.currentCell, this.get_Reader().method_72().ToString() ?? "", this._currentFormat);
				break;
			case SpaceWidth.Four:
			{
				Class132 formulaInfo = new Class132();
				result = this.get_Parser().method_11<Class132>(recordLength, new GenericValueHandler<Class132>(this.ReadCellFormatFlags), formulaInfo);
				this.ApplyCellValueType(formulaInfo, this.currentCell);
				break;
			}
			case SpaceWidth.Five:
			{
				int rowIndex = this.get_Reader().method_68();
				int column = this.get_Reader().method_68();
				this.currentCell = row.method_17(this.CurrentSheet().method_10().method_7(), column, false, false, false, 0);
				this.currentCell.SetRow(Convert.ToUInt16(rowIndex));
				break;
			}
			case SpaceWidth.Six:
				this.SetCellValue(this.currentCell, this.get_Reader().method_80((int)recordLength), this._currentFormat);
				break;
			}
			return result;
		}

		/// <summary>
		/// Applies formula details to a cell according to the formula type string. "array" with a
		/// range fills the formula across the rows and columns that FormatApplier.smethod_12
		/// derives from the range text; without a range it sets the formula source alone. "shared"
		/// with a range stores the compiled bytes under the numeric key, and without a range it
		/// reuses bytes stored earlier under that key, so the defining cell has to be read first.
		/// "dataTable" sizes the table from the area, for example rows 0 to 3 and columns 0 to 2
		/// give 4 by 3.
		/// </summary>
		internal void ApplyCellValueType(Class132 formulaInfo, Cell cell)
		{
			string formulaType = OfficeValueConverters.FormatFormulaType(formulaInfo.method_22());
			if (formulaType == "array")
			{
				string text = formulaInfo.method_18();
				string text2 = formulaInfo.method_24();
				if (text != null && text2 != null)
				{
					int rows = 0;
					int columns = 0;
					FormatApplier.smethod_12(text, out rows, out columns);
					cell.FillFormulaRange("=" + text2, rows, columns);
					return;
				}
				if (text2 != null)
				{
					cell.SetFormulaSource(text2);
					return;
				}
			}
			else if (formulaType == "shared")
			{
				string text3 = formulaInfo.method_18();
				int value = formulaInfo.method_20();
				string key = value.ToString() ?? "";
				string text4 = formulaInfo.method_24();
				if (text3 != null && text4 != null)
				{
					CellArea2 rangeAddr = TextUtil.smethod_20(text3);
					byte[] array = cell.GetFormulaRangeBytes("=" + text4, rangeAddr);
					if (key != null)
					{
						// Stored in sharedFormulas, which lives for the whole reader, so a key
						// from one sheet stays visible while later sheets are read.
						this.sharedFormulas[key] = array;
						return;
					}
				}
				else if (key != null)
				{
					object obj = this.sharedFormulas[key];
					if (obj != null)
					{
						cell.SetValueBytes((byte[])obj);
						return;
					}
				}
			}
			else if (formulaType == "dataTable")
			{
				CellArea2 area = TextUtil.smethod_20(formulaInfo.method_18());
				bool flagA = formulaInfo.method_6();
				bool flagB = formulaInfo.method_8();
				bool flagC = formulaInfo.method_10();
				bool flagD = formulaInfo.method_12();
				bool flagE = formulaInfo.method_0();
				string firstInput = formulaInfo.method_14();
				string secondInput = formulaInfo.method_16();
				cell.SetArrayFormula(area.EndRow - area.StartRow + 1, area.EndColumn - area.StartColumn + 1, flagC, flagD, firstInput, secondInput, flagA, flagB);
				cell.GetFormulaTable().method_3(flagE);
			}
		}

		/// <summary>
		/// Straight mapping of formula-detail records onto the Class132 setters. Const_11 gives the
		/// type byte that ApplyCellValueType looks at, and const_12 and the string records give the
		/// texts it uses.
		/// </summary>
		internal int ReadCellFormatFlags(byte recordType, long recordLength, Class132 formulaInfo)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum110.const_0:
				formulaInfo.method_1(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_1:
				formulaInfo.method_3(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_2:
				formulaInfo.method_5(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_3:
				formulaInfo.method_7(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_4:
				formulaInfo.method_9(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_5:
				formulaInfo.method_11(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_6:
				formulaInfo.method_13(this.get_Reader().method_64());
				break;
			case (byte)Enum110.const_7:
				formulaInfo.method_15(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum110.const_8:
				formulaInfo.method_17(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum110.const_9:
				formulaInfo.method_19(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum110.const_10:
				formulaInfo.method_21(this.get_Reader().method_68());
				break;
			case (byte)Enum110.const_11:
				formulaInfo.method_23(this.get_Reader().method_62());
				break;
			case (byte)Enum110.const_12:
				formulaInfo.method_25(this.get_Reader().method_80((int)recordLength));
				break;
			}
			return result;
		}

		/// <summary>
		/// Stores text under the value-type tag. For "n" and "d" the text is parsed as a number;
		/// infinity is stored as "#N/A", and text that fails to parse is stored as is. For "s" the
		/// text gives an index, and a negative index stores nothing. For "str" a formula cell keeps
		/// the text as its cached value; otherwise trailing whitespace is trimmed and the text is
		/// set through vmethod_1. For "e" the text is stored as is, and for "b" only "1" is true.
		/// Any other tag stores nothing.
		/// </summary>
		internal void SetCellValue(Cell cell, string value, string valueType)
		{
			string a = valueType;
			if (a == "n" || a == "d")
			{
				try
				{
					double number = TextUtil.smethod_92(value);
					if (double.IsInfinity(number))
					{
						cell.SetValueInHolder("#N/A");
					}
					else
					{
						cell.SetValueInHolder(number);
					}
				}
				catch
				{
					cell.SetValueInHolder(value);
				}
			}
			else if (a == "s")
			{
				int index = TextUtil.smethod_93(value);
				if (index >= 0)
				{
					this.get_Context().method_20().class1577_0.method_8(cell, index);
				}
			}
			else if (a == "str")
			{
				if (cell.HasFormula())
				{
					cell.SetValueInHolder(value);
					return;
				}
				value = value.TrimEnd(new char[0]);
				cell.vmethod_1(value);
			}
			else if (a == "e")
			{
				cell.SetValueInHolder(value);
			}
			else if (a == "b")
			{
				bool flag = value == "1";
				cell.SetValueInHolder(flag);
			}
		}

		/// <summary>
		/// The last sheet in the workbook's collection, so the sheet being read must already be
		/// appended when the callbacks run.
		/// </summary>
		internal Worksheet4 CurrentSheet()
		{
			return this.get_Context().method_20().method_35(this.get_Context().method_20().Count - 1);
		}

		/// <summary>
		/// Reads one type-3 column range through ReadMergeRange and applies its width, style,
		/// outline level and flags to each column from start to end. Style keys go through the
		/// style table (created if missing), with 15 as the fallback. A range whose end is 16383 or
		/// more is not walked column by column: one column object from method_0 gets the start and
		/// the loop stops after it. _lastRowIndex keeps the largest end seen so far, and ranges
		/// starting below it use method_11 instead of method_12 to get their columns.
		/// </summary>
		internal int ReadNumberFormat(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result;
			if (recordType != 3)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				Class130 range = new Class130();
				result = this.get_Parser().method_11<Class130>(recordLength, new GenericValueHandler<Class130>(this.ReadMergeRange), range);
				ColumnCollection columns = sheet.method_10().method_156();
				double defaultWidth = columns.method_1();
				double width = range.method_10() ? this.ConvertColumnWidth(range.method_8()) : defaultWidth;
				int styleIndex = 15;
				if (range.method_4() != -1)
				{
					ContextWrapper styles = ServiceRegistry.GetOrCreateContextWrapper(this.get_Context());
					if (styles.hashtable_3 == null)
					{
						styles.hashtable_3 = new Hashtable();
					}
					object obj = styles.hashtable_3[range.method_4()];
					if (obj != null)
					{
						styleIndex = (int)obj;
					}
				}
				for (int i = range.method_0(); i <= range.method_2(); i++)
				{
					ColumnInfo column = null;
					if (range.method_2() >= 16383)
					{
						column = columns.method_0();
						column.method_1(range.method_0());
					}
					else if (range.method_0() < this._lastRowIndex)
					{
						column = columns.method_11(i);
					}
					else
					{
						column = columns.method_12(i);
					}
					// Width is recomputed per column from the range's method_8 value through the
					// column's own conversion, and it is applied only when the range flagged the
					// width as set.
					width = column.method_21(column.method_20(range.method_8()));
					if (range.method_10())
					{
						column.method_3(width);
					}
					column.method_10(styleIndex);
					if (range.method_6() != -1)
					{
						column.method_7((byte)range.method_6());
					}
					if (!column.method_11())
					{
						column.method_12(range.method_12());
					}
					column.method_30(range.method_16());
					column.method_32(range.method_18());
					if (range.method_2() >= 16383)
					{
						break;
					}
				}
				this._lastRowIndex = ((this._lastRowIndex > range.method_2()) ? this._lastRowIndex : range.method_2());
			}
			return result;
		}

		/// <summary>
		/// Maps booleans onto the page setup. Two is read and discarded to keep the stream aligned,
		/// and unknown types return Continue.
		/// </summary>
		internal int ReadMarginSettings(byte recordType, long recordLength, PageSetup2 pageSetup)
		{
			int result = StatusCodes.Success;
			switch ((ScriptPosition)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case ScriptPosition.Zero:
				pageSetup.SetPrintNotes(this.get_Reader().method_64());
				break;
			case ScriptPosition.One:
				pageSetup.SetPrintComments(this.get_Reader().method_64());
				break;
			case ScriptPosition.Two:
				this.get_Reader().method_64();
				break;
			case ScriptPosition.Three:
				pageSetup.SetPrintGridlines(this.get_Reader().method_64());
				break;
			case ScriptPosition.Four:
				pageSetup.SetDraftQuality(this.get_Reader().method_64());
				break;
			}
			return result;
		}

		/// <summary>
		/// Maps print options onto the page setup. For const_0 a non-zero byte gives print order 0
		/// and a zero byte gives 1. Const_16 is stored inverted. Const_10 and const_18 both go to
		/// SetDpi, so whichever comes later wins. Const_17 is read and discarded.
		/// </summary>
		internal int ReadPrintOptions(byte recordType, long recordLength, PageSetup2 pageSetup)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum117.const_0:
			{
				PageSetup2 setup = pageSetup;
				int type;
				if (this.get_Reader().method_62() != 0)
				{
					type = 0;
				}
				else
				{
					type = 1;
				}
				setup.SetPrintOrder((PageOrientationKind)type);
				break;
			}
			case (byte)Enum117.const_1:
				pageSetup.SetRawPaperKind(this.get_Reader().method_62());
				break;
			case (byte)Enum117.const_2:
				pageSetup.SetPrintHeadings(this.get_Reader().method_64());
				break;
			case (byte)Enum117.const_3:
				pageSetup.SetPrintMode(OfficeValueConverters.ToTriStateOption(this.get_Reader().method_62()));
				break;
			case (byte)Enum117.const_4:
				pageSetup.IndexChanged = (this.get_Reader().method_68() == 1);
				break;
			case (byte)Enum117.const_5:
				pageSetup.SetCenterOnPageCopy(this.get_Reader().method_64());
				break;
			case (byte)Enum117.const_6:
				pageSetup.SetPrintErrors(OfficeValueConverters.ToGradientDirection(this.get_Reader().method_62()));
				break;
			case (byte)Enum117.const_7:
				pageSetup.SetCopies(this.get_Reader().method_68());
				break;
			case (byte)Enum117.const_8:
				pageSetup.SetFirstPage(this.get_Reader().method_68());
				break;
			case (byte)Enum117.const_9:
				pageSetup.SetLastPage(this.get_Reader().method_68());
				break;
			case (byte)Enum117.const_10:
				pageSetup.SetDpi(this.get_Reader().method_68());
				break;
			case (byte)Enum117.const_11:
				pageSetup.SetOrientation((OrderKind)this.get_Reader().method_62());
				break;
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum117.const_15:
				pageSetup.SetZoom(this.get_Reader().method_68());
				break;
			case (byte)Enum117.const_16:
				pageSetup.SetZoomAuto(!this.get_Reader().method_64());
				break;
			case (byte)Enum117.const_17:
				this.get_Reader().method_64();
				break;
			case (byte)Enum117.const_18:
				pageSetup.SetDpi(this.get_Reader().method_68());
				break;
			}
			return result;
		}

		/// <summary>
		/// Each of the six double records is passed to its own margin setter on the page setup.
		/// </summary>
		internal int ReadPageMargins(byte recordType, long recordLength, PageSetup2 pageSetup)
		{
			int result = StatusCodes.Success;
			switch ((TokenCategory)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case TokenCategory.Zero:
				pageSetup.SetTopMarginInches(this.get_Reader().method_72());
				break;
			case TokenCategory.One:
				pageSetup.SetHeaderMarginInches(this.get_Reader().method_72());
				break;
			case TokenCategory.Two:
				pageSetup.SetBottomMarginInches(this.get_Reader().method_72());
				break;
			case TokenCategory.Three:
				pageSetup.SetFooterMarginInches(this.get_Reader().method_72());
				break;
			case TokenCategory.Four:
				pageSetup.SetRightMarginInches(this.get_Reader().method_72());
				break;
			case TokenCategory.Five:
				pageSetup.SetLeftMarginInches(this.get_Reader().method_72());
				break;
			}
			return result;
		}

		/// <summary>
		/// Sets the sheet's method_10 and default column values from doubles, booleans and ints cut
		/// to bytes. Three is stored inverted, and Two is read and discarded.
		/// </summary>
		internal int ReadSheetFormat(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			switch ((SymbolClass)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case SymbolClass.Zero:
				sheet.method_10().method_156().method_2(this.get_Reader().method_72());
				break;
			case SymbolClass.One:
				sheet.method_10().method_44(this.get_Reader().method_72());
				break;
			case SymbolClass.Two:
				this.get_Reader().method_72();
				break;
			case SymbolClass.Three:
				sheet.method_10().method_149(!this.get_Reader().method_64());
				break;
			case SymbolClass.Four:
				sheet.method_10().method_155(this.get_Reader().method_64());
				break;
			case SymbolClass.Five:
				sheet.method_10().method_158((byte)this.get_Reader().method_68());
				break;
			case SymbolClass.Six:
				sheet.method_10().method_160((byte)this.get_Reader().method_68());
				break;
			}
			return result;
		}

		/// <summary>
		/// Mixes direct sheet values with three nested groups: rich-text colour data into the
		/// sheet's class2360_0, print flags into its page setup, and extended flags. Several
		/// booleans and one string are read only to keep the stream aligned. Const_3 is stored on
		/// class2800_0 as the text "true" or "false".
		/// </summary>
		internal int ReadSheetFlags(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum152.const_0:
				sheet.method_159(this.get_Reader().method_80((int)recordLength));
				break;
			case (byte)Enum152.const_1:
				this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_2:
				this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_3:
				sheet.class2800_0.string_3 = (this.get_Reader().method_64() ? "true" : "false");
				break;
			case (byte)Enum152.const_4:
				this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_5:
				this.get_Reader().method_80((int)recordLength);
				break;
			case (byte)Enum152.const_6:
				this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_7:
				sheet.method_101(this.get_Reader().method_64());
				break;
			case (byte)Enum152.const_8:
				sheet.method_99(this.get_Reader().method_64());
				break;
			case (byte)Enum152.const_9:
				result = this.get_Parser().method_11<ColorChoice>(recordLength, new GenericValueHandler<ColorChoice>(this.ReadRichTextRun), sheet.class2360_0);
				break;
			case (byte)Enum152.const_10:
				result = this.get_Parser().method_8<PageSetup2>(recordLength, new GenericValueHandler<PageSetup2>(this.ReadPrintFlags), sheet.method_92());
				break;
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum152.const_13:
				result = this.get_Parser().method_8<Worksheet4>(recordLength, new GenericValueHandler<Worksheet4>(this.ReadSheetExtendedFlags), sheet);
				break;
			}
			return result;
		}

		/// <summary>
		/// Only const_16 and const_17 are kept, as the two booleans of the sheet's method_133
		/// object; const_14 and const_15 are read and discarded.
		/// </summary>
		internal int ReadSheetExtendedFlags(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum152.const_14:
				this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_15:
				this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_16:
				sheet.method_133().bool_0 = this.get_Reader().method_64();
				break;
			case (byte)Enum152.const_17:
				sheet.method_133().bool_1 = this.get_Reader().method_64();
				break;
			}
			return result;
		}

		/// <summary>
		/// Const_12 sets whether all pages print; const_11 is read and discarded.
		/// </summary>
		internal int ReadPrintFlags(byte recordType, long recordLength, PageSetup2 pageSetup)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case (byte)Enum152.const_12:
				pageSetup.SetPrintAllPages(this.get_Reader().method_64());
				break;
			case (byte)Enum152.const_11:
				this.get_Reader().method_64();
				break;
			}
			return result;
		}

		/// <summary>
		/// Item0 and Item2 set two levels of the ColorChoice through method_16, one from an int and
		/// one from a byte. Item1 is true when the byte is 0, and Item3 passes a double to
		/// method_24.
		/// </summary>
		internal int ReadRichTextRun(byte recordType, long recordLength, ColorChoice color)
		{
			int result = StatusCodes.Success;
			switch ((LayoutStyle)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case LayoutStyle.Item0:
				color.method_16(ThicknessLevel.Code2, this.get_Reader().method_68());
				break;
			case LayoutStyle.Item1:
				color.method_3(this.get_Reader().method_62() == 0);
				break;
			case LayoutStyle.Item2:
				color.method_16(ThicknessLevel.Code4, this.get_Reader().method_62());
				break;
			case LayoutStyle.Item3:
				color.method_24(this.get_Reader().method_72());
				break;
			}
			return result;
		}

		/// <summary>
		/// Only type 23 is read. The ParseContext gathers the pane and the selections while the
		/// children are parsed, and method_0 applies them to the sheet only after every child is
		/// known.
		/// </summary>
		internal int ReadTableDefinition(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			if (recordType != 23)
			{
				result = StatusCodes.Continue;
			}
			else
			{
				ParseContext context = new ParseContext();
				result = this.get_Parser().method_9<Worksheet4>(recordLength, new GenericValueHandlerWithContext<Worksheet4>(this.ReadTableColumns), sheet, context);
				context.method_0(sheet);
			}
			return result;
		}

		/// <summary>
		/// Sets sheet view values directly and routes the pane and selection records into the
		/// context. Const_11 is a string split into two integers by DateConverter.smethod_3.
		/// Const_16 to const_18 write slots 0 to 2 of the array from method_138. Several booleans
		/// and one int are read and discarded.
		/// </summary>
		internal int ReadTableColumns(byte recordType, long recordLength, Worksheet4 sheet, ParseContext context)
		{
			int result = StatusCodes.Success;
			Enum147 kind = (Enum147)recordType;
			switch (kind)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case Enum147.const_0:
				sheet.method_157(this.get_Reader().method_68());
				break;
			case Enum147.const_1:
				this.get_Reader().method_64();
				break;
			case Enum147.const_2:
				sheet.method_38(this.get_Reader().method_64());
				break;
			case Enum147.const_3:
				sheet.method_26(this.get_Reader().method_64());
				break;
			case Enum147.const_4:
			{
				bool flag = this.get_Reader().method_64();
				sheet.method_28(flag);
				sheet.method_28(flag);
				break;
			}
			case Enum147.const_5:
				sheet.method_40(this.get_Reader().method_64());
				break;
			case Enum147.const_6:
			{
				bool flag = this.get_Reader().method_64();
				sheet.method_30(flag);
				sheet.method_30(flag);
				break;
			}
			case Enum147.const_7:
				sheet.method_147(this.get_Reader().method_64());
				break;
			case Enum147.const_8:
				this.get_Reader().method_64();
				break;
			case Enum147.const_9:
				sheet.method_36(this.get_Reader().method_64());
				break;
			case Enum147.const_10:
				sheet.method_42(this.get_Reader().method_64());
				break;
			case Enum147.const_11:
			{
				string text = this.get_Reader().method_80((int)recordLength);
				int first;
				int second;
				DateConverter.smethod_3(text, out first, out second);
				sheet.method_135(first);
				sheet.method_137(second);
				break;
			}
			case Enum147.const_12:
				sheet.method_143((SheetViewMode)this.get_Reader().method_62());
				break;
			case Enum147.const_13:
				this.get_Reader().method_64();
				break;
			case Enum147.const_14:
				this.get_Reader().method_68();
				break;
			case Enum147.const_15:
				sheet.method_141(this.get_Reader().method_68());
				break;
			case Enum147.const_16:
				sheet.method_138()[0] = this.get_Reader().method_68();
				break;
			case Enum147.const_17:
				sheet.method_138()[1] = this.get_Reader().method_68();
				break;
			case Enum147.const_18:
				sheet.method_138()[2] = this.get_Reader().method_68();
				break;
			case Enum147.const_19:
			{
				PaneInfo pane = new PaneInfo();
				result = this.get_Parser().method_8<PaneInfo>(recordLength, new GenericValueHandler<PaneInfo>(this.ReadTableStyleInfo), pane);
				context.class2810_0 = pane;
				break;
			}
			case Enum147.const_20:
			{
				SelectionInfo selection = new SelectionInfo();
				result = this.get_Parser().method_8<SelectionInfo>(recordLength, new GenericValueHandler<SelectionInfo>(this.ReadTableColumnItem), selection);
				context.arrayList_0.Add(selection);
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Fills one selection entry with its two strings, an int, and a corner text from
		/// FormatCorner.
		/// </summary>
		internal int ReadTableColumnItem(byte recordType, long recordLength, SelectionInfo selection)
		{
			int result = StatusCodes.Success;
			switch ((SpanKind)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case SpanKind.Zero:
				selection.string_1 = this.get_Reader().method_80((int)recordLength);
				break;
			case SpanKind.One:
				selection.int_0 = this.get_Reader().method_68();
				break;
			case SpanKind.Two:
				selection.string_2 = this.get_Reader().method_80((int)recordLength);
				break;
			case SpanKind.Three:
				selection.string_0 = OfficeValueConverters.FormatCorner(this.get_Reader().method_62());
				break;
			}
			return result;
		}

		/// <summary>
		/// Fills the pane entry with its corner text, two strings and two doubles.
		/// </summary>
		internal int ReadTableStyleInfo(byte recordType, long recordLength, PaneInfo pane)
		{
			int result = StatusCodes.Success;
			switch ((OutputKind)recordType)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case OutputKind.Zero:
				pane.string_2 = OfficeValueConverters.FormatCorner(this.get_Reader().method_62());
				break;
			case OutputKind.One:
				pane.string_0 = this.get_Reader().method_80((int)recordLength);
				break;
			case OutputKind.Two:
				pane.string_1 = this.get_Reader().method_80((int)recordLength);
				break;
			case OutputKind.Three:
				pane.double_0 = this.get_Reader().method_72();
				break;
			case OutputKind.Four:
				pane.double_1 = this.get_Reader().method_72();
				break;
			}
			return result;
		}

		/// <summary>
		/// Zero passes the sheet text to method_20. One passes an index to method_57, minus 1 so 1
		/// becomes 0. Two maps the visibility byte: values 0 and 1 call method_110(false), Item2
		/// calls method_110(true), and any other value changes nothing.
		/// </summary>
		internal int ReadSheetState(byte recordType, long recordLength, Worksheet4 sheet)
		{
			int result = StatusCodes.Success;
			AlignmentMode kind = (AlignmentMode)recordType;
			switch (kind)
			{
			default:
				result = StatusCodes.Continue;
				break;
			case AlignmentMode.Zero:
				sheet.method_20(this.get_Reader().method_80((int)recordLength));
				break;
			case AlignmentMode.One:
				sheet.method_57(this.get_Reader().method_68() - 1);
				break;
			case AlignmentMode.Two:
			{
				ZoomLevel2 visibility = (ZoomLevel2)this.get_Reader().method_62();
				if ((uint)visibility <= 1U)
				{
					sheet.method_110(false);
				}
				else if (visibility == ZoomLevel2.Item2)
				{
					sheet.method_110(true);
				}
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Fills a Class130 column range. The two index records are stored minus 1 (1 becomes 0),
		/// and the width also sets method_11(true) so ReadNumberFormat knows a width was given.
		/// Other records are booleans or ints passed through, const_7 cut to short. Unknown types
		/// return Success.
		/// </summary>
		internal int ReadMergeRange(byte recordType, long recordLength, Class130 range)
		{
			int result = StatusCodes.Success;
			switch (recordType)
			{
			case (byte)Enum105.const_0:
				range.method_19(this.get_Reader().method_64());
				break;
			case (byte)Enum105.const_1:
				range.method_13(this.get_Reader().method_64());
				break;
			case (byte)Enum105.const_2:
				range.method_3(this.get_Reader().method_68() - 1);
				break;
			case (byte)Enum105.const_3:
				range.method_1(this.get_Reader().method_68() - 1);
				break;
			case (byte)Enum105.const_4:
				range.method_5(this.get_Reader().method_68());
				break;
			case (byte)Enum105.const_5:
				range.method_9(this.get_Reader().method_72());
				range.method_11(true);
				break;
			case (byte)Enum105.const_6:
				range.method_15(this.get_Reader().method_64());
				break;
			case (byte)Enum105.const_7:
				range.method_7((short)this.get_Reader().method_68());
				break;
			case (byte)Enum105.const_8:
				range.method_17(this.get_Reader().method_64());
				break;
			}
			return result;
		}

		/// <summary>
		/// Width conversion from ColumnInfo.smethod_6, using the workbook's method_138 and
		/// method_140 values as its second and third arguments.
		/// </summary>
		private double ConvertColumnWidth(double width)
		{
			Workbook3 workbook = this.get_Context().method_20();
			int first = workbook.method_138();
			int second = workbook.method_140();
			return ColumnInfo.smethod_6(width, first, second);
		}

		/// <summary>
		/// Callback for the root level; it passes the record straight to ReadSheetRecord.
		/// </summary>
		private int ReadRootRecord(byte recordType, long recordLength)
		{
			return this.ReadSheetRecord(recordType, recordLength);
		}

		/// <summary>
		/// Highest column-range end processed so far by ReadNumberFormat; -1 until the first range
		/// is read.
		/// </summary>
		internal int _lastRowIndex = -1;

		/// <summary>
		/// Value-type tag that ReadCellValue applies to the values that follow; "n" until a format
		/// record changes it.
		/// </summary>
		internal string _currentFormat = "n";

		/// <summary>
		/// Compiled shared-formula bytes keyed by the formula's shared index as text, written by
		/// the defining cell and read by dependent cells.
		/// </summary>
		private Hashtable sharedFormulas = new Hashtable();

		/// <summary>
		/// Colours of the colour scale being read, in the order ReadFormulaRange meets them;
		/// cleared after each scale.
		/// </summary>
		private ArrayList colorScaleColors = new ArrayList(3);

		/// <summary>
		/// Number used in the next pivot part name; starts at 1 and increases by one after each
		/// pivot part.
		/// </summary>
		internal int _pivotTableCount = 1;

		/// <summary>
		/// Stream position of the current sheet's row data, or -1 when none has been seen.
		/// </summary>
		private long rowDataPosition = -1L;

		/// <summary>
		/// Length of that row data, used to bound the deferred parse.
		/// </summary>
		private long rowDataLength = -1L;
	}
}
