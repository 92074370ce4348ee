using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Security.Cryptography;
using LanvoDex.Security;
using LanvoDex;

namespace MellaRio
{
    /// <summary>
    /// Sets converter setting.
    /// </summary>
    public class ConverterSetting
    {
        /// <summary>
        /// The *Changed flags below are only ever set to true in this class and nothing here clears
        /// them, so each one records that its setter ran at least once, even with an unchanged
        /// value.
        /// </summary>
        private PrintingPageType printingPage;
        private bool isCellAutoFit;
        private EmfType emfType;
        internal bool printWithSheetPageSetting;
        internal bool dpiChanged;
        internal bool printingPageChanged;
        internal bool pageOptionChanged;
        internal bool imageFormatChanged;
        internal bool printSettingChanged;
        internal Workbook workbook;
        private PrintPageEventHandler printPageEventHandler;
        private bool sheetFitToPage;
        private bool sheetFitToWidth;
        private bool ignoreErrorCalculateResult;
        private bool clearCacheOnConverted;
        private LanvoDex.PdfConformanceLevel pdfConformanceLevel;
        private PdfSecurity pdfSecurity;
        private bool isRegionClip;

        /// <summary>
        /// Assigning a save format always resets the image format to Icon. That goes through the
        /// ImageFormat setter, so imageFormatChanged is set too; assign ImageFormat after
        /// SaveFormat to keep a different format.
        /// </summary>
        internal OpcodeKind2 SaveFormat
        {
            get
            {
                return saveFormat;
            }
            set
            {
                saveFormat = value;
                ImageFormat = ImageFormat.Icon;
            }
        }

        /// <summary>
        /// Gets or sets the print page event handler.
        /// </summary>
        /// <value>The print page event handler.</value>
        public PrintPageEventHandler PrintPageEventHandler
        {
            get { return printPageEventHandler; }
            set { printPageEventHandler = value; }
        }

