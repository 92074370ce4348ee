/*
 * Extends a chart text area with an OColor, a layout stream, a rotation flag and a paragraph type.
 */
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;

internal interface IChartTextArea2 : IChartTextArea, IInternalFont
{
	OColor OColor
	{get;}

	Stream LayoutStream
	{get; set;}

	bool HasTextRotation
	{get;}

	ChartParagraphType ParagraphType
	{get;set;}
}
