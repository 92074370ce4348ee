namespace Spire.Spreadsheet.Forms
{
    enum WorksheetEvents
    {
        /// <summary>
        /// 行头点击事件
        /// </summary>
        RowHeaderClick,
        /// <summary>
        /// 行头双击事件
        /// </summary>
        RowHeaderDoubleClick,
        /// <summary>
        /// 列头点击事件
        /// </summary>
        ColumnHeaderClick,
        /// <summary>
        /// 列头双击事件
        /// </summary>
        ColumnHeaderDoubleClick,
        /// <summary>
        /// 列隐藏
        /// </summary>
        ColumnsHide,
        /// <summary>
        /// 列取消隐藏
        /// </summary>
        ColumnsUnHide,
        /// <summary>
        /// 行隐藏
        /// </summary>
        RowsHide,
        /// <summary>
        /// 行取消隐藏
        /// </summary>
        RowsUnHide,
        /// <summary>
        /// 行拆入是调用
        /// </summary>
        RowInserted,
        /// <summary>
        /// 列拆入是调用
        /// </summary>
        ColumnInserted
    }
}
