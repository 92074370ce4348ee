/*
 * Holds one border line's width text and property bag; CopyFrom overwrites this line from another
 * by assigning the width and handing the source bag to gxn.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class BorderLine
	{
    internal string Width;
    internal PropertyBag Properties;

    internal BorderLine(string width)
	{
		this.Width = width;
        this.Properties = new PropertyBag(true);
	}

    internal void CopyFrom(BorderLine source)
    {
        this.Width = source.Width;
        this.Properties.gxn(source.Properties);
    }
}
