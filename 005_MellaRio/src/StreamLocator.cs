using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using Microsoft.Win32;
using MellaRio.Core.Spreadsheet.Collections;

internal class StreamLocator
{
    private StreamLocator()
    {
    }

    /// <summary>
    /// Gets embedded file stream by path
    /// </summary>
    public static Stream OpenManifestResource(string A_0)
    {
        var calling = Assembly.GetCallingAssembly();
        Stream stream = calling.GetManifestResourceStream(A_0);
        if (stream == null)
            throw new InvalidOperationException(string.Format(RecordTableEnumerator.b("斪琱酮㔱çġnotě¯d㌱内㔹嗻ё⌽", 11), A_0));
        return stream;
    }

    /// <summary>
    /// Gets a stream by file path or URL
    /// </summary>
    public static Stream OpenStream(string A_0)
    {
        if (!UrlDetector.ojy(A_0))
            return File.OpenRead(A_0);

        WebRequest webRequest = WebRequest.Create(A_0);
        WebResponse webResponse = webRequest.GetResponse();
        MemoryStream memoryStream = new MemoryStream();
        using (Stream stream = webResponse.GetResponseStream())
            BitFlagsHelper.aotx(stream, memoryStream);
        memoryStream.Position = 0L;
        return memoryStream;
    }

    /// <summary>
    /// Returns true if 64-bit process.
    /// </summary>
    public static bool Is64BitProcess()
    {
        return IntPtr.Size == 8;
    }

    /// <summary>
    /// Returns true if a certain environment variable is set.
    /// </summary>
    public static bool IsEnvironmentVariableSet()
    {
        return Environment.GetEnvironmentVariable(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㛪ཬ嘮ľ疰ゲ", 15)) != null;
    }

    /// <summary>
    /// Returns true if running on Windows
    /// </summary>
    public static bool IsWindowsNT()
    {
        switch (Environment.OSVersion.Platform)
        {
            case PlatformID.Win32S:
            case PlatformID.Win32Windows:
            case PlatformID.Win32NT:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true if not running on Windows
    /// </summary>
    public static bool IsNonWindows()
    {
        return !StreamLocator.IsWindowsNT();
    }

    /// <summary>
    /// Adds the paths registered in the registry to IDictionary
    /// </summary>
    public static void CollectRegisteredPaths(IDictionary A_0)
    {
        string folder = StreamLocator.GetFolder();
        using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("搃糅估牳絉呒≑罗⍕⅗㉙㭛ⱝ㡟⁡⭣╥㵧㙩㩫㕭չ罯㱱散₵㡷㥹ծ㡽捿㭁䑃彅㹇䡉㹋㕍┏㍑㩓㽕㱗㝙㉛㩝", 16), false))
        {
            if (registryKey == null)
                return;
            string[] strArray = registryKey.GetValueNames();
            for (int index = 0; index < strArray.Length; ++index)
            {
                string path = strArray[index];
                string value = (string) registryKey.GetValue(path);
                if (!Path.IsPathRooted(value))
                    value = Path.Combine(folder, value);
                A_0[value] = value;
            }
        }
    }

    /// <summary>
    /// Gets the folder that relative registered paths are resolved against
    /// </summary>
    private static string GetFolder()
    {
        return Path.Combine(Environment.GetEnvironmentVariable(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䛮汰ᡲ۴掶搸ト", 9)), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䛮汰ᡲ۴掶搸ト", 9));
    }

    /// <summary>
    /// Gets the default path for the current platform
    /// </summary>
    public static string GetDefaultPath()
    {
        if (!StreamLocator.IsWindowsNT())
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("轉覦輸軺", 3);
        return StreamLocator.GetFolder();
    }

    public static string ResolvePath(string A_0)
    {
        return A_0;
    }

    public static string ApplyPathOverride(string A_0)
    {
        return A_0;
    }
}
