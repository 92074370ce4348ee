/*
 * Keeps the report filters of an XlsPivotTable and mirrors removals into the table's page-field
 * axis. When FilterConverter is missing, RemoveAt, Remove and Clear set it from that axis. Each
 * removal updates the axis first and then removes the item from this collection. Adding goes
 * through AddFilter, which binds a filter that has no field record to the table while keeping its
 * earlier settings, adds it at most once, and by default recalculates the table's data.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class PivotReportFilters: CollectionExtended<PivotReportFilter>
    {
        internal PivotAxis FilterConverter;
        XlsPivotTable pivotTable;

        /// <summary>
        /// 初始化PivotReportFilters类新实例.
        /// </summary>
        /// <param name="parent">父对象.</param>
        public PivotReportFilters(object parent)
        {
            pivotTable = parent as XlsPivotTable;
            if (pivotTable == null)
            {
                throw new ArgumentException("parent type is error");
            }
        }

        /// <summary>
        /// 获取父对象.
        /// </summary>
        internal XlsPivotTable Parent { get { return pivotTable; } }

        /// <summary>
        /// 数据集.
        /// </summary>
        /// <param name="index">索引.</param>
        /// <returns></returns>
        PivotReportFilter this[int index]
        {
            get
            {
                // Bounds are checked against this collection's Count, so a bad index throws
                // ArgumentOutOfRangeException naming "index".
                if ((index < 0) || (index >= Count))
                    throw new ArgumentOutOfRangeException("index");

                return InnerList[index];
            }
        }

        /// <summary>
        /// 数据集.
        /// </summary>
        /// <param name="name">名称.</param>
        /// <returns></returns>
        public PivotReportFilter this[string name]
        {
            get
            {
                PivotReportFilter filter = null;

                // This is a linear search that returns the first filter whose FieldName equals
                // name exactly, or null if none does.
                for (int i = 0, len = this.Count; i < len; i++)
                {
                    PivotReportFilter filter2 = this[i];
                    if (filter2.FieldName == name)
                    {
                        filter = filter2;
                        break;
                    }
                }

                return filter;
            }
        }

        /// <summary>
        /// 转换器.
        /// </summary>
        /// <param name="converter">对象.</param>
        internal void SetConverter(object converter)
        {
            // Only a PivotAxis is accepted. A null value or any other type throws and leaves
            // FilterConverter unchanged.
            PivotAxis axis = converter as PivotAxis;
            if (axis == null)
            {
                throw new ArgumentException("converter type is error");
            }
            this.FilterConverter = axis;
        }

        public void RemoveAt(int index)
        {
            // The field record is read first, so an invalid index throws before the converter or
            // the axis is touched.
            PivotField2 item = this[index].class1614_0;
            if (this.FilterConverter == null)
            {
                this.SetConverter(pivotTable.class1628_0.method_39(AxisTypeCode.PageFields));
            }
            this.FilterConverter.class1628_0.method_33(AxisTypeCode.PageFields, item);
            base.RemoveAt(index);
        }

        public new void Clear()
        {
            if (this.FilterConverter == null)
            {
                this.SetConverter(pivotTable.class1628_0.method_39(AxisTypeCode.PageFields));
            }
            // The loop counts down from the value read from the page-field axis, so each RemoveAt
            // leaves the lower indices in place. base.Clear then empties whatever is left in this
            // collection.
            for (int i = this.FilterConverter.class1628_0.method_39(AxisTypeCode.PageFields).method_2() - 1; i >= 0; i--)
            {
                this.RemoveAt(i);
            }
            base.Clear();
        }

        public new bool Remove(PivotReportFilter item)
        {
            // Like RemoveAt, FilterConverter is created here if still unset.
            if (this.FilterConverter == null)
            {
                this.SetConverter(pivotTable.class1628_0.method_39(AxisTypeCode.PageFields));
            }
            // The axis is updated before the base removal. The returned value only reports whether
            // the item was in this collection.
            this.FilterConverter.class1628_0.method_33(AxisTypeCode.PageFields, item.class1614_0);
            return base.Remove(item);
        }

        /// <summary>
        /// 添加元素.
        /// </summary>
        /// <param name="item">值.</param>
        public new void Add(PivotReportFilter item)
        {
            AddFilter(item, true);
        }

        /// <summary>
        /// 添加元素.
        /// </summary>
        /// <param name="filter">数据集.</param>
        /// <param name="recalculate">布尔值.</param>
        internal void AddFilter(PivotReportFilter filter, bool recalculate)
        {
            // For a filter with no field record, its field index, item index, multi-select flag
            // and filter strings are read before method_1 binds it to the table, and are written
            // back afterwards.
            if (filter.class1614_0 == null)
            {
                bool newMulti = filter.IsMultipleSelect;
                int itemIndex = filter.FieldIndex;
                string fieldString = filter.FieldString;
                List<string> filterItems = filter.FilterItemStrings;

                int selectItemIndex = filter.ItemIndex;

                filter.method_1(filter.string_1, pivotTable);

                // Negative saved indices such as -1 are not written back, which leaves whatever
                // value binding produced.
                if (itemIndex > -1)
                {
                    filter.FieldIndex = itemIndex;
                }

                if (selectItemIndex > -1)
                {
                    filter.ItemIndex = selectItemIndex;
                }

                filter.IsMultipleSelect = newMulti;

                // Only one kind of selection is restored: the item list when multi-select is on
                // and the list is non-empty, otherwise the single field string when it is neither
                // null nor empty.
                if (filter.IsMultipleSelect)
                {
                    if (filterItems.Count > 0)
                    {
                        filter.FilterItemStrings = filterItems;
                    }
                }
                else if (!string.IsNullOrEmpty(fieldString))
                {
                    filter.FieldString = fieldString;
                }
            }

            // The Contains check prevents duplicates, so adding a filter that is already present
            // only reruns the recalculation.
            if (!base.InnerList.Contains(filter))
            {
                base.Add(filter);
            }

            // Add always passes true. Internal callers can pass false to skip CalculateData.
            if (recalculate)
            {
                pivotTable.CalculateData();
            }
        }
    }
}
