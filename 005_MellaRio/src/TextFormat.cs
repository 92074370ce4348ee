/*
 * Groups the settings that control how text is placed: horizontal and vertical alignment, trimming
 * and direction. Each setting is a plain get/set pair with no checks.
 */
using System.Drawing;
class TextFormat
{
    private StringAlignment horizontalAlignment;
    private StringAlignment verticalAlignment;
    private PriorityBand trimming;
    public TextFormat(){}
    [System.Runtime.CompilerServices.SpecialName]public StringAlignment get_HorizontalAlignment(){return horizontalAlignment;}
    [System.Runtime.CompilerServices.SpecialName]public void set_HorizontalAlignment(StringAlignment value){horizontalAlignment = value;}
    [System.Runtime.CompilerServices.SpecialName]public StringAlignment get_VerticalAlignment(){return verticalAlignment;}
    [System.Runtime.CompilerServices.SpecialName]public void set_VerticalAlignment(StringAlignment value){verticalAlignment = value;}
    [System.Runtime.CompilerServices.SpecialName]public PriorityBand get_Trimming(){return trimming;}
    [System.Runtime.CompilerServices.SpecialName]public void set_Trimming(PriorityBand value){trimming = value;}
    [System.Runtime.CompilerServices.SpecialName]public BufferSize2 get_Direction(){return direction;}
    [System.Runtime.CompilerServices.SpecialName]public void set_Direction(BufferSize2 value){direction = value;}
    /// <summary>
    /// Direction is the only setting with an explicit start value, Value2. The alignments start at
    /// StringAlignment's zero value, Near, and trimming starts at PriorityBand's zero value. The
    /// initializer runs before the constructor body even though it is declared after the accessors.
    /// </summary>
    private BufferSize2 direction = BufferSize2.Value2;
}
