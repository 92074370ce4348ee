/*
 * Gathers static helpers for license checks, mapping between format enums and loading an embedded
 * resource. The static constructor sets an allowed-assembly list with one name; IsLicenseValid
 * accepts a license only if its type has bit 2 set and its assembly list contains that name.
 * GetLicenseType grants All only to a LicenseInfo whose update right hasn't expired. The mapping
 * methods fall back to Ppt for unlisted values, and LoadResource copies the embedded resource into
 * memory, appends a trailer and reads one named entry from it as an archive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Spire.License;
using Spire.Presentation.Collections;

internal class LicenseHelper
{
    /// <summary>
    /// Names compared with a license's assembly list; filled by the static constructor.
    /// </summary>
    private static List<string> allowedAssemblies;
    internal static bool IsEvaluation;
    private static readonly byte[] resourceTrailer;

    static LicenseHelper()
    {
        LicenseHelper.allowedAssemblies = null;
        LicenseHelper.IsEvaluation = false;
        LicenseHelper.resourceTrailer = new byte[] { };
        List<string> list = new List<string>();
        list.Add(AnimationEffectCollection.b("", 7));
        LicenseHelper.allowedAssemblies = list;
    }

    internal static LicenseType GetLicenseType(global::System.ComponentModel.License license)
    {
        if (license == null)
        {
            return LicenseType.None;
        }
        // Exact type match, so a subclass of LicenseInfo also yields None.
        if (license.GetType() != typeof(LicenseInfo))
        {
            return LicenseType.None;
        }
        if (((LicenseInfo)license).IsUpdateRightExpired)
        {
            return LicenseType.None;
        }
        if (((LicenseInfo)license).Type == LicenseType.All)
        {
            return LicenseType.All;
        }
        return LicenseType.None;
    }

    internal static bool IsLicenseValid(InternalLicense license)
    {
        if (license == null)
        {
            return false;
        }
        // Bit value 2 must be set and other bits are ignored: e.g. 3 and 6 pass, 1 fails.
        if (((int)license.LicenseType & 2) != 2)
        {
            return false;
        }
        if (license.AssemblyList == null)
        {
            return false;
        }
        if (license.AssemblyList.Length == 0)
        {
            return false;
        }
        string[] array = license.AssemblyList;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            // Case-sensitive exact match via List.Contains; one match anywhere in the array
            // suffices.
            if (LicenseHelper.allowedAssemblies.Contains(text))
            {
                return true;
            }
        }
        return false;
    }

    internal static OutputFormat ToOutputFormat(EffectKind2 kind)
    {
        // Ppt is the result for any kind without a case; Auto and Pps map to it as well.
        OutputFormat result = OutputFormat.Ppt;
        switch (kind)
        {
            case EffectKind2.Auto:
                result = OutputFormat.Ppt;
                break;
            case EffectKind2.Ppt:
                result = OutputFormat.Ppt;
                break;
            case EffectKind2.Pps:
                result = OutputFormat.Ppt;
                break;
            case EffectKind2.Pptx:
                result = OutputFormat.Pptx;
                break;
            case EffectKind2.Odp:
                result = OutputFormat.Odp;
                break;
            case EffectKind2.Xps:
                result = OutputFormat.Xps;
                break;
        }
        return result;
    }

    internal static OutputFormat ToOutputFormatKind(Spire.Presentation.FileFormat fileFormat)
    {
        // Auto, PPT and any format without a case become Ppt; both Pptx versions collapse to Pptx.
        OutputFormat result = OutputFormat.Ppt;
        switch (fileFormat)
        {
            case Spire.Presentation.FileFormat.Auto:
                result = OutputFormat.Ppt;
                break;
            case Spire.Presentation.FileFormat.PPT:
                result = OutputFormat.Ppt;
                break;
            case Spire.Presentation.FileFormat.Pptx2007:
                result = OutputFormat.Pptx;
                break;
            case Spire.Presentation.FileFormat.Pptx2010:
                result = OutputFormat.Pptx;
                break;
            case Spire.Presentation.FileFormat.PDF:
                result = OutputFormat.Pdf;
                break;
        }
        return result;
    }

    internal static EffectKind2 ToInputFormat(Spire.Presentation.FileFormat fileFormat)
    {
        // No PDF case here, so PDF and any other unlisted format come back as Ppt.
        EffectKind2 result = EffectKind2.Ppt;
        switch (fileFormat)
        {
            case Spire.Presentation.FileFormat.Auto:
                result = EffectKind2.Ppt;
                break;
            case Spire.Presentation.FileFormat.PPT:
                result = EffectKind2.Ppt;
                break;
            case Spire.Presentation.FileFormat.Pptx2007:
                result = EffectKind2.Pptx;
                break;
            case Spire.Presentation.FileFormat.Pptx2010:
                result = EffectKind2.Pptx;
                break;
        }
        return result;
    }

    internal static byte[] LoadResource(string name)
    {
        // The memory stream and the archive are both disposed once CachedResource.ReadSource has
        // returned the entry bytes.
        using (Stream stream = LicenseHelper.OpenResourceStream())
        {
            using (Archive archive = Archive.Open(stream))
            {
                var entry = archive.GetEntry(name);
                return CachedResource.ReadSource(archive, entry);
            }
        }
    }

    internal static Stream OpenResourceStream()
    {
        // The name is PresentationDocument.Label plus a b-result suffix; GetManifestResourceStream
        // returns null when no such resource exists, and the next line then throws
        // NullReferenceException.
        Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(PresentationDocument.Label + AnimationEffectCollection.b("", 8));
        Stream stream = new MemoryStream();
        byte[] array = new byte[manifestResourceStream.Length];
        manifestResourceStream.Read(array, 0, array.Length);
        stream.Write(array, 0, array.Length);
        // The trailer bytes follow the resource data, so the archive reader sees both.
        stream.Write(LicenseHelper.resourceTrailer, 0, LicenseHelper.resourceTrailer.Length);
        // Rewinds so Archive.Open reads from the start.
        stream.Position = 0L;
        return stream;
    }
}
