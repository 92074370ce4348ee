/*
 * Static license checks: IsLicenseValid accepts an InternalLicense only when bit 2 of its type is
 * set and its assembly list names an allowed entry; GetLicenseType maps a LicenseInfo to type 2 or
 * 1.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Spire.License;

internal abstract class LicenseState
{
	internal static bool IsInitialized;

	internal static string Prefix;

	internal static string Suffix;

	private static System.Collections.Generic.List<string> allowedAssemblies;

	static LicenseState()
	{
		LicenseState.IsInitialized = true;
		LicenseState.Prefix = string.Empty;
		LicenseState.Suffix = string.Empty;
		LicenseState.allowedAssemblies = null;
		// The allowed list holds exactly one entry, returned by RecordTableEnumerator.b.
		LicenseState.allowedAssemblies = new System.Collections.Generic.List<string>
		{
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("僄匱昻", 0)
		};
	}

	internal static bool IsLicenseValid(InternalLicense license)
	{
		bool result = false;
		if (license == null)
		{
			result = false;
		}
		else if (((int)license.LicenseType & 2) != 2)
		{
			result = false;
		}
		else if (license.AssemblyList == null)
		{
			result = false;
		}
		else if (license.AssemblyList.Length != 0)
		{
			string[] assemblyList = license.AssemblyList;
			int i = 0;
			while (i < assemblyList.Length)
			{
				string text = assemblyList[i];
				if (LicenseState.allowedAssemblies.Contains(text))
				{
					result = true;
					break;
				}
				i++;
			}
		}
		return result;
	}

	internal static LicenseType GetLicenseType(System.ComponentModel.License license)
	{
		// The exact type comparison sends LicenseInfo subclasses to the default of 1.
		if (license != null && license.GetType() == typeof(LicenseInfo))
		{
			// An expired update right, or any type other than 2, also returns 1.
			if (!((LicenseInfo)license).IsUpdateRightExpired)
			{
				if (((LicenseInfo)license).Type == (LicenseType)2)
				{
					return (LicenseType)2;
				}
			}
		}
		return (LicenseType)1;
	}
}
