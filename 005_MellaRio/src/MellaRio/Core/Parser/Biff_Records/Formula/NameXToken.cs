/*
 * Represents a formula token that refers to a defined name through an extern sheet index and a
 * 1-based name index. The token is filled from a data provider, serialized into a 7-byte array, or
 * built from a workbook name or from raw indices. When rendered as text, it asks the parent
 * workbook whether the extern sheet index is local. A local index resolves into the workbook's own
 * name list, with a sheet prefix where needed. Any other index resolves into an external
 * workbook's name entries.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Parser.Biff_Records.Formula
{
	[FormulaTokenAttribute(FormulaToken.tNameX1)]
	[CLSCompliant(false)]
	[FormulaTokenAttribute(FormulaToken.tNameX2)]
	[FormulaTokenAttribute(FormulaToken.tNameX3)]
	internal class NameXToken : Ptg, INameXReference, FormulaToken2
	{
		/// <summary>
		/// Passed to the workbook's IsLocalReference and GetBookIndex to decide which book the name
		/// lives in.
		/// </summary>
		private ushort externSheetIndex;

		/// <summary>
		/// Stored 1-based, so it is always one more than the position in the name list.
		/// </summary>
		private ushort nameIndex;

		public NameXToken()
		{
		}

		public NameXToken(DataProvider provider, int offset, ExcelVersion version)
			: base(provider, offset, version)
		{
		}

		/// <summary>
		/// Stores the name's Index plus one. The extern sheet index is copied from the first token
		/// of the name's own definition when that token is an ExternNameIndexToken or a
		/// NameIndexToken; otherwise it stays 0. An unknown name throws ArgumentNullException.
		/// </summary>
		public NameXToken(string name, IWorkbook workbook)
		{

			INamedRange namedRange = workbook.Names[name];
			if (namedRange == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("|オҥԧꎩꊫ뢭뮯盱Ṳ\u2005㙷ⅹ㡻㭽㹿㏁㍃㥅㹇㱉⽋㝍㭏㙑⍓\u3095╗㉙⑛㍝㩟ㅡⵣㅥ㽧㥩㹫㍭㵯㍱㍳㕵ㅷ㍹㑻㙽㭿㍁㉃㱅㽇㥉㍋㥍㹏㩑⑓⑕", 4) + name + RecordTableEnumerator.b("搨瑪〬昮█攰ᙲ嵴Ṷ≸恺ㅼ牾㙀礂㝄捆㽈椊⅌㽎昐⹒❔浖㝘Ġ⅜㭞攠ᥢ㩤摦⥨㹪攬㍮攰㙲㙴桶⭸⍺㩼琾⅀敂ㅄ汆⽈晊ⵌ焎⍐⑒㝔桖㍘⭚晜製㉠㵢Ɽⵦ敨㱪汬㙮まㅰ㱲ぴỶ⑸摺㭼晾⥀敂㉄扆ㅈ洊㥌加㹐憓⭔慖撘楚〜㍞映㩢嵤ᱦ⑨", 4));
			}
			nameIndex = (ushort)(namedRange.Index + 1);
			Ptg ptg = ((XlsName)namedRange).Record.PtgArray[0];
			if (ptg is ExternNameIndexToken)
			{
				externSheetIndex = ((ExternNameIndexToken)ptg).ExternSheetIndex;
			}
			else if (ptg is NameIndexToken)
			{
				externSheetIndex = ((NameIndexToken)ptg).ExternSheetIndex;
			}
		}

		/// <summary>
		/// Both values are truncated to ushort; for example, nameListIndex 0 is stored as 1.
		/// </summary>
		public NameXToken(int externSheet, int nameListIndex)
		{
			externSheetIndex = (ushort)externSheet;

			nameIndex = (ushort)(nameListIndex + 1);
		}

		public ushort NameIndex
		{
			get
			{
				return nameIndex;
			}
			set
			{
				nameIndex = value;
			}
		}

		public ushort ExternSheetIndex
		{
			get
			{
				return externSheetIndex;
			}
			set
			{
				externSheetIndex = value;
			}
		}

		/// <summary>
		/// The size is fixed whatever the version. InfillPTG relies on it to skip two trailing
		/// bytes after the name index.
		/// </summary>
		public override int GetSize(ExcelVersion version)
		{
			return 7;
		}

		public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
		{
			return ToString(formulaUtil, row, column, isR1C1, numberFormat, isForSerialization, null);
		}

		public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization, IWorksheet sheet)
		{

			// Without a FormulaUtil there is no workbook to resolve against, so the raw indices
			// are formatted instead.
			if (formulaUtil == null)
			{
				return string.Format(RecordTableEnumerator.b("蔽㐿婁敃㝅捇", 15), nameIndex, externSheetIndex);
			}
			XlsWorkbook xlsWorkbook = (XlsWorkbook)(object)formulaUtil.ParentWorkbook;
			if (xlsWorkbook.IsLocalReference(externSheetIndex))
			{
				// With 3 names, only nameIndex values 1 to 3 pass; 0 or 4 throw.
				if (xlsWorkbook.InnerNamesColection.GetNameCount() <= nameIndex - 1 || nameIndex < 1)
				{
					throw new InvalidNameReferenceException();
				}
				INamedRange xlsName = xlsWorkbook.InnerNamesColection.GetName(nameIndex - 1);
				IWorksheet worksheet = xlsName.Worksheet;
				// A sheet-scoped name is qualified unless its sheet is the one being rendered. The
				// overload without a sheet passes null, so every sheet-scoped name gets qualified.
				if ((object)worksheet != sheet && worksheet != null)
				{
					return string.Format(RecordTableEnumerator.b("瞴皶相眺瞼眾皀看皂盄睆瞈益皌睎睐皒睔眖瞘皚盜瞞盠矢睦睨眪眬看盰瞲眴瞶睸眺睼盾睾皀湂睆皆畈畊界胴茠矲睖盘皚知瞚眜盞盠盢眤着盦充皪睬皮皰瞲直眶相立看皀百󠇂癄」", 15), worksheet.Name, xlsName.Name);
				}
				return xlsName.Name;
			}
			// For external references, the extern sheet index selects the book, and nameIndex
			// minus one selects its extern name. The output format then depends on the book's
			// version and on whether it is an add-in function book with no worksheets.
			int bookIndex = xlsWorkbook.GetBookIndex(externSheetIndex);
			XlsExternWorkbook xlsExternWorkbook = xlsWorkbook.ExternWorkbooks[bookIndex];
			ExternNameEntry externName = xlsExternWorkbook.ExternNames.GetEntry(nameIndex - 1);
			if (xlsExternWorkbook.Workbook.Version == ExcelVersion.Version97to2003 || xlsExternWorkbook.Workbook.Version == ExcelVersion.Version2007)
			{
				return string.Format(RecordTableEnumerator.b("繎罌肎肐聒胔肖", 15), xlsExternWorkbook.URL, externName.GetName());
			}
			if (xlsExternWorkbook.IsAddInFunctions && xlsExternWorkbook.Worksheets.Count == 0)
			{
				return string.Format(RecordTableEnumerator.b("蔎职脎脐蜒莔脖蠘蔚裞脨蚼蔲脺聾", 15), xlsExternWorkbook.URL, externName.GetName());
			}
			return string.Format(RecordTableEnumerator.b("蔭腯╱菳莵蔷苹腻芽蔭聯蔷烁腻芽蔰蚬腶荼循腼芬血苘血", 15), xlsExternWorkbook.URL, externName.GetName());
		}

		public string ToDisplayString(FormulaUtil formulaUtil, int row, int column, bool isR1C1)
		{
			return ToString(formulaUtil, row, column, isR1C1);
		}

		public override byte[] ToByteArray(ExcelVersion version)
		{
			byte[] array = base.ToByteArray(version);
			// The base array supplies byte 0, the extern sheet index goes at bytes 1–2 and the
			// name index at bytes 3–4, each in BitConverter's machine byte order.
			BitConverter.GetBytes(externSheetIndex).CopyTo(array, 1);
			BitConverter.GetBytes(nameIndex).CopyTo(array, 3);
			return array;
		}

		/// <summary>
		/// Maps 1, 2 or 3 to the three token variants; any other value throws.
		/// </summary>
		public static FormulaToken ForIndex(int index)
		{
			switch (index)
			{
				case 1:
					return FormulaToken.tNameX1;
				case 2:
					return FormulaToken.tNameX2;
				case 3:
					return FormulaToken.tNameX3;
				default:
					throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("紤綦縨練浺簼績稀Ｂ組尶Ἶ綊絻締縠細格累綤絺繀細累緮繀紞累絳綤稀昶崸權栠綺縲緦總Ἶ栺絠紐縲絺緐絆縲絞絊總絠絆絨緊絨綘縄但膨Ᏺ縻絞結糲絨絺結綴緬", 18));
			}
		}

		public IXLSRange GetNameRange(IWorkbook book, IWorksheet sheet)
		{
			if (book == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("䈿儽俿习倱偳倵侷儹䐻伽", 19));
			}
			XlsWorkbook xlsWorkbook = (XlsWorkbook)(object)book;
			// Runs before the lookup, and NameIndex minus one turns the stored 1-based index back
			// into a list position.
			xlsWorkbook.CheckForInternalReference(ExternSheetIndex);
			XlsName xlsName = (XlsName)(object)xlsWorkbook.Names[NameIndex - 1];
			return xlsName;
		}

		public Rectangle GetBounds()
		{
			throw new NotSupportedException();
		}

		public Ptg WithBounds(Rectangle rectangle)
		{
			throw new NotSupportedException();
		}

		public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
		{
			// The offset arrives just past the token id. It advances 2 bytes here and 4 more below
			// (7 − 3), ending after the full token.
			externSheetIndex = provider.ReadUInt16(offset);
			offset += 2;
			nameIndex = provider.ReadUInt16(offset);
			offset += GetSize(version) - 3;
		}
	}
}
