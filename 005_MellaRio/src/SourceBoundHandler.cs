/*
 * Extends HandlerBase by holding the cell value given at construction; Index and Limit start at
 * zero.
 */
using System;

internal class SourceBoundHandler : HandlerBase
{
	internal CellValue6 Source;

	internal int Index;

	internal int Limit;
	internal SourceBoundHandler(CellRange4 vpage, CellValue6 vcurrentColumn) : base(vpage)
	{
		Source = vcurrentColumn;
	}
}
