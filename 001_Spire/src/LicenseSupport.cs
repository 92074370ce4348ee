/*
 * Provides license-related static helpers. It classifies a license object as Standard or Trial,
 * checks a license's assembly list against a fixed allow-list, and maps between the FileFormat,
 * MarkerShape and ExportFormat enums. It also copies an embedded manifest resource into a memory
 * stream, which LoadResourceBytes opens as an OutputPackage to pull out one named entry's bytes.
 * The static constructor fills the allow-list before any member of the class runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.IO;

using Spire.License;
using Spire.Presentation;

internal class LicenseSupport
{
    /// <summary>
    /// Filled once by the static constructor; IsAssemblyAllowed matches entries against it by
    /// exact, case-sensitive string equality through List.Contains.
    /// </summary>
    private static List<string> allowedAssemblies = null;

    internal static bool LicenseChecked = false;
    /// <summary>
    /// A process-wide static, so every caller reads and writes the same value with no
    /// synchronization.
    /// </summary>
    internal static ExportFormat CurrentFormat;

    /// <summary>
    /// Appended after the resource bytes in GetLicenseType(), so the returned stream is the
    /// resource content followed by this array.
    /// </summary>
    private static readonly byte[] resourceSuffix = new byte[] { };

    /// <summary>
    /// The runtime runs this before the first access to any static member, so allowedAssemblies is
    /// never null when IsAssemblyAllowed reads it.
    /// </summary>
    static LicenseSupport()
    {
        List<string> list = new List<string>();
        list.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
        allowedAssemblies = list;
    }

    /// <summary>
    /// Only an object whose runtime type is exactly LicenseInfo can count, because GetType is
    /// compared for equality and subclasses fail. A LicenseInfo with Type Standard and an unexpired
    /// update right returns Standard; the same license with IsUpdateRightExpired true returns
    /// Trial.
    /// </summary>
    internal static LicenseType GetLicenseType(System.ComponentModel.License license)
    {
        if (license == null || license.GetType() != typeof(LicenseInfo))
        {
            return LicenseType.Trial;
        }

        LicenseInfo info = (LicenseInfo)license;
        if (info.IsUpdateRightExpired)
        {
            return LicenseType.Trial;
        }

        if (info.Type == LicenseType.Standard)
        {
            return LicenseType.Standard;
        }

        return LicenseType.Trial;
    }

    internal static bool IsAssemblyAllowed(InternalLicense license)
    {
        if (license == null)
        {
            return false;
        }

        // A bitwise test, so a LicenseType value that combines Standard with other flags still
        // passes.
        if ((license.LicenseType & LicenseType.Standard) != LicenseType.Standard)
        {
            return false;
        }

        if (license.AssemblyList == null || license.AssemblyList.Length == 0)
        {
            return false;
        }

        string[] assemblies = license.AssemblyList;
        // Returns on the first name found in the allow-list, so order and duplicates in the
        // license's list do not change the result.
        for (int i = 0; i < assemblies.Length; i++)
        {
            if (allowedAssemblies.Contains(assemblies[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unknown and Pps both collapse to Ppt, and any value without a case keeps the Ppt default.
    /// </summary>
    internal static ExportFormat MapDocumentType(MarkerShape shape)
    {
        ExportFormat format = ExportFormat.Ppt;

        switch (shape)
        {
            case MarkerShape.Unknown:
            case MarkerShape.Ppt:
            case MarkerShape.Pps:
                format = ExportFormat.Ppt;
                break;
            case MarkerShape.Pptx:
                format = ExportFormat.Pptx;
                break;
            case MarkerShape.Ppsx:
                format = ExportFormat.Ppsx;
                break;
            case MarkerShape.Odp:
                format = ExportFormat.Odp;
                break;
        }

        return format;
    }

    /// <summary>
    /// Each version-specific value collapses to its family, so Pptx2010 gives Pptx. Any value
    /// without a case falls back to Ppt.
    /// </summary>
    internal static ExportFormat ToExportFormat(FileFormat fileFormat)
    {
        ExportFormat format = ExportFormat.Ppt;

        switch (fileFormat)
        {
            case FileFormat.Auto:
            case FileFormat.PPT:
            case FileFormat.PPS:
                format = ExportFormat.Ppt;
                break;
            case FileFormat.Pptx2007:
            case FileFormat.Pptx2010:
            case FileFormat.Pptx2013:
                format = ExportFormat.Pptx;
                break;
            case FileFormat.Ppsx2007:
            case FileFormat.Ppsx2010:
            case FileFormat.Ppsx2013:
                format = ExportFormat.Ppsx;
                break;
            case FileFormat.ODP:
                format = ExportFormat.Odp;
                break;
            case FileFormat.XPS:
                format = ExportFormat.Xps;
                break;
            case FileFormat.PDF:
                format = ExportFormat.Pdf;
                break;
            case FileFormat.Html:
                format = ExportFormat.Html;
                break;
            case FileFormat.Tiff:
                format = ExportFormat.Tiff;
                break;
        }

        return format;
    }

    /// <summary>
    /// Unlike ToExportFormat, PPS keeps its own Pps value here. XPS, PDF, Html and Tiff have no
    /// case and fall back to Ppt.
    /// </summary>
    internal static MarkerShape ToDocumentType(FileFormat fileFormat)
    {
        MarkerShape type = MarkerShape.Ppt;

        switch (fileFormat)
        {
            case FileFormat.Auto:
            case FileFormat.PPT:
                type = MarkerShape.Ppt;
                break;
            case FileFormat.Pptx2007:
            case FileFormat.Pptx2010:
            case FileFormat.Pptx2013:
                type = MarkerShape.Pptx;
                break;
            case FileFormat.Ppsx2007:
            case FileFormat.Ppsx2010:
            case FileFormat.Ppsx2013:
                type = MarkerShape.Ppsx;
                break;
            case FileFormat.PPS:
                type = MarkerShape.Pps;
                break;
            case FileFormat.ODP:
                type = MarkerShape.Odp;
                break;
        }

        return type;
    }

    /// <summary>
    /// Opens the stream from GetLicenseType() as an OutputPackage, looks up the named entry and
    /// returns its bytes through PartEntry.aerf. It returns null when either the package or the
    /// entry is absent.
    /// </summary>
    internal static byte[] LoadResourceBytes(string name)
    {
        System.IO.Stream stream = GetLicenseType();
        OutputPackage package = OutputPackage.__n7a61b53701befdae0eeeffae(stream);
        try
        {
            if (package != null && package.__nc837649cce43f2729138e72c(name) != null)
            {
                return PartEntry.aerf(package, package.__nc837649cce43f2729138e72c(name));
            }

            return null;
        }
        finally
        {
            // The finally block disposes the package even when the lookup or the read throws.
            if (package != null)
            {
                ((IDisposable)package).Dispose();
            }
        }
    }

    /// <summary>
    /// Copies the whole manifest resource into a new MemoryStream and appends resourceSuffix. The
    /// resource name is EntryResolver.DefaultLabel joined with the result of the b call.
    /// </summary>
    internal static System.IO.Stream GetLicenseType()
    {
        var source = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(EntryResolver.DefaultLabel + Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));

        var result = new System.IO.MemoryStream();
        byte[] buffer = new byte[source.Length];
        source.Read(buffer, 0, buffer.Length);
        result.Write(buffer, 0, buffer.Length);
        result.Write(resourceSuffix, 0, resourceSuffix.Length);
        // Rewinds to the start so a reader sees the resource from its first byte rather than an
        // empty read at the end of the stream.
        result.Position = 0;
        return result;
    }
}
