/*
 * Static helpers that locate and open data: embedded resources from the calling assembly, local
 * files or web responses buffered into memory, platform checks, and collecting paths from registry
 * values. Relative registry paths are resolved against a directory built from an environment
 * variable, which GetDefaultInstallPath also returns on Windows.
 */
using System;
using System.Reflection;
using System.Net;
using System.IO;
using System.Collections;
using Microsoft.Win32;
using MellaRio.Core.Spreadsheet.Collections;

internal class ResourceHelper
{
	private ResourceHelper()
	{
	}

	public static Stream GetEmbeddedResource(string name)
	{
		int num = 10;
		// GetCallingAssembly searches the assembly of the method that called this one, not this
		// class's assembly; a missing resource raises InvalidOperationException instead of
		// returning null.
		Assembly assembly = Assembly.GetCallingAssembly();
		Stream stream = assembly.GetManifestResourceStream(name);
		if (stream == null)
		{
			throw new InvalidOperationException(string.Format(RecordTableEnumerator.b("", num), name));
		}
		return stream;
	}

	public static Stream OpenStream(string path)
	{
		if (UriHelper.ContainsMarker(path))
		{
			WebRequest request = WebRequest.Create(path);
			WebResponse response = request.GetResponse();
			// The whole response is buffered so the returned stream stays seekable and readable
			// after the response stream is disposed.
			MemoryStream memoryStream = new MemoryStream();
			using (Stream responseStream = response.GetResponseStream())
			{
				BitFlagHelper3.aous(responseStream, memoryStream);
			}
			// Rewinds the buffer so callers read from the first byte.
			memoryStream.Position = 0L;
			return memoryStream;
		}
		return File.OpenRead(path);
	}

	public static bool Is64BitProcess()
	{
		// An 8-byte pointer means a 64-bit process.
		return IntPtr.Size == 8;
	}

	public static bool HasConfiguredEnvironmentVariable()
	{
		int num = 8;
		return Environment.GetEnvironmentVariable(RecordTableEnumerator.b("", num)) != null;
	}

	public static bool IsWindows()
	{
		PlatformID platform = Environment.OSVersion.Platform;
		return platform == PlatformID.Win32NT
			|| platform == PlatformID.Win32S
			|| platform == PlatformID.Win32Windows;
	}

	public static bool IsNotWindows()
	{
		return !IsWindows();
	}

	public static void AddRegisteredPaths(IDictionary paths)
	{
		int num = 14;
		string text = GetInstallDirectory();
		using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(RecordTableEnumerator.b("", num), false))
		{
			if (registryKey == null)
			{
				// A missing key leaves the dictionary untouched.
				return;
			}
			string[] valueNames = registryKey.GetValueNames();
			for (int i = 0; i < valueNames.Length; i++)
			{
				string name = valueNames[i];
				string text2 = (string)registryKey.GetValue(name);
				if (!Path.IsPathRooted(text2))
				{
					text2 = Path.Combine(text, text2);
				}
				// Keying by the path itself collapses duplicates, and the indexer overwrites where
				// Add would throw.
				paths[text2] = text2;
			}
		}
	}

	private static string GetInstallDirectory()
	{
		int num = 17;
		// If the environment variable is unset, Path.Combine receives null and throws.
		return Path.Combine(Environment.GetEnvironmentVariable(RecordTableEnumerator.b("", num)), RecordTableEnumerator.b("", num));
	}

	public static string GetDefaultInstallPath()
	{
		int num = 1;
		// Off Windows a fixed string is returned instead of the environment-derived directory.
		if (!IsWindows())
		{
			return RecordTableEnumerator.b("", num);
		}
		return GetInstallDirectory();
	}

	public static string NormalizePath(string path)
	{
		return path;
	}

	public static string GetUnchangedPath(string path)
	{
		return path;
	}
}