        internal bool UseStandardPrintController
        {
            get 
            {
                return useStandardPrintController;
            }
            set 
            {
                useStandardPrintController = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal resolution, in dots per inch, for the converted file.
        /// </summary>
        /// <value>The horizontal resolution, in dots per inch, for the converted file.</value>
        public int XDpi
        {
            get { return xDpi; }
            set
            {
                // dpiChanged is raised on any assignment, including assigning the default 96
                // again.
                dpiChanged = true;
                xDpi = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical resolution, in dots per inch, for the converted file.
        /// </summary>
        /// <value>The vertical resolution, in dots per inch, for the converted file</value>
        public int YDpi
        {
            get { return yDpi; }
            set
            {
                dpiChanged = true;
                yDpi = value;
            }
        }

        /// <summary>
        /// Gets the printing page.
        /// </summary>
        /// <value>The printing page.</value>
        internal PrintingPageType PrintingPage
        {
            get { return printingPage; }
            set
            {
                // printingPageChanged is raised on any assignment, whether or not the value
                // differs.
                printingPageChanged = true;
                printingPage = value;
            }
        }

        /// <summary>
        /// Specifies whether using worksheet’s pagesetup settings when print converting.
        /// </summary>
        public bool PrintWithSheetPageSetting
        {
            get
            {
                return this.printWithSheetPageSetting;
            }
            set
            {
                this.printWithSheetPageSetting = value;
            }
        }

        /// <summary>
        /// Specifies the quality of worksheet transforming to JPEG image.
        /// </summary>
        public int JPEGQuality
        {
            get
            {
                return this.jpegQuality;
            }
            set
            {
                // Both bounds are inclusive, so 0 and 100 are accepted. On a bad value the
                // exception is thrown before the field is written, so the previous quality stays.
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("Quality must be between 0 and 100");
                }

                this.jpegQuality = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the ImageFormat of the picture.
        /// </summary>
        /// <value>The image format of the picture.</value>
        internal ImageFormat ImageFormat
        {
            get { return imageFormat; }
            set 
            { 
                imageFormat = value;
                this.imageFormatChanged = true;
            }
        }

        internal EmfType EmfType
        {
            get
            {
                return emfType;
            }
            set
            {
                emfType = value;
            }
        }

        /// <summary>
        /// Specifies whether the column width and rows height fit the content allocated.
        /// </summary>
        public bool IsCellAutoFit
        {
            get
            {
                    return this.isCellAutoFit;
            }
            set
            {
                this.isCellAutoFit = value;
                // Fitting happens once, at assignment time, and only when turning the flag on with
                // a workbook attached. Setting false does not undo earlier sizes, and sheets or
                // content added later are not fitted by this setter.
                if (this.isCellAutoFit && this.workbook != null)
                {
                    for (int i = 0; i < this.workbook.Worksheets.Count; i++)
                    {
                        // Rows are fitted before columns for every worksheet, over each sheet's
                        // allocated range only.
                        this.workbook.Worksheets[i].AllocatedRange.AutoFitRows();
                        this.workbook.Worksheets[i].AllocatedRange.AutoFitColumns();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether enables paginate for worksheet while converting.
        /// </summary>
        internal bool IsPaginated 
        {
            get { return isPaginated; }
            set { isPaginated = value; }
        }

        /// <summary>
        /// Gets or sets whether fit worksheet content to one page.
        /// </summary>
        public bool SheetFitToPage
        {
            get { return sheetFitToPage; }
            set { sheetFitToPage = value; }
        }

        /// <summary>
        /// Gets or sets whether fit worksheet content to one page width
        /// </summary>
        public bool SheetFitToWidth
        {
            get 
            {
                // This getter has a side effect: while SheetFitToPage is true, the stored value is
                // cleared for good. Turning SheetFitToPage off later does not bring back an
                // earlier true.
                if (SheetFitToPage == true)
                    sheetFitToWidth = false;
                return sheetFitToWidth; 
            }
            set 
            { 
                sheetFitToWidth = value; 
            }
        }

        /// <summary>
        /// Gets or sets whether recalcuate the worksheet formulas.<br/>
        /// The default value is <c>true</c>.
        /// </summary>
        public bool IsReCalculateOnConvert
        {
            get { return isReCalculateOnConvert; }
            set { isReCalculateOnConvert = value; }
        }

        /// <summary>
        /// Converts the spreadsheet without checking formula errors.
        /// </summary>
        public bool IgnoreErrorCalculateResult
        {
            get { return ignoreErrorCalculateResult; }
            set { ignoreErrorCalculateResult = value; }
        }

        /// <summary>
        /// Gets or sets whether to clear converted workbook's memory cache. True will release converted workbook's memory cache.
        /// </summary>
        public bool ClearCacheOnConverted
        {
            get { return clearCacheOnConverted; }
            set { clearCacheOnConverted = value; }
        }

        /// <summary>
        /// Gets or sets the conformance level (PDF/X, PDF/A-1b) for the output PDF file.
        /// </summary>
        /// <value>The PDF conformance.</value>
        public LanvoDex.PdfConformanceLevel PdfConformanceLevel
        {
            get { return pdfConformanceLevel; }
            set { pdfConformanceLevel = value; }
        }

        /// <summary>
        /// Gets the security for the output pdf file.
        /// </summary>
        /// <value>The security.</value>
        public PdfSecurity PdfSecurity
        {
            get 
            {
                // The instance is created on first read and the same one is returned afterwards,
                // so settings made on it are kept. There is no setter to replace it.
                if(pdfSecurity == null)
                {
                    pdfSecurity = new PdfSecurity();
                }
                return pdfSecurity; 
            }
        }

        /// <summary>
        /// Gets or sets the ImageFormat of the chart image.
        /// </summary>
        public ImageFormat ChartImageType
        {
            get { return chartImageType; }
            set { chartImageType = value; }
        }

        public bool IsRegionClip
        {
            get { return isRegionClip; }
            set { isRegionClip = value; }
        }

        public int MaxConvertPages
        {
            get { return maxConvertPages; }
            set { maxConvertPages = value; }
        }

        /// <summary>
        /// Defaults: 96 x 96 dpi, JPEG quality 100, bitmap image format until SaveFormat is
        /// assigned, pagination and recalculation on, and charts as EMF.
        /// </summary>
        private int xDpi = 96;
        private int yDpi = 96;
        private int jpegQuality = 100;
        private ImageFormat imageFormat= ImageFormat.Bmp;
        private bool isPaginated = true;
        private OpcodeKind2 saveFormat = OpcodeKind2.Value20;
        internal Color backgroundColor = Color.Empty;
        internal bool useStandardPrintController = true;
        private bool isReCalculateOnConvert = true;
        private ImageFormat chartImageType = ImageFormat.Emf;
        private int maxConvertPages = -1;

    }
}
