using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace MellaRio.Core.Converter.Exporting.EMF
{
    // The options the image, metafile and print exporters read while a sheet or shape is converted.
    public class ConverterSetting
    {
        private int xDpi = 96;
        private int yDpi = 96;
        private int jpegQuality = 100;
        private ImageFormat imageFormat = ImageFormat.Png;
        private ImageFormat chartImageType = ImageFormat.Png;
        private bool isPaginated = true;
        private PrintingPageType printingPage = PrintingPageType.Default;

        public int XDpi { get { return xDpi; } set { xDpi = value; } }

        public int YDpi { get { return yDpi; } set { yDpi = value; } }

        public int JPEGQuality { get { return jpegQuality; } set { jpegQuality = value; } }

        public ImageFormat ImageFormat { get { return imageFormat; } set { imageFormat = value; } }

        public ImageFormat ChartImageType { get { return chartImageType; } set { chartImageType = value; } }

        public bool IsPaginated { get { return isPaginated; } set { isPaginated = value; } }

        public bool SheetFitToPage { get; set; }

        public PrintingPageType PrintingPage { get { return printingPage; } set { printingPage = value; } }

        public bool IsRegionClip { get; set; }

        public bool IsReCalculateOnConvert { get; set; }

        public bool IsDrawBackground { get; set; }

        public bool ScaleByDpi { get; set; }

        public bool UseDpiScaling { get; set; }

        public bool UseCustomDpi { get; set; }

        public bool ResampleMetafile { get; set; }

        public bool UseMetafile { get; set; }

        public bool UseEmf { get; set; }

        public EmfType EmfType { get; set; }

        public bool HighQuality { get; set; }

        public bool ExportAsImage { get; set; }

        public bool UseStandardPrintController { get; set; }

        public bool UsePSPageSize { get; set; }

        public PrintPageEventHandler PrintPageEventHandler { get; set; }

        internal bool bdie { get; set; }

        internal bool bdgt { get; set; }
    }
}
