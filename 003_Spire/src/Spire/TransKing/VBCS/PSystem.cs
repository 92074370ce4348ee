/*
 * Static helpers that look up an application's install location in the local-machine registry and
 * launch it, turn loosely typed values and separator-delimited strings into Guids or string
 * collections, and report type and property names by reflection. Start relies on
 * GetApplicationPathFromRegistry, and GuidListFromDbList passes each split piece to ConvertToGuid,
 * which sorts the value by its SimpleType name.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;

namespace Spire.TransKing.VBCS
{
	public class PSystem
	{
		
		private const System.String APP_BASE = "SOFTWARE\\Weltarix\\Applications\\";
		private const System.String REGISTRY_KEY = "Location";
		
		private const System.String STRING_TYPE_NAME = "";
		private const System.String GUID_TYPE_NAME = "";
		
		public static System.String GetApplicationPathFromRegistry(System.String AppPath)
		{
			// When the subkey does not exist, OpenSubKey returns null and the chained GetValue
			// throws NullReferenceException; a stored value that is not a string makes the cast
			// throw.
			return((System.String) Microsoft.Win32.Registry.LocalMachine.OpenSubKey(APP_BASE + AppPath).GetValue(REGISTRY_KEY));
		}
		
		public static System.Guid ConvertToGuid(System.Object InputVar)
		{
			System.Guid gg = System.Guid.Empty;
			// Matching uses the simple type name only, so a null input throws here; a name equal
			// to neither constant leaves Guid.Empty.
			System.String typeName = SimpleType(InputVar);
			if (typeName != null)
			{
				if (typeName == STRING_TYPE_NAME)
				{
					gg = new System.Guid((System.String) InputVar);
				}
				else if (typeName == GUID_TYPE_NAME)
				{
					gg = (System.Guid) InputVar;
				}
			}
			return gg;
		}
		
		public static System.Guid[] GuidListFromDbList(System.Object InputVar)
		{
			System.Guid[] gg = null;
			System.String[] SplitArray = ((System.String) InputVar).Split(PFuncs.LIST_SEPARATOR[0]);
			int SplitCnt = SplitArray.Length;
			int intCntr = 0;
			
			// Split returns at least one element for any non-null string, so empty input yields a
			// one-element array and two separators yield three Guids.
			if (SplitCnt > 0)
			{
				gg = new System.Guid[SplitCnt];
				for (intCntr = 0; intCntr <= SplitCnt - 1; intCntr++)
				{
					gg[intCntr] = ConvertToGuid(SplitArray[intCntr]);
				}
			}
			return gg;
		}
		
		public static System.Collections.Specialized.StringCollection FromDbList(System.Object InputVar)
		{
			System.Collections.Specialized.StringCollection gg = new System.Collections.Specialized.StringCollection();
			System.String test = (System.String) InputVar;
			if (PStrs.IsStringNonEmpty(test) && test != "")
			{
				gg.AddRange(test.Split(Convert.ToChar(PFuncs.LIST_SEPARATOR)));
			}
			// Never null: the collection stays empty when the input fails the emptiness checks.
			return gg;
		}
		
		public static void Start(System.String AppPath, System.String InputFilePath)
		{
			System.Diagnostics.Process.Start(GetApplicationPathFromRegistry(AppPath), InputFilePath);
		}
		
		public static void StartInternetExplorer(System.String InputFilePath)
		{
			System.Diagnostics.Process.Start("IExplore.exe", InputFilePath);
		}
		
		public static System.String SimpleType(System.Object InputVar)
		{
			// Name has no namespace, so a Guid gives "Guid" here but "System.Guid" from FullType.
			return (InputVar.GetType()).Name;
		}
		
		public static System.String FullType(System.Object InputVar)
		{
			return InputVar.GetType().FullName;
		}
		
		// ArrayList populated with Property Names from Type TargetType
		public static System.Collections.ArrayList GetProperties(System.String TargetType)
		{
			System.Collections.ArrayList PropList = new System.Collections.ArrayList();
			System.Reflection.PropertyInfo cPropertyInfo = null;
			
			// Type.GetType returns null for a name it cannot resolve, which throws here; the
			// parameterless GetProperties lists public properties only.
			foreach (System.Reflection.PropertyInfo cPropertyInfo_VB6 in System.Type.GetType(TargetType).GetProperties())
			{
				cPropertyInfo = cPropertyInfo_VB6;
				PropList.Add(cPropertyInfo.Name);
			}
			return PropList;
		}
	}
}
