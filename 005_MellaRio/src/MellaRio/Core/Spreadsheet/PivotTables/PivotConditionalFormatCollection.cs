/*
 * Holds the conditional formats of an XlsPivotTable, each one a PivotConditionalFormat built from
 * a single format record of a PivotFormatConverter. LoadFromConverter must run first, because
 * AddPivotConditionalFormat and the indexer both use FormatConverter. Two lists are kept: the base
 * list, which loading and adding fill, and a separate cache, which the indexer fills lazily and in
 * order from the converter's records.
 */
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class PivotConditionalFormatCollection :List<PivotConditionalFormat>
    {
        internal XlsPivotTable PivotTable;
        internal PivotFormatConverter FormatConverter;
        List<PivotConditionalFormat> cachedFormats = new List<PivotConditionalFormat>();

        internal PivotConditionalFormatCollection(object parent)
        {
            PivotTable = parent as XlsPivotTable;
            if (PivotTable == null)
            {
                throw new ArgumentException("parent type is error");
            }
        }

        //填充内置属性
        internal void LoadFromConverter(object converter)
        {
            PivotConditionalFormat xlsPivotConditionalFormat;
            // A null converter, or one of any other type, throws and leaves FormatConverter as it
            // was.
            if (converter is PivotFormatConverter)
            {
                FormatConverter = converter as PivotFormatConverter;
                foreach (PivotFormatRecord item in FormatConverter)
                {
                    xlsPivotConditionalFormat = new PivotConditionalFormat(this);
                    xlsPivotConditionalFormat.method_0(item);
                    Add(xlsPivotConditionalFormat);
                }
            }
            else
            {
                throw new ArgumentException("converter type is error");
            }
        }
        /// <summary>
        /// 添加数据透视表条件格式
        /// </summary>
        /// <returns></returns>
        public PivotConditionalFormat AddPivotConditionalFormat()
        {
            int formatIndex = FormatConverter.method_1();
            PivotFormatRecord formatRecord = FormatConverter.method_2(formatIndex);
            PivotConditionalFormat xlsPivotConditionalFormat = new PivotConditionalFormat(this);
            xlsPivotConditionalFormat.method_0(formatRecord);

            NameRecord tableRecord = PivotTable.class1628_0;
            // The two table-record steps run only when the workbook's setting object exists, its
            // IsReCalculateOnConvert flag is set, and the table record's check passes. They come
            // before the table area is read and attached to the new format.
            if (PivotTable.Workbook.class1580_0.method_4() != null && PivotTable.Workbook.class1580_0.method_4().IsReCalculateOnConvert && tableRecord.method_159())
            {
                tableRecord.method_160();
                tableRecord.method_161();
            }
            CellArea2 tableID = tableRecord.method_52();
            xlsPivotConditionalFormat.class1619_0.method_2().method_13(tableID);
            Add(xlsPivotConditionalFormat);
            return xlsPivotConditionalFormat;
        }

        /// <summary>
        /// 数据集
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public new PivotConditionalFormat this[int index]
        {
            get
            {
                // Formats are built one at a time from position cachedFormats.Count upward until
                // index is covered. For example, asking for index 3 with an empty cache and five
                // records builds entries 0 to 3, and later calls reuse them. An index at or beyond
                // the converter's Count, or a negative one, skips the loop, and the list access
                // then throws ArgumentOutOfRangeException.
                while (index >= cachedFormats.Count && index < FormatConverter.Count)
                {
                    PivotConditionalFormat xlsPivotConditionalFormat = new PivotConditionalFormat(this);
                    xlsPivotConditionalFormat.method_0(FormatConverter.method_2(cachedFormats.Count));
                    cachedFormats.Add(xlsPivotConditionalFormat);
                }

                return cachedFormats[index];
            }
        }
    }
}
