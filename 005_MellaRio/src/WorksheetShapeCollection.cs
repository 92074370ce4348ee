/*
 * Creates shapes on a worksheet, or on a chart when chart_0 is set, and keeps them in this
 * collection. Most Add methods store a container in drawingObjects, the worksheet's from
 * method_119() or the chart's from get_SeriesData(), ask it for a drawing object of a ShapeKind4
 * kind, set that as class2031_0 of a typed shape, register the shape with AddShape and return it.
 * The file, Image and Stream picture overloads end in AddPictureFromStream, where -1 marks a row
 * or column as not given. Comments come from a worksheet cell and also go into the worksheet's
 * Comments collection.
 */
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
    internal class WorksheetShapeCollection : ShapeCollectionBase, IExcelApplication, IShapes
    {
        /// <summary>
        /// Holds the container chosen by the latest call that sets it; it is not reset between
        /// calls.
        /// </summary>
        private DrawingObjectCollection drawingObjects;

        internal WorksheetShapeCollection(object parent)
            : base(parent)
        {
        }

        internal XlsWorksheetBase GetWorksheet()
        {
            return this.xlsWorksheetBase_0;
        }

        /// <summary>
        /// Chart wrapper whose class2010_0 is the model from method_44() when that is a
        /// ChartModel2, and null otherwise because of the as cast.
        /// </summary>
        IChartShape IShapes.Add()
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            // AddOval passes row, column, height and width in these four slots, so the fixed
            // values fill those places. AddCheckBox, AddComboBox, AddLine and AddPrstGeomShape use
            // the same 5, 5, 50, 50, while AddRadioButton and AddTextBox use 50, 50, 500, 500.
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_5, BorderStyle7.Code1, 5, 5, 50, 50);
            Chart chart = new Chart(this);
            chart.class2010_0 = chartObject.method_44() as ChartModel2;
            this.AddShape(chart);
            return chart;
        }

        ICheckBox IShapes.AddCheckBox()
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_10, BorderStyle7.Code1, 5, 5, 50, 50);
            XlsCheckBoxShape xlsCheckBoxShape = new XlsCheckBoxShape(this);
            xlsCheckBoxShape.class2031_0 = chartObject;
            this.AddShape(xlsCheckBoxShape);
            return xlsCheckBoxShape;
        }

        IComboBoxShape IShapes.AddComboBox()
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_18, BorderStyle7.Code1, 5, 5, 50, 50);
            XlsComboBoxShape xlsComboBoxShape = new XlsComboBoxShape(this);
            xlsComboBoxShape.class2031_0 = chartObject;
            this.AddShape(xlsComboBoxShape);
            return xlsComboBoxShape;
        }

        /// <summary>
        /// Chains to the one-argument overload with string.Empty, which in turn calls the full
        /// overload with the default colours turned on.
        /// </summary>
        ICommentShape IShapes.AddComment()
        {
            return ((IShapes)this).AddComment(string.Empty);
        }

        ICommentShape IShapes.AddComment(string commentText)
        {
            return ((IShapes)this).AddComment(commentText, true);
        }

        /// <summary>
        /// Creates a cell from method_9(), gives it the text and registers it through method_10,
        /// then wraps the cell's own comment object in an XlsComment whose parent is the
        /// worksheet's Shapes. No drawing container is chosen and chart_0 is not consulted. The
        /// comment is added to this collection and, through method_1, to the worksheet's Comments,
        /// which must be a CommentsCollection or the as cast yields null. bIsParseOptions only
        /// decides whether the colours below are set.
        /// </summary>
        ICommentShape IShapes.AddComment(string commentText, bool bIsParseOptions)
        {
            WorksheetCell cell = new WorksheetCell(this.xlsWorksheetBase_0.class1583_0.method_9());
            cell.set_Text(commentText);
            this.xlsWorksheetBase_0.class1583_0.method_9().method_10(cell);
            XlsComment xlsComment = new XlsComment(this.xlsWorksheetBase_0.Shapes);
            xlsComment.class2123_0 = cell;
            xlsComment.class2031_0 = xlsComment.class2123_0.get_Comment();
            this.AddShape(xlsComment);
            (xlsWorksheetBase_0.Comments as CommentsCollection).method_1(xlsComment);
            if (bIsParseOptions)
            {
                // An opaque fill of ARGB 255, 255, 255, 222, a black line and transparent back
                // colours; when bIsParseOptions is false these are not set here.
                xlsComment.Fill.ForeColor = Color.FromArgb(255, 255, 255, 222);
                xlsComment.Line.ForeColor = DefaultColors.Black;
                xlsComment.Fill.BackColor = DefaultColors.Transparent;
                xlsComment.Line.BackColor = DefaultColors.Transparent;
            }
            return xlsComment;
        }

        /// <summary>
        /// The only Add method whose position and size come from the caller, in row, column,
        /// height, width order; the wrapper's parent is the worksheet's InnerShapes, not this
        /// collection.
        /// </summary>
        IOvalShape IShapes.AddOval(int row, int column, int height, int width)
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_3, BorderStyle7.Code1, row, column, height, width);
            XlsOvalShape xlsOvalShape = new XlsOvalShape(xlsWorksheetBase_0.InnerShapes);
            xlsOvalShape.class2031_0 = chartObject;
            this.AddShape(xlsOvalShape);
            return xlsOvalShape;
        }

        /// <summary>
        /// The type derived from lineShapeType goes to method_85, the start point to method_15 and
        /// method_11, the absolute X and Y spans to method_108 and method_118, and the end point to
        /// method_23 and method_19. The wrapper also keeps both points exactly as given.
        /// </summary>
        ILineShape IShapes.AddLine(Point startPoint, Point endPoint, MellaRio.LineShapeType lineShapeType)
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            // Values other than the three listed keep Code20, the same as Line.
            ProcessState type = ProcessState.Code20;
            switch (lineShapeType)
            {
                case MellaRio.LineShapeType.Line:
                    type = ProcessState.Code20;
                    break;
                case MellaRio.LineShapeType.ElbowLine:
                    type = ProcessState.Code34;
                    break;
                case MellaRio.LineShapeType.CurveLine:
                    type = ProcessState.Code38;
                    break;
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_1, BorderStyle7.Code1, 5, 5, 50, 50);
            chartObject.method_85(type);
            chartObject.method_62().method_8().method_15(startPoint.X);
            chartObject.method_62().method_8().method_11(startPoint.Y);
            chartObject.method_108(System.Math.Abs(endPoint.X - startPoint.X));
            chartObject.method_118(System.Math.Abs(endPoint.Y - startPoint.Y));
            // The nested tests reduce to two rules: whenever end X is less than start X,
            // method_128 gets start X minus method_107(), and whenever end Y is less than start Y,
            // method_135 gets start Y minus method_117(). Cases with both differences zero or
            // positive, including a zero-length line, get neither. Example: start (100, 50) and
            // end (40, 80) give differences -60 and 30, spans 60 and 30, and only the method_128
            // call.
            if (endPoint.X - startPoint.X <= 0 || endPoint.Y - startPoint.Y != 0)
            {
                if (endPoint.X - startPoint.X <= 0 || endPoint.Y - startPoint.Y <= 0)
                {
                    if (endPoint.X - startPoint.X != 0 || endPoint.Y - startPoint.Y <= 0)
                    {
                        if (endPoint.X - startPoint.X < 0 && endPoint.Y - startPoint.Y > 0)
                        {
                            chartObject.method_128(startPoint.X - chartObject.method_107());
                        }
                        else if (endPoint.X - startPoint.X < 0 && endPoint.Y - startPoint.Y == 0)
                        {
                            chartObject.method_128(startPoint.X - chartObject.method_107());
                        }
                        else if (endPoint.X - startPoint.X < 0 && endPoint.Y - startPoint.Y < 0)
                        {
                            chartObject.method_128(startPoint.X - chartObject.method_107());
                            chartObject.method_135(startPoint.Y - chartObject.method_117());
                        }
                        else if (endPoint.X - startPoint.X == 0 && endPoint.Y - startPoint.Y < 0)
                        {
                            chartObject.method_135(startPoint.Y - chartObject.method_117());
                        }
                        else if (endPoint.X - startPoint.X > 0 && endPoint.Y - startPoint.Y < 0)
                        {
                            chartObject.method_135(startPoint.Y - chartObject.method_117());
                        }
                    }
                }
            }
            chartObject.method_62().method_8().method_23(endPoint.X);
            chartObject.method_62().method_8().method_19(endPoint.Y);
            XlsLineShape xlsLineShape = new XlsLineShape(this);
            xlsLineShape.class2031_0 = chartObject;
            xlsLineShape.StartPoint = startPoint;
            xlsLineShape.EndPoint = endPoint;
            this.AddShape(xlsLineShape);
            return xlsLineShape;
        }

        IPrstGeomShape IShapes.AddPrstGeomShape(MellaRio.PrstGeomShapeType shapeType)
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_23, BorderStyle7.Code1, 5, 5, 50, 50);
            XlsPrstGeomShape xlsPrstGeomShape = new XlsPrstGeomShape(this);
            xlsPrstGeomShape.class2031_0 = chartObject;
            this.AddShape(xlsPrstGeomShape);
            return xlsPrstGeomShape;
        }

        IRadioButton IShapes.AddRadioButton()
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_11, BorderStyle7.Code1, 50, 50, 500, 500);
            XlsRadioButtonShape xlsRadioButtonShape = new XlsRadioButtonShape(this);
            xlsRadioButtonShape.class2031_0 = chartObject;
            this.AddShape(xlsRadioButtonShape);
            return xlsRadioButtonShape;
        }

        ITextBoxLinkShape IShapes.AddTextBox()
        {
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
            }
            ChartObject chartObject = this.drawingObjects.method_31(ShapeKind4.const_6, BorderStyle7.Code1, 50, 50, 500, 500);
            XlsTextBoxShape xlsTextBoxShape = new XlsTextBoxShape(this);
            xlsTextBoxShape.class2031_0 = chartObject;
            this.AddShape(xlsTextBoxShape);
            return xlsTextBoxShape;
        }

        /// <summary>
        /// Passes -1 for row and column, which AddPictureFromStream turns into the 0, 0 anchor.
        /// </summary>
        IPictureShape IShapes.AddPicture(string fileName)
        {
            return this.AddPictureFromFile(fileName, -1, -1);
        }

        [System.Obsolete("the method is not implemented")]
        public XlsBitmapShape AddPictureAt(int index, string name)
        {
            return null;
        }

        /// <summary>
        /// Renders the image into a metafile stream, adds it with no anchor, names the shape
        /// pictureName and closes the stream once the shape exists.
        /// </summary>
        IPictureShape IShapes.AddPicture(Image image, string pictureName, MellaRio.ImageFormatType imageFormat)
        {
            MemoryStream memoryStream = new MemoryStream();
            memoryStream = WorksheetShapeCollection.ToMetafileStream(image);
            IPictureShape pictureShape;
            pictureShape = this.AddPictureFromStream(memoryStream, -1, -1);
            pictureShape.Name = pictureName;
            memoryStream.Close();
            return pictureShape;
        }

        public IPictureShape AddImage(Image image, MellaRio.ImageFormatType imageFormat, int row, int column)
        {
            return AddImage(image, imageFormat, row, column, -1, -1);
        }

        public IPictureShape AddImage(Image image, MellaRio.ImageFormatType imageFormat, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            MemoryStream memoryStream = new MemoryStream();
            // An in-memory bitmap has no GDI+ encoder for its raw format, so it is saved as BMP;
            // other images keep their raw format.
            if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
            {
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            else
            {
                image.Save(memoryStream, image.RawFormat);
            }
            IPictureShape pictureShape = AddPictureFromStream(memoryStream, topRow, leftColumn, bottomRow, rightColumn);
            memoryStream.Close();
            return pictureShape;
        }

        public IPictureShape AddPictureFromFile(string fileName, int row, int column)
        {
            return AddPictureFromFile(fileName, row, column, -1, -1);
        }

        /// <summary>
        /// Opens the file read-only and names the shape after the file without its extension, so
        /// logo.png gives logo.
        /// </summary>
        public IPictureShape AddPictureFromFile(string fileName, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            FileStream fileStream = File.OpenRead(fileName);
            IPictureShape pictureShape = AddPictureFromStream(fileStream, topRow, leftColumn, bottomRow, rightColumn);
            pictureShape.Name = Path.GetFileNameWithoutExtension(fileName);
            fileStream.Close();
            return pictureShape;
        }

        public IPictureShape AddPictureFromStream(Stream stream, int row, int column)
        {
            return AddPictureFromStream(stream, row, column, -1, -1);
        }

        /// <param name="topRow">Row number</param>
        /// <param name="leftColumn">Column number</param>
        /// <param name="bottomRow">Row number</param>
        /// <param name="rightColumn">Column number</param>
        public IPictureShape AddPictureFromStream(Stream stream, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            // Rows and columns are 1-based, and -1 marks one as not given; on a worksheet they are
            // shifted to 0-based before the anchor call.
            HeaderFooterShape pictureObject = null;
            XlsBitmapShape xlsBitmapShape;
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
                int num = 0;
                // With all four given, the two-cell method_0 is used. With top and left given but
                // bottom or right missing, method_2 is called at top-1, left-1, and with top or
                // left missing it is called at 0, 0. Example: (3, 2, -1, -1) calls method_2(2, 1,
                // stream).
                if (topRow != -1)
                {
                    if (leftColumn != -1)
                    {
                        if (bottomRow != -1)
                        {
                            if (rightColumn != -1)
                            {
                                num = xlsWorksheetBase_0.class1583_0.method_48().method_0(topRow - 1, leftColumn - 1, bottomRow - 1, rightColumn - 1, stream);
                            }
                            else
                            {
                                num = xlsWorksheetBase_0.class1583_0.method_48().method_2(topRow - 1, leftColumn - 1, stream);
                            }
                        }
                        else
                        {
                            num = xlsWorksheetBase_0.class1583_0.method_48().method_2(topRow - 1, leftColumn - 1, stream);
                        }
                    }
                    else
                    {
                        num = xlsWorksheetBase_0.class1583_0.method_48().method_2(0, 0, stream);
                    }
                }
                else
                {
                    num = xlsWorksheetBase_0.class1583_0.method_48().method_2(0, 0, stream);
                }
                // The number returned by the anchor call goes to method_6, whose result becomes
                // the shape's drawing object.
                pictureObject = xlsWorksheetBase_0.class1583_0.method_48().method_6(num);
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
                // On a chart the position arguments are not used; fixed values 50, 50, 100, 100
                // are passed to method_42 instead.
                pictureObject = this.drawingObjects.method_42(50, 50, stream, 100, 100);
            }
            xlsBitmapShape = new ExcelPicture(this);
            xlsBitmapShape.class2031_0 = pictureObject;
            this.AddShape(xlsBitmapShape);
            return xlsBitmapShape;
        }

        /// <summary>
        /// Takes a source string and an explicit width and height instead of a stream. Row and
        /// column are 1-based, and if either is -1 the picture is anchored at 0, 0.
        /// </summary>
        public IPictureShape AddPictureFromSource(int row, int column, int width, int height, string source)
        {
            HeaderFooterShape pictureObject = null;
            if (this.chart_0 == null)
            {
                this.drawingObjects = this.xlsWorksheetBase_0.class1583_0.method_119();
                // Both must be given to be shifted to 0-based; for example row 4 and column 1 call
                // method_40(3, 0, width, height, source).
                if (row != -1)
                {
                    if (column != -1)
                    {
                        pictureObject = xlsWorksheetBase_0.class1583_0.method_119().method_40(row - 1, column - 1, width, height, source);
                    }
                    else
                    {
                        pictureObject = xlsWorksheetBase_0.class1583_0.method_119().method_40(0, 0, width, height, source);
                    }
                }
                else
                {
                    pictureObject = xlsWorksheetBase_0.class1583_0.method_119().method_40(0, 0, width, height, source);
                }
            }
            else
            {
                this.drawingObjects = this.chart_0.class2010_0.get_SeriesData();
                // On a chart, row, column, width and height are not used; 0, 0 and 100, 100 are
                // passed instead.
                pictureObject = this.drawingObjects.method_43(0, 0, source, 100, 100);
            }
            XlsBitmapShape xlsBitmapShape = new ExcelPicture(this);
            xlsBitmapShape.class2031_0 = pictureObject;
            this.AddShape(xlsBitmapShape);
            return xlsBitmapShape;
        }

        protected internal void RemoveComment(ICommentShape comment)
        {
            this.Remove(comment);
        }

        /// <summary>
        /// World and Pixel both map to Pixel, and Display maps to GdiCompatible. The other
        /// GraphicsUnit members map to their same-named frame unit, and a value outside the enum
        /// throws System.Exception.
        /// </summary>
        public static System.Drawing.Imaging.MetafileFrameUnit ToMetafileFrameUnit(GraphicsUnit graphicsUnit)
        {
            switch (graphicsUnit)
            {
                case GraphicsUnit.World:
                    return System.Drawing.Imaging.MetafileFrameUnit.Pixel;
                case GraphicsUnit.Display:
                    return System.Drawing.Imaging.MetafileFrameUnit.GdiCompatible;
                case GraphicsUnit.Pixel:
                    return System.Drawing.Imaging.MetafileFrameUnit.Pixel;
                case GraphicsUnit.Point:
                    return System.Drawing.Imaging.MetafileFrameUnit.Point;
                case GraphicsUnit.Inch:
                    return System.Drawing.Imaging.MetafileFrameUnit.Inch;
                case GraphicsUnit.Document:
                    return System.Drawing.Imaging.MetafileFrameUnit.Document;
                case GraphicsUnit.Millimeter:
                    return System.Drawing.Imaging.MetafileFrameUnit.Millimeter;
                default:
                    throw new System.Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Returns null for a null image. Otherwise it records the image into a metafile written to
        /// a new MemoryStream and returns that stream rewound to position 0, so readers start at
        /// its beginning.
        /// </summary>
        public static MemoryStream ToMetafileStream(Image image)
        {
            if (image == null)
            {
                return null;
            }
            MemoryStream memoryStream = new MemoryStream();
            int height = image.Height;
            // A bitmap one pixel larger than the image in each direction supplies the reference
            // device context for the metafile.
            using (Bitmap bitmap = new Bitmap(image.Width + 1, height + 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    System.IntPtr hdc = graphics.GetHdc();
                    using (System.Drawing.Imaging.Metafile metafile = new System.Drawing.Imaging.Metafile(memoryStream, hdc))
                    {
                        // The handle is needed only as the reference device for the metafile
                        // constructor, so it is released straight after.
                        graphics.ReleaseHdc(hdc);
                        // Drawing at 0, 0 records the image into the metafile; disposing this
                        // Graphics and then the metafile completes the recording into the stream.
                        using (Graphics graphics2 = Graphics.FromImage(metafile))
                        {
                            graphics2.DrawImage(image, 0, 0);
                        }
                    }
                }
            }
            memoryStream.Position = 0L;
            return memoryStream;
        }

        /// <summary>
        /// Scans in list order and returns the first shape whose ID matches, or null if none does.
        /// Each element is cast to XlsShape, so an entry of another type throws
        /// InvalidCastException.
        /// </summary>
        internal XlsShape FindShapeById(int id)
        {
            XlsShape result = null;
            int count = this.Count;
            for (int i = 0; i < count; i++)
            {
                XlsShape shape = (XlsShape)this[i];
                if (shape.ID == id)
                {
                    result = shape;
                    break;
                }
            }
            return result;
        }
    }
