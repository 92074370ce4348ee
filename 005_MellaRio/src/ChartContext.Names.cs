using System.Collections.Generic;

/// <summary>
/// ChartContext's part paths, content types and part numbers under the plain names the other version of the
/// worksheet data holder and the serializers call (where they name the package ChartData2 in the layouts' sense
/// of that name, they now name it ChartContext). Each is one line over the same members.
/// </summary>
internal partial class ChartContext
{
	internal static string GetRelationsPath(string partPath) => almz(partPath);

	internal static string CombinePath(string folder, string target) => almy(folder, target);

	internal static string SplitPath(string path, out string folder) => almy(path, out folder);

	internal Dictionary<string, string> GetContentTypes() => contentTypes;

	internal Dictionary<string, string> GetDefaultContentTypes() => defaultContentTypes;

	internal int DrawingCount
	{
		get { return drawingCount; }
		set { drawingCount = value; }
	}

	internal int VmlDrawingCount
	{
		get { return vmlDrawingCount; }
		set { vmlDrawingCount = value; }
	}

	internal int CommentsCount
	{
		get { return commentsCount; }
		set { commentsCount = value; }
	}
}
