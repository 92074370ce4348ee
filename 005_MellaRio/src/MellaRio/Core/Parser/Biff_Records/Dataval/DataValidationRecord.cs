/*
 * Reads and writes one spreadsheet data validation record. The record holds a 32-bit options word
 * with packed flags and fields, four length-prefixed strings, two formula token arrays and a list
 * of 8-byte cell ranges. Analyze decodes the raw bytes into fields in that order.
 * CalculateStoreSize and Serialize walk the same layout in the same order, so the computed length
 * matches the bytes written. An empty string is stored as a single NUL and turned back into an
 * empty string on read. The region count lives in its own field, which the region setters and Add
 * methods keep equal to the list size.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
namespace MellaRio.Core.Parser.Biff_Records.Dataval
{
    [CLSCompliant(false)]
    [BiffRecord(TBIFFRecord.DV)]
    internal class DataValidationRecord : BiffRecordRawWithArray, ICloneable
    {
        /// <summary>
        /// Bits 0-3 hold the data type, bits 4-6 the error style and bits 20-23 the condition. For
        /// example, options 0x00100031 give type 1, error style 0x30 &gt;&gt; 4 = 3 and condition
        /// 0x00100000 &gt;&gt; 20 = 1.
        /// </summary>
        public const uint ValueTypeMask = 0x0000000F;
        public const uint ErrorStyleMask = 0x00000070;
        public const uint ConditionMask = 0x00F00000;
        public const int ErrorStyleStartBit = 4;
        public const int ConditionStartBit = 20;
        //default dvTitle,dvMsg
        public const string DefaultString = "\x0";
        /// <summary>
        /// The record has 14 bytes whose size never varies: the 4-byte options word, two 4-byte
        /// formula headers and the 2-byte region count.
        /// </summary>
        private const int FixedSize = 14;

        /// <summary>
        /// record data
        /// </summary>
        [TField(0, 4)]
        private UInt32 m_uiOptions;

        /// <summary>
        /// These flags alias single bits inside the options word, given as byte offset and bit
        /// index. Analyze reads them from the same bytes as m_uiOptions, and Serialize writes them
        /// over those bits after writing the word.
        /// </summary>
        [TField(0, 7, TFieldType.Bit)]
        private bool m_bStrListExplicit;

        /// <summary>
        /// Defaults to true for records built in code, as does each show-box flag below. Analyze
        /// replaces the value with the stored bit.
        /// </summary>
        [TField(1, 0, TFieldType.Bit)]
        private bool m_bEmptyCellAllowed = true;

        [TField(1, 1, TFieldType.Bit)]
        private bool m_bSuppressDropDown;

        [TField(2, 2, TFieldType.Bit)]
        private bool m_bShowPromptBox = true;

        [TField(2, 3, TFieldType.Bit)]
        private bool m_bShowErrorBox = true;

        private string m_strPromptBoxTitle = string.Empty;
        /// <summary>
        /// Each string's Unicode flag comes from DecodeString16Bit on read and is passed back to
        /// SetString16Bit on write, so a read string keeps its stored encoding. In a new record the
        /// flag is false.
        /// </summary>
        private bool m_bPromptBoxTitleUnicode;

        private string m_strErrorBoxTitle = string.Empty;
        private bool m_bErrorBoxTitleUnicode;

        private string m_strPromptBoxText = string.Empty;
        private bool m_bPromptBoxTextUnicode;

        private string m_strErrorBoxText = string.Empty;
        private bool m_bErrorBoxTextUnicode;

        /// <summary>
        /// formulas
        /// </summary>
        private Ptg[] m_firstFormula;
        private Ptg[] m_secondFormula;
        /// <summary>
        /// size of cell range list
        /// </summary>
        private ushort m_usRegionsCount;
        /// <summary>
        /// cell range list
        /// </summary>
        private List<TAddr> m_regions = new List<TAddr>();

        /// <summary>
        /// Returns the word as last read. The bool properties keep separate fields, so changes made
        /// through them do not show up here.
        /// </summary>
        public UInt32 Options
        {
            get
            {
                return m_uiOptions;
            }
        }

        public bool IsStrListExplicit
        {
            get { return m_bStrListExplicit; }
            set { m_bStrListExplicit = value; }
        }

        public bool IsEmptyCellAllowed
        {
            get { return m_bEmptyCellAllowed; }
            set { m_bEmptyCellAllowed = value; }
        }

        public bool IsSuppressDropDown
        {
            get { return m_bSuppressDropDown; }
            set { m_bSuppressDropDown = value; }
        }

        public bool IsShowPromptBox
        {
            get { return m_bShowPromptBox; }
            set { m_bShowPromptBox = value; }
        }

        public bool IsShowErrorBox
        {
            get { return m_bShowErrorBox; }
            set { m_bShowErrorBox = value; }
        }

        public CellDataType DataType
        {
            get
            {
                // The type sits in the low nibble, so no shift is needed, unlike the two fields
                // below.
                return (CellDataType)BiffRecordRaw.GetUInt32BitsByMask(m_uiOptions, ValueTypeMask);
            }
            set
            {
                BiffRecordRaw.SetUInt32BitsByMask(ref m_uiOptions, ValueTypeMask, (uint)value);
            }
        }

        public AlertStyleType ErrorStyle
        {
            get
            {
                // The field is masked and then shifted down by 4, so 0x70 gives 7.
                return (AlertStyleType)(BiffRecordRaw.GetUInt32BitsByMask(m_uiOptions, ErrorStyleMask) >> ErrorStyleStartBit);
            }
            set
            {
                BiffRecordRaw.SetUInt32BitsByMask(ref m_uiOptions, ErrorStyleMask, (uint)value << ErrorStyleStartBit);
            }
        }

        public ValidationComparisonOperator CompareOperator
        {
            get
            {
                return (ValidationComparisonOperator)(BiffRecordRaw.GetUInt32BitsByMask(m_uiOptions, ConditionMask) >> ConditionStartBit);
            }
            set
            {
                BiffRecordRaw.SetUInt32BitsByMask(ref m_uiOptions, ConditionMask, (uint)value << ConditionStartBit);
            }
        }

        public string PromptBoxTitle
        {
            get { return m_strPromptBoxTitle; }
            set { m_strPromptBoxTitle = value; }
        }

        public string ErrorBoxTitle
        {
            get { return m_strErrorBoxTitle; }
            set { m_strErrorBoxTitle = value; }
        }

        public string PromptBoxText
        {
            get { return m_strPromptBoxText; }
            set { m_strPromptBoxText = value; }
        }

        public string ErrorBoxText
        {
            get { return m_strErrorBoxText; }
            set { m_strErrorBoxText = value; }
        }

        /// <summary>
        /// firstFormula
        /// </summary>
        public Ptg[] FirstFormula
        {
            get { return m_firstFormula; }
            set
            {
                m_firstFormula = value;
            }
        }

        /// <summary>
        /// secondFormula
        /// </summary>
        public Ptg[] SecondFormula
        {
            get { return m_secondFormula; }
            set { m_secondFormula = value; }
        }

        public ushort RegionsCount
        {
            get
            {
                return m_usRegionsCount;
            }
        }

        /// <summary>
        /// The getter returns a new array on each call. The setter replaces the whole list, with
        /// null leaving it empty, and resyncs the count with a cast to ushort.
        /// </summary>
        public TAddr[] Regions
        {
            get
            {
                return m_regions.ToArray();
            }
            set
            {
                m_regions.Clear();
                if (value != null)
                {
                    m_regions.AddRange(value);
                }
                m_usRegionsCount = (ushort)m_regions.Count;
            }
        }

        public override int MinimumRecordSize
        {
            get
            {
                return 12;
            }
        }

        #region 构造函数

        /// <summary>
        /// public constructor
        /// </summary>
        public DataValidationRecord()
            : base()
        {
        }

        public DataValidationRecord(System.IO.Stream stream, out int arrayIndex)
            : base(stream, out arrayIndex)
        {
        }

        public DataValidationRecord(int dataLength)
            : base(dataLength)
        {
        }
        #endregion

        public override void Analyze()
        {
            // Bytes 0-3 hold the options word. The five flag bits are read from inside those same
            // bytes.
            m_uiOptions = GetUInt32(0);

            m_bStrListExplicit = GetBit(0, 7);
            m_bEmptyCellAllowed = GetBit(1, 0);
            m_bSuppressDropDown = GetBit(1, 1);
            m_bShowPromptBox = GetBit(2, 2);
            m_bShowErrorBox = GetBit(2, 3);

            // The four strings follow the options word in the order prompt title, error title,
            // prompt text, error text. Each decode advances len past its own header and
            // characters.
            int len = 4;

            PromptBoxTitle = FromStoredString(DecodeString16Bit(ref len, out m_bPromptBoxTitleUnicode));
            ErrorBoxTitle = FromStoredString(DecodeString16Bit(ref len, out m_bErrorBoxTitleUnicode));
            PromptBoxText = FromStoredString(DecodeString16Bit(ref len, out m_bPromptBoxTextUnicode));
            ErrorBoxText = FromStoredString(DecodeString16Bit(ref len, out m_bErrorBoxTextUnicode));

            // Each formula has a 2-byte length followed by 2 more bytes that are skipped, hence
            // the advance of 4 before the token bytes.
            ushort flen = GetUInt16(len);
            len += 4;
            byte[] buff = GetBuffer(len, flen);
            len += flen;

            ushort slen = GetUInt16(len);
            len += 4;
            byte[] buff2 = GetBuffer(len, slen);
            len += slen;

            // A single provider is reused for both formulas by swapping its buffer.
            ByteArrayDataProvider provider = new ByteArrayDataProvider(buff);
            m_firstFormula = FormulaUtil.ParseExpression(provider, flen, ExcelVersion.Version97to2003);
            provider.SetBuffer(buff2);
            m_secondFormula = FormulaUtil.ParseExpression(provider, slen, ExcelVersion.Version97to2003);

            // The region count is followed by that many 8-byte cell ranges.
            m_usRegionsCount = GetUInt16(len);
            len += 2;
            m_regions.Clear();
            for (int i = 0; i < m_usRegionsCount; i++)
            {
                m_regions.Add(GetAddr(len));
                len += 8;
            }

            // The bytes consumed must equal the record length exactly. Both short and trailing
            // data are rejected.
            if (len != m_iLength)
            {
                throw new WrongBiffRecordDataException();
            }
        }

        public override void Serialize(ExcelVersion version)
        {
            // The buffer is sized before anything is written, so each write below must stay within
            // the size computed for these fields.
            m_iLength = GetStoreSize(version);
            m_data = new byte[m_iLength];
            // The flags are written after the word so that they win over any stale bits left in
            // m_uiOptions.
            SetData(0, m_uiOptions);
            //fill all flags
            SetData(0, m_bStrListExplicit, 7);
            SetData(1, m_bEmptyCellAllowed, 0);
            SetData(1, m_bSuppressDropDown, 1);
            SetData(2, m_bShowPromptBox, 2);
            SetData(2, m_bShowErrorBox, 3);

            int strStartIndex = 4;
            SetString16Bit(ref strStartIndex, ToStoredString(PromptBoxTitle), m_bPromptBoxTitleUnicode);
            SetString16Bit(ref strStartIndex, ToStoredString(ErrorBoxTitle), m_bErrorBoxTitleUnicode);
            SetString16Bit(ref strStartIndex, ToStoredString(PromptBoxText), m_bPromptBoxTextUnicode);
            SetString16Bit(ref strStartIndex, ToStoredString(ErrorBoxText), m_bErrorBoxTextUnicode);

            byte[] firstbuffer;
            firstbuffer = FormulaUtil.PtgArrayToByteArray(m_firstFormula, version);
            // A null token buffer is written as length 0 with no token bytes, which matches
            // GetFormulaSize returning 0 for a null formula.
            ushort firstLength = (ushort)(firstbuffer != null ? firstbuffer.Length : 0);
            SetData(strStartIndex, firstLength);
            strStartIndex += 2;
            // The 2 bytes after the length are written as zero. Analyze skips them.
            SetData(strStartIndex, (ushort)0);
            strStartIndex += 2;
            if (firstLength > 0)
            {
                SetData(strStartIndex, firstbuffer, 0, firstLength);
                strStartIndex += firstLength;
            }

            byte[] secondbuffer = FormulaUtil.PtgArrayToByteArray(m_secondFormula, version);
            ushort secondLength = (ushort)(secondbuffer != null ? secondbuffer.Length : 0);
            SetData(strStartIndex, secondLength);
            strStartIndex += 2;
            SetData(strStartIndex, (ushort)0);
            strStartIndex += 2;
            if (secondLength > 0)
            {
                SetData(strStartIndex, secondbuffer, 0, secondLength);
                strStartIndex += secondLength;
            }

            // Both the count and the loop use m_usRegionsCount, so it must not exceed the list
            // size or indexing will throw.
            SetData(strStartIndex, m_usRegionsCount);
            strStartIndex += 2;
            for (int i = 0; i < m_usRegionsCount; i++)
            {
                SetData(strStartIndex, m_regions[i]);
                strStartIndex += 8;
            }
        }

        /// <summary>
        /// Increments the count directly. At 65535 regions the ushort wraps to 0.
        /// </summary>
        public void AddRegion(TAddr addr)
        {
            m_regions.Add(addr);
            m_usRegionsCount++;
        }

        /// <summary>
        /// AddRange throws ArgumentNullException on a null array. The count is recomputed from the
        /// list rather than incremented.
        /// </summary>
        public void AddRegions(TAddr[] addr)
        {
            m_regions.AddRange(addr);
            m_usRegionsCount = (ushort)m_regions.Count;
        }

        public void AddRegions(ICollection<TAddr> addrs)
        {
            m_regions.AddRange(addrs);
            m_usRegionsCount = (ushort)m_regions.Count;
        }

        /// <summary>
        /// Sums the size of each token for the given version. For data validation, area tokens of
        /// type MemAreaPtg also add their extra data size. A null or empty array gives 0.
        /// </summary>
        public static int GetFormulaSize(Ptg[] formula, ExcelVersion version, bool isDataValidation)
        {
            int iLength = 0;

            if (formula == null)
            {
                return 0;
            }
            int formulaCount = formula.Length;
            if (formulaCount == 0)
            {
                return 0;
            }
            int i = 0;
            while (i < formulaCount)
            {
                Ptg ptg = formula[i];
                iLength += ptg.GetSize(version);
                if (isDataValidation)
                {
                    MemAreaPtg memarea = ptg as MemAreaPtg;
                    if (memarea != null)
                    {
                        iLength += memarea.GetAdditionalDataSize();
                    }
                }
                i++;
            }

            return iLength;
        }

        public override int CalculateStoreSize(ExcelVersion version)
        {
            // The four string sizes use the same stored form as Serialize, so an empty string
            // counts as a one-character NUL string. For example, with no formulas and two regions,
            // the part outside the strings is 14 + 0 + 0 + 2 * 8 = 30.
            return 14
                   + Get16BitStringSize(ToStoredString(PromptBoxTitle), m_bPromptBoxTitleUnicode)
                   + Get16BitStringSize(ToStoredString(ErrorBoxTitle), m_bErrorBoxTitleUnicode)
                   + Get16BitStringSize(ToStoredString(PromptBoxText), m_bPromptBoxTextUnicode)
                   + Get16BitStringSize(ToStoredString(ErrorBoxText), m_bErrorBoxTextUnicode)
                   + GetFormulaSize(m_firstFormula, version, true) + GetFormulaSize(m_secondFormula, version, true)
                   + m_usRegionsCount * 8;
        }

        /// <summary>
        /// Null and empty both become DefaultString, so a zero-length string is never written.
        /// </summary>
        private string ToStoredString(string str)
        {
            if (str == null || str.Length == 0)
            {
                str = DefaultString;
            }

            return str;
        }

        /// <summary>
        /// This reverses ToStoredString. A stored value that is exactly one NUL reads back as
        /// empty, so it cannot be told apart from an unset string.
        /// </summary>
        private string FromStoredString(string str)
        {
            if (str == DefaultString)
            {
                str = string.Empty;
            }
            return str;
        }

        public object Clone()
        {
            // Both formula arrays and the region list are replaced after the base copy, so the
            // clone can be edited without changing this record.
            DataValidationRecord obj = (DataValidationRecord)base.Clone();

            obj.m_firstFormula = CloneUtils.ClonePtgArray(m_firstFormula);
            obj.m_secondFormula = CloneUtils.ClonePtgArray(m_secondFormula);

            int length = m_regions.Count;
            obj.m_regions = new List<TAddr>(length);
            for (int index = 0; index < length; index++)
            {
                obj.m_regions.Add(m_regions[index]);
            }
            return obj;
        }

        /// <summary>
        /// The packed fields are compared through their properties. The raw options word and the
        /// regions are not part of the comparison.
        /// </summary>
        public override bool IsEqual(object obj)
        {
            DataValidationRecord recobj = obj as DataValidationRecord;
            if (recobj == null)
            {
                return false;
            }
            // Strings are compared by value with ==. Formulas are compared token by token with
            // Ptg.CompareArrays.
            bool flag = (recobj.IsStrListExplicit == IsStrListExplicit
                && recobj.IsEmptyCellAllowed == IsEmptyCellAllowed
                && recobj.IsSuppressDropDown == IsSuppressDropDown
                && recobj.IsShowPromptBox == IsShowPromptBox
                && recobj.IsShowErrorBox == IsShowErrorBox
                && recobj.DataType == DataType
                && recobj.ErrorStyle == ErrorStyle
                && recobj.CompareOperator == CompareOperator
                && recobj.PromptBoxTitle == PromptBoxTitle
                && recobj.ErrorBoxTitle == ErrorBoxTitle
                && recobj.PromptBoxText == PromptBoxText
                && recobj.ErrorBoxText == ErrorBoxText
                && Ptg.CompareArrays(recobj.FirstFormula, FirstFormula)
                && Ptg.CompareArrays(recobj.SecondFormula, SecondFormula));
            return flag;
        }

        /// <summary>
        /// XORs the hash codes of each flag, field and string. Formulas add only their lengths,
        /// with null counting as 0, and the regions add the sum of their hash codes.
        /// </summary>
        public override int ComputeHashCode()
        {
            int hashCode = 0;

            int len = 0;
            if (m_secondFormula != null)
            {
                len = m_secondFormula.Length;
            }
            int len1 = 0;
            if (m_firstFormula != null)
            {
                len1 = m_firstFormula.Length;
            }
            int bufferSum = 0;

            int index = 0;
            // Regions builds a new array on each access, including both times per loop pass.
            while (index < Regions.Length)
            {
                bufferSum += Regions.GetValue(index).GetHashCode();
                index++;
            }
            hashCode = IsStrListExplicit.GetHashCode()
                ^ IsEmptyCellAllowed.GetHashCode()
                ^ IsSuppressDropDown.GetHashCode()
                ^ IsShowPromptBox.GetHashCode()
                ^ IsShowErrorBox.GetHashCode()
                ^ DataType.GetHashCode() ^ ErrorStyle.GetHashCode() ^ CompareOperator.GetHashCode()
                ^ PromptBoxTitle.GetHashCode() ^ ErrorBoxTitle.GetHashCode()
                ^ PromptBoxText.GetHashCode() ^ ErrorBoxText.GetHashCode()
                ^ len1.GetHashCode() ^ len.GetHashCode()
                ^ RegionsCount.GetHashCode() ^ bufferSum.GetHashCode();

            return hashCode;
        }
    }
}
