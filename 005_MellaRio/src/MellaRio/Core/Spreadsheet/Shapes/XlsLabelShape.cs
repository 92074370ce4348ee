/*
 * Label shape whose Text and IsTextLocked values live in the shape data inherited from XlsShape
 * (class2031_0). Text is read through method_211 but written through method_204().method_22, so
 * reads and writes go through different members. Clone copies the shape through the base class.
 * When addToCollections is true, it also registers the copy in its worksheet's LabelShapes
 * collection.
 */
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class XlsLabelShape : XlsShape, IExcelApplication, IShape, ILabelShape
    {
        private WorksheetShapeCollection parentCollection = null;

        internal XlsLabelShape(object parent)
            : base(parent)
        {
            // The as cast leaves the field null, without throwing, when the parent is not a
            // WorksheetShapeCollection.
            this.parentCollection = parent as WorksheetShapeCollection;
        }

        public string Text
        {
            get
            {
                return base.class2031_0.method_211();
            }
            set
            {
                base.class2031_0.method_204().method_22(value);
            }
        }

        public bool IsTextLocked
        {
            get
            {
                return base.class2031_0.method_204().method_29();
            }
            set
            {
                base.class2031_0.method_204().method_30(value);
            }
        }

        public ExcelShapeType ShapeType
        {
            get
            {
                return ExcelShapeType.Label;
            }
        }

        public override IShape Clone(object parent, Dictionary<string, string> hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections)
        {
            XlsLabelShape xlsLabelShape = (XlsLabelShape)base.Clone(parent, hashNewNames, dicFontIndexes, addToCollections);
            if (addToCollections)
            {
                (xlsLabelShape.Worksheet.LabelShapes as MellaRio.Core.Spreadsheet.Collections.LabelShapeCollection).method_1(xlsLabelShape);
            }
            return xlsLabelShape;
        }
    }
}
