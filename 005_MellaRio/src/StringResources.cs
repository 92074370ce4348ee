using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using MellaRio.Core.Spreadsheet.Collections;

[DebuggerNonUserCode()]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal class StringResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal StringResources()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			ResourceManager temp = new ResourceManager(RecordTableEnumerator.b("", 4), typeof(StringResources).Assembly);
			resourceManager = temp;
		}
		return resourceManager;
	}
	
	internal static CultureInfo GetResourceCulture()
	{
		return resourceCulture;
	}
	
	internal static void SetResourceCulture(CultureInfo value)
	{
		resourceCulture = value;
	}

	internal static string GetMessage1()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 3), resourceCulture);
	}

	internal static string GetMessage2()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 3), resourceCulture);
	}

	internal static string GetMessage3()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 1), resourceCulture);
	}

	internal static string GetMessage4()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 13), resourceCulture);
	}

	internal static string GetMessage5()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 3), resourceCulture);
	}

	internal static string GetMessage6()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 16), resourceCulture);
	}

	internal static string GetMessage7()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 7), resourceCulture);
	}

	internal static string GetMessage8()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 8), resourceCulture);
	}

	internal static string GetMessage9()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 7), resourceCulture);
	}

	internal static string GetMessage10()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 19), resourceCulture);
	}

	internal static string GetMessage11()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 15), resourceCulture);
	}

	internal static string GetMessage12()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 16), resourceCulture);
	}

	internal static string GetMessage13()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 8), resourceCulture);
	}

	internal static string GetMessage14()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 18), resourceCulture);
	}

	internal static string GetMessage15()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 6), resourceCulture);
	}

	internal static string GetMessage16()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 7), resourceCulture);
	}

	internal static string GetMessage17()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 3), resourceCulture);
	}

	internal static string GetMessage18()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 12), resourceCulture);
	}

	internal static string GetMessage19()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 10), resourceCulture);
	}

	internal static string GetMessage20()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 16), resourceCulture);
	}

	internal static string GetMessage21()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 8), resourceCulture);
	}

	internal static string GetMessage22()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 18), resourceCulture);
	}

	internal static string GetMessage23()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 3), resourceCulture);
	}
	
	internal static string GetMessage24()
	{
		return GetResourceManager().GetString(RecordTableEnumerator.b("", 7), resourceCulture);
	}
}
