/*
 * Converts an XPS file into a PDF beside it, with the same name and a .pdf extension, through a
 * COM-visible class. Convert returns only success or failure, and LastError then returns that
 * call's message, empty on success.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;
using LanvoDex;

namespace XpsToPdf
{
    [Guid("B6EE5F0C-93AE-4C61-A292-416648103C9D")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class VirtualUIXpsToPdf
    {
        private string m_LastError;

        public VirtualUIXpsToPdf()
        {
            // Constructor without parameters (required for COM)
        }

        [ComVisible(true)]
        public bool Convert(string srcFileName)
        {
            m_LastError = "";
            bool result = false;
            bool loaded = false;

            // For example, C:\docs\report.xps gives C:\docs\report.pdf.
            string pdfFileName = Path.ChangeExtension(srcFileName, "pdf");

            // Use US English culture for the conversion
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            // Both cultures stay set on the calling thread after Convert returns.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");


            PdfDocument doc = new PdfDocument();

            try
            {
                // Input file: XPS native (LoadFromXPS)
                doc.LoadFromXPS(srcFileName);
                loaded = true;
            }
            catch (Exception ex)
            {
                m_LastError = "Error loading XPS: " + ex.Message;
            }

            // Saving runs only after a successful load, so a load failure keeps result false and
            // keeps its message.
            if (loaded)
            {
                try
                {
                    doc.SaveToFile(pdfFileName);
                    result = true;
                }
                catch (Exception ex)
                {
                    m_LastError = "Save error: " + ex.Message;
                }
            }

            // Close runs whether loading or saving failed.
            doc.Close();

            return result;
        }

        [ComVisible(true)]
        public string LastError()
        {
            return m_LastError;
        }
    }
}
