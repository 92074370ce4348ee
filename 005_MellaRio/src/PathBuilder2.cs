/*
 * Wraps the workbook in a SourceReader and, when the workbook gives a base path, sets Path to that
 * base plus a new GUID; otherwise Path stays null.
 */
using System;

internal partial class PathBuilder2
{
	internal SourceReader reader;

	internal string Path;

	public PathBuilder2(Workbook3 workbook)
	{
		this.reader = new SourceReader(workbook);
		if (workbook.aenr() != null)
		{
			PathSource source = workbook.aenr();
			if (source.knc() != null)
			{
				this.Path = source.knc();
				char last = this.Path[this.Path.Length - 1];
				if (last != '/' && last != '\\')
				{
					this.Path += '/';
				}
				PathBuilder2 builder = this;
				string str = this.Path;
				Guid guid = Guid.NewGuid();
				// For a base of "out" this gives "out//" followed by the GUID, because a separator
				// was already added above.
				builder.Path = str + "/" + guid.ToString();
			}
		}
	}
}
