/*
 * Chart text formatting that joins the text area, font and application contracts and adds text
 * color, boldness and paragraph type.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;

internal interface IChartTextFormat : IChartTextArea, IExcelApplication, IFont, IOptimizedUpdate
{
    // Methods
    OColor GetTextColor();
    bool GetIsBold();
    ChartParagraphType GetParagraphType();
    void SetParagraphType(ChartParagraphType paragraphType);
}
