/*
 * Holds the calculated fields of an XlsPivotTable as a list of field wrappers and lets callers
 * look them up by position or name, or add one from a name and formula. Add reads a position from
 * the table record, registers the formula with the pivot cache, and then uses that position to
 * fetch the field record that the returned wrapper is built on. Position lookup reads the table's
 * CalculatedFields. Name lookup searches this list but returns the table's entry at the matching
 * position, so both lists must keep the same order.
 */
using MellaRio.Core.Spreadsheet.Chart;
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class PivotCalculatedFieldsCollection : List<XlsPivotField>, IPivotCalculatedFields
    {
        internal PivotTableCache CacheRecord;
        XlsPivotTable pivotTable;

        /// <summary>
        /// 初始化PivotCalculatedFieldsCollection类新实例.
        /// </summary>
        /// <param name="parent">父对象.</param>
        public PivotCalculatedFieldsCollection(object parent)
        {
            pivotTable = parent as XlsPivotTable;
            if (pivotTable == null)
            {
                throw new ArgumentException("parent type is error");
            }
        }

        [Obsolete("the method is not implemented")]
        internal void ObsoleteStub()
        {
        }

        /// <summary>
        /// 获取父对象.
        /// </summary>
        public XlsPivotTable Parent { get { return pivotTable; } }

        /// <summary>
        /// 获取数据集.
        /// </summary>
        /// <param name="index">索引.</param>
        /// <returns></returns>
        IPivotField IPivotCalculatedFields.this[int index]
        {
            get
            {
                // The cast throws InvalidCastException unless CalculatedFields is itself a
                // List<XlsPivotField>. The loop returns the element at index, so a negative or
                // too-large index yields null instead of an exception.
                List<XlsPivotField> CalculatedFieldsList = (List<XlsPivotField>)(object)pivotTable.CalculatedFields;
                for (int i = 0; i < CalculatedFieldsList.Count; i++)
                {
                    if (i == index)
                    {
                        return CalculatedFieldsList[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 获取数据集.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <returns></returns>
        IPivotField IPivotCalculatedFields.this[string name]
        {
            get
            {
                for (int index = 0; index < this.Count; ++index)
                {
                    // Matching is by exact, case-sensitive equality with the first match winning.
                    // If nothing matches, the indexer returns null.
                    if (name.Equals(this[index].Name))
                    {
                        return pivotTable.CalculatedFields[index];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 添加数据集.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <param name="formula">公式.</param>
        /// <returns></returns>
        public IPivotField Add(string name, string formula)
        {
            // Null or empty names are rejected before the cache is touched, so a failed call
            // leaves the table unchanged.
            if (name == null || name.Length == 0)
            {
                throw new ArgumentException("strName - string cannot be empty");
            }
            // This value is read before AddCalculatedField modifies the cache. The same value then
            // selects the field record that the new wrapper is built on.
            int fieldCollectionLength = pivotTable.class1628_0.method_45().method_2();
            pivotTable.Cache.class1603_0.AddCalculatedField(name, formula);
            pivotTable.Cache.class1603_0.IsCompact(true);
            PivotField2 fieldRecord = pivotTable.class1628_0.method_45().method_3(fieldCollectionLength);
            pivotTable.class1628_0.method_43().method_9(fieldRecord);
            // The returned wrapper is built from the field record and appended to this list.
            PivotField field = new PivotField(pivotTable.PivotFields) { class1614_0 = fieldRecord };
            // The wrapper goes into this list only after the cache and the table record have been
            // updated.
            base.Add(field);
            return field;
        }
    }
}
