/*
 * Resizes a presentation's content to a new slide size or by a pair of ratios by dividing
 * positions, sizes, table dimensions and font heights by per-axis scale factors. ScaleSlideContent
 * walks every slide from akhw(), then the slide's layout (from __nf5ca38f748a1d6eaf726b8a4()) and
 * master (from akbt()). Two lists shared across the loop record which layouts and masters have
 * been seen, so each one is rescaled once even when several slides share it. Text sizes are set on
 * the text range first; when that reads back as NaN, the paragraph levels of the frame's text
 * style are adjusted instead.
 */
using Spire.Presentation;

internal sealed partial class PresentationLoader {
    /// <summary>
    /// 对向自动作了排版的内容进行缩放
    /// </summary>
    /// <param name="xSize">目标宽度（isRatio 为 true 时为横向缩放比例）</param>
    /// <param name="ySize">目标高度（isRatio 为 true 时为纵向缩放比例）</param>
    /// <param name="isRatio">参数是否为缩放比例</param>
    internal void ScaleSlideContent(float xSize, float ySize, bool isRatio) {
        // Each factor is old size over new size, and every value below is divided by it, so
        // dividing maps old geometry onto the target size.
        float scaleX;
        float scaleY;
        #region 缩放系数处理
        // In ratio mode the factor is the reciprocal, so dividing multiplies by the ratio: xSize
        // 0.5 gives scaleX 2, and a Left of 480 becomes 240. A zero ratio or size gives an
        // infinite factor under float division rather than an exception.
        if (isRatio) {
            scaleX = 1.0f / xSize;
            scaleY = 1.0f / ySize;
        } else {
            // With akhx().Size 960 wide and xSize 720, scaleX is about 1.333, so a shape at Left
            // 480 moves to 360.
            scaleX = this.akhx().Size.Width / xSize;
            scaleY = this.akhx().Size.Height / ySize;
        }
        #endregion
        // These lists hold the masters and layouts already handled, compared by Equals, so shared
        // ones are not rescaled again on later slides.
        System.Collections.Generic.List<MasterSlide> masterList = new System.Collections.Generic.List<MasterSlide>();
        System.Collections.Generic.List<LayoutSlide> layoutList = new System.Collections.Generic.List<LayoutSlide>();
        for (int i = 0; i < this.akhw().Count; i++) {
            TextStyle defaultStyle = this.akic();
            // The default style levels are divided only on the first pass. If akhw() is empty, the
            // loop never runs and nothing changes, not even this style.
            if (i == 0)
            foreach (TextParagraphProperties tp in defaultStyle.cpt) {
                tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
            }
// 处理每一张幻灯片
            SlideContext group = (SlideContext)this.akhw()[i];
            // These flags are true when this slide's master or layout was already rescaled for an
            // earlier slide; later steps skip or limit work based on them.
            bool masterDone = false;
            bool layoutDone = false;
            MasterSlide groupPlaceholder1 = group.akbt();
            LayoutSlide groupPlaceholder2 = group.__nf5ca38f748a1d6eaf726b8a4() as LayoutSlide;
            for (int j = 0; j < masterList.Count; j++) {
                if (masterList[j].Equals(groupPlaceholder1)) {
                    masterDone = true;
                    break;
                }
            }
            for (int k = 0; k < layoutList.Count; k++) {
                if (layoutList[k].Equals(groupPlaceholder2)) {
                    layoutDone = true;
                    break;
                }
            }
            // Registration happens before scaling, but the flags keep their values, so the blocks
            // below still see this slide's master or layout as new.
            if (!masterDone)
                masterList.Add(groupPlaceholder1);
            if (!layoutDone)
                layoutList.Add(groupPlaceholder2);
            // Only levels whose height is a number and greater than twice scaleY are divided. With
            // scaleY 2, a level of 3 stays as it is, and a level of 24 becomes 12.
            if (!masterDone) {
                foreach (TextParagraphProperties tp in groupPlaceholder1.pjn.cpt) {
                    if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                        continue;
                    if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                        tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                }
                foreach (TextParagraphProperties tp in groupPlaceholder1.pjo.cpt) {
                    if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                        continue;
                    if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                        tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                }
                foreach (TextParagraphProperties tp in groupPlaceholder1.pjp.cpt) {
                    if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                        continue;
                    if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                        tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                }
            }
            // The slide's own shapes are processed on every slide. Only the geometry of
            // placeholder auto shapes depends on the flags.
            for (int j = 0; j < group.Shapes.Count; j++) {
                IShape shape = group.Shapes[j];
// 处理形状中的文本
                if (shape is IAutoShape) {
                    IAutoShape autoShape = shape as IAutoShape;
                    if (autoShape.TextFrame != null) {
                        // The text range height is divided first. Dividing NaN stays NaN, so a NaN
                        // read-back means the range has no explicit height, and the style levels
                        // are changed instead.
                        autoShape.TextFrame.TextRange.Format.FontHeight = autoShape.TextFrame.TextRange.Format.FontHeight / scaleY;
                        if (float.IsNaN(autoShape.TextFrame.TextRange.Format.FontHeight)) {
                            foreach (TextParagraphProperties tp in autoShape.TextFrame.TextStyle.cpt) {
                                if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                                    continue;
                                if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                                    tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                            }
                        }
                    }
                } else if (shape is ITable) {
                    ITable table = shape as ITable;
                    // Column widths follow the horizontal factor, and row heights, cell fonts and
                    // top and bottom cell margins follow the vertical one.
                    for (int col = 0; col < table.ColumnsList.Count; col++) {
                        table.ColumnsList[col].Width = table.ColumnsList[col].Width / scaleX;
                    }
                    for (int row = 0; row < table.TableRows.Count; row++) {
                        for (int col = 0; col < table.ColumnsList.Count; col++) {
                            table[col, row].TextFrame.TextRange.Format.FontHeight = table[col, row].TextFrame.TextRange.Format.FontHeight / scaleY;
                            table[col, row].MarginBottom = table[col, row].MarginBottom / scaleY;
                            table[col, row].MarginTop = table[col, row].MarginTop / scaleY;
                            if (float.IsNaN(table[col, row].TextFrame.TextRange.Format.FontHeight)) {
                                foreach (TextParagraphProperties tp in table[col, row].TextFrame.TextStyle.cpt) {
                                    if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                                        continue;
                                    if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                                        tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                                }
                            }
                        }
                        // The row height is passed through ccm with the divided value, after that
                        // row's cells are handled.
                        table.TableRows[row].ccm(table.TableRows[row].Height / scaleY);
                    }
                }
// 形状为占位符
                bool needScale = true;
                // For a placeholder auto shape whose master or layout was already seen, the result
                // depends on akgz. When both were seen, needScale is false. When only the layout
                // was seen, it is the negation of akgz on the master. When only the master was
                // seen, it is akgz on the layout.
                if ((masterDone || layoutDone) && shape.Placeholder != null && shape is IAutoShape)
                    needScale = (!layoutDone && this.akgz(shape.Placeholder.Index, groupPlaceholder2)) || (!masterDone && !this.akgz(shape.Placeholder.Index, groupPlaceholder1));
                if (needScale) {
                    // Left and Top are computed before Width and Height are written, so all four
                    // come from the shape's original geometry.
                    float left = shape.Left / scaleX;
                    float top = shape.Top / scaleY;
                    shape.Width = shape.Width / scaleX;
                    shape.Height = shape.Height / scaleY;
                    shape.Left = left;
                    shape.Top = top;
                }
            }
// 处理版式
            if (!layoutDone) {
                // A layout is processed only on the first slide that uses it. Every shape's
                // position and size is scaled unconditionally, placeholders included.
                for (int j = 0; j < groupPlaceholder2.Shapes.Count; j++) {
                    IShape shape = groupPlaceholder2.Shapes[j];
                    shape.Left = shape.Left / scaleX;
                    shape.Top = shape.Top / scaleY;
                    shape.Width = shape.Width / scaleX;
                    shape.Height = shape.Height / scaleY;
                    if (shape is IAutoShape) {
                        IAutoShape autoShape = shape as IAutoShape;
                        if (autoShape.TextFrame != null) {
                            autoShape.TextFrame.TextRange.Format.FontHeight = autoShape.TextFrame.TextRange.Format.FontHeight / scaleY;
                            if (float.IsNaN(autoShape.TextFrame.TextRange.Format.FontHeight)) {
                                foreach (TextParagraphProperties tp in autoShape.TextFrame.TextStyle.cpt) {
                                    if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                                        continue;
                                    if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                                        tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                                }
                            }
                        }
                    } else if (shape is ITable) {
                        ITable table = shape as ITable;
                        for (int col = 0; col < table.ColumnsList.Count; col++) {
                            table.ColumnsList[col].Width = table.ColumnsList[col].Width / scaleX;
                        }
                        for (int row = 0; row < table.TableRows.Count; row++) {
                            // Unlike slide tables, here the row height is set before the cells,
                            // and cell margins are left unchanged.
                            table.TableRows[row].ccm(table.TableRows[row].Height / scaleY);
                            for (int col = 0; col < table.ColumnsList.Count; col++) {
                                table[col, row].TextFrame.TextRange.Format.FontHeight = table[col, row].TextFrame.TextRange.Format.FontHeight / scaleY;
                                if (float.IsNaN(table[col, row].TextFrame.TextRange.Format.FontHeight)) {
                                    foreach (TextParagraphProperties tp in table[col, row].TextFrame.TextStyle.cpt) {
                                        if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                                            continue;
                                        if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                                            tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                                    }
                                }
                            }
                        }
                    }
                }
            }
// 处理母版
            if (!masterDone) {
                // A master is processed only once. Its shapes are read through a fresh akbt()
                // call, not through groupPlaceholder1.
                for (int j = 0; j < group.akbt().Shapes.Count; j++) {
                    IShape shape = group.akbt().Shapes[j];
                    // Master placeholders keep their position and size, and only their text is
                    // resized. Other master shapes are moved and resized too.
                    if (shape.Placeholder == null) {
                        shape.Left = shape.Left / scaleX;
                        shape.Top = shape.Top / scaleY;
                        shape.Width = shape.Width / scaleX;
                        shape.Height = shape.Height / scaleY;
                    }
                    // The text handling repeats the slide rule: divide the range height, then fall
                    // back to style levels above twice scaleY when the range reads NaN.
                    if (shape is IAutoShape) {
                        IAutoShape autoShape = shape as IAutoShape;
                        if (autoShape.TextFrame != null) {
                            autoShape.TextFrame.TextRange.Format.FontHeight = autoShape.TextFrame.TextRange.Format.FontHeight / scaleY;
                            if (float.IsNaN(autoShape.TextFrame.TextRange.Format.FontHeight)) {
                                foreach (TextParagraphProperties tp in autoShape.TextFrame.TextStyle.cpt) {
                                    if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                                        continue;
                                    if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                                        tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                                }
                            }
                        }
                    } else if (shape is ITable) {
                        ITable table = shape as ITable;
                        for (int col = 0; col < table.ColumnsList.Count; col++) {
                            table.ColumnsList[col].Width = table.ColumnsList[col].Width / scaleX;
                        }
                        for (int row = 0; row < table.TableRows.Count; row++) {
                            table.TableRows[row].ccm(table.TableRows[row].Height / scaleY);
                            for (int col = 0; col < table.ColumnsList.Count; col++) {
                                table[col, row].TextFrame.TextRange.Format.FontHeight = table[col, row].TextFrame.TextRange.Format.FontHeight / scaleY;
                                if (float.IsNaN(table[col, row].TextFrame.TextRange.Format.FontHeight)) {
                                    foreach (TextParagraphProperties tp in table[col, row].TextFrame.TextStyle.cpt) {
                                        if (tp == null || float.IsNaN(tp.DefaultTextRangeProperties.FontHeight))
                                            continue;
                                        if (tp.DefaultTextRangeProperties.FontHeight > scaleY * 2)
                                            tp.DefaultTextRangeProperties.FontHeight = tp.DefaultTextRangeProperties.FontHeight / scaleY;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
