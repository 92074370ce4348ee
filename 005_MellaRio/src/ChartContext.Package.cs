using System;
using System.Collections.Generic;

/// <summary>
/// The workbook's file package as the worksheet data holders, the shape and chart readers and the writers use it
/// (each worksheet data holder keeps it as its Package): the part paths (a part's relations part, a target
/// resolved against a folder, a path split into folder and file name), the content types of single parts and the
/// default content types by extension, and the running numbers of the drawing, VML drawing, comments and chart
/// parts and of the last shape id. Written from its callers, under the numbered names they call. The archive,
/// its part readers, relations, images and workbook that they also call are left out until their classes build.
/// </summary>
internal partial class ChartContext
{
	private readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>();

	private readonly Dictionary<string, string> defaultContentTypes = new Dictionary<string, string>();

	private int drawingCount;

	private int vmlDrawingCount;

	private int commentsCount;

	private int chartCount;

	private int lastShapeId;

	/// <summary>The path of the relations part of the part at <paramref name="partPath"/>
	/// (its folder, then _rels/, its file name and .rels).</summary>
	internal static string almz(string partPath)
	{
		if (string.IsNullOrEmpty(partPath))
		{
			throw new ArgumentOutOfRangeException("partPath");
		}
		string folder;
		string fileName = almy(partPath, out folder);
		return folder + "_rels/" + fileName + ".rels";
	}

	/// <summary>The file name of <paramref name="path"/>; <paramref name="folder"/> gets the rest, with its
	/// closing slash (empty when the path has no folder).</summary>
	internal static string almy(string path, out string folder)
	{
		int pos = path.LastIndexOf('/');
		folder = pos < 0 ? string.Empty : path.Substring(0, pos + 1);
		return path.Substring(pos + 1);
	}

	/// <summary>The path of <paramref name="target"/>, a relation's target, seen from <paramref name="folder"/>:
	/// a target that starts with a slash stands as it is, and each parent step (..) in it leaves one folder.</summary>
	internal static string almy(string folder, string target)
	{
		if (string.IsNullOrEmpty(target))
		{
			throw new ArgumentOutOfRangeException("target");
		}
		if (target[0] == '/' || string.IsNullOrEmpty(folder))
		{
			return target;
		}
		List<string> segments = new List<string>(folder.Split(new char[] { '/' }));
		if (segments.Count > 0 && segments[segments.Count - 1].Length == 0)
		{
			segments.RemoveAt(segments.Count - 1);
		}
		foreach (string segment in target.Split(new char[] { '/' }))
		{
			if (segment == "..")
			{
				if (segments.Count > 0)
				{
					segments.RemoveAt(segments.Count - 1);
				}
			}
			else if (segment != ".")
			{
				segments.Add(segment);
			}
		}
		return string.Join("/", segments.ToArray());
	}

	/// <summary>The content types of single parts, by part name.</summary>
	internal Dictionary<string, string> alnv()
	{
		return contentTypes;
	}

	/// <summary>The default content types, by file extension.</summary>
	internal Dictionary<string, string> alnu()
	{
		return defaultContentTypes;
	}

	/// <summary>The content type of the part <paramref name="partName"/>: its own, else the default one of its
	/// extension, else null.</summary>
	internal string aloj(string partName)
	{
		string contentType;
		if (contentTypes.TryGetValue(partName, out contentType))
		{
			return contentType;
		}
		int dot = partName.LastIndexOf('.');
		if (dot >= 0 && defaultContentTypes.TryGetValue(partName.Substring(dot + 1), out contentType))
		{
			return contentType;
		}
		return null;
	}

	/// <summary>The number of the last VML drawing part.</summary>
	internal int alnj()
	{
		return vmlDrawingCount;
	}

	internal void alnk(int value)
	{
		vmlDrawingCount = value;
	}

	/// <summary>The number of the last drawing part.</summary>
	internal int alnh()
	{
		return drawingCount;
	}

	internal void alni(int value)
	{
		drawingCount = value;
	}

	/// <summary>The number of the last comments part.</summary>
	internal int alnf()
	{
		return commentsCount;
	}

	internal void alng(int value)
	{
		commentsCount = value;
	}

	/// <summary>The number of the last chart part.</summary>
	internal int alnp()
	{
		return chartCount;
	}

	internal void alnq(int value)
	{
		chartCount = value;
	}

	/// <summary>The last shape id given out.</summary>
	internal int alnn()
	{
		return lastShapeId;
	}

	internal void alno(int value)
	{
		lastShapeId = value;
	}
}
