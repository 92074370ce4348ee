using System;

using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents conditional format.
    /// </summary>
    [CLSCompliant(false)]
    public interface IConditionalFormat : IExcelApplication
    {
        /// <summary>
        /// Gets/Sets a value indicating which type has the format.
        /// </summary>
        ConditionalFormatType FormatType { get; set; }

        /// <summary>
        /// Gets/Sets a value indicating a relationship between the value of a cell and the
        /// value of the ConditionalFormat expression.
        /// </summary>
        ComparisonOperatorType Operator { get; set;  }
        /// <summary>
        /// Gets/Sets whether to format font to bold.
        /// </summary>
        bool IsBold { get; set;}
        /// <summary>
        /// Gets/Sets whether to format font to italic.
        /// </summary>
        bool IsItalic { get; set;}
        /// <summary>
        /// Gets/Sets the priority of the conditional format.
        /// </summary>
        int Priority { get; set; }
        /// <summary>
        /// Gets/Sets known color type for the font. This property and FontColor both describe the
        /// font colour, so setting one is expected to be reflected by the other; set only one of
        /// them per format to avoid one overwriting the other. Border and interior colours below
        /// follow the same pairing of a known-colour property with a Color property.
        /// </summary>
        ExcelColors FontKnownColor { get; set; }
        /// <summary>
        /// Gets a color for font.
        /// </summary>
        Color FontColor { get; set; }
        /// <summary>
        /// Gets/Sets whether to format font to underline.
        /// </summary>
        FontUnderlineType Underline { get; set; }
        /// <summary>
        /// Gets/Sets value indicating whether format contains StrikeThrough font style.
        /// </summary>
        bool IsStrikeThrough { get; set;}
        
        /// <summary>
        /// Gets/Sets known color type for the left border. If range will contain
        /// borders with different properties, property will return undefined value.
        /// </summary>
		ExcelColors LeftBorderKnownColor { get; set; }
        /// <summary>
        /// Gets/Sets color for the left border. 
        /// </summary>
        Color LeftBorderColor { get; set;}
        /// <summary>
        /// Gets/Sets line style for the left border.
        /// </summary>
        LineStyleType LeftBorderStyle { get; set; }
        /// <summary>
        /// Gets/Sets known color type for the right border.
        /// </summary>
        ExcelColors RightBorderKnownColor { get; set; }
        /// <summary>
        /// Gets/Sets color for the right border.
        /// </summary>
        Color RightBorderColor { get; set;}
        /// <summary>
        /// Gets/Sets line style for the right border.
        /// </summary>
        LineStyleType RightBorderStyle { get; set; }
        /// <summary>
        /// Gets/Sets known color type for the top border.
        /// </summary>
        ExcelColors TopBorderKnownColor { get; set; }
        /// <summary>
        /// Gets/Sets color for the top border.
        /// </summary>
        Color TopBorderColor { get; set;}
        /// <summary>
        /// Gets/Sets line style for the top border.
        /// </summary>
        LineStyleType TopBorderStyle { get; set;  }
        /// <summary>
        /// Gets/Sets known color type for the bottom border.
        /// </summary>
        ExcelColors BottomBorderKnownColor { get; set;}
        /// <summary>
        /// Gets/Sets color for the bottom border.
        /// </summary>
        Color BottomBorderColor { get; set;}
        /// <summary>
        /// Gets/Sets line style for the bottom border.
        /// </summary>
        LineStyleType BottomBorderStyle { get; set; }
        /// <summary>
        /// Gets/Sets the first formula.
        /// </summary>
        string FirstFormula { get; set;}
        /// <summary>
        /// Gets/Sets a value to indicate the aditional information.Use this attribute if condition is between.
        /// </summary>
        string SecondFormula { get; set;}
        /// <summary>
        /// Gets/Sets known color type for the interior.
        /// </summary>
        ExcelColors KnownColor { get; set;}
        /// <summary>
        /// Gets/Sets color for the interior.
        /// </summary>
        Color Color { get; set;}
        /// <summary>
        /// Gets/Sets known color type for the interior pattern.
        /// </summary>
        ExcelColors BackKnownColor { get; set;  }
        /// <summary>
        /// Gets/Sets color for the interior pattern.
        /// </summary>
        Color BackColor { get; set;}
        /// <summary>
        /// Gets/Sets pattern type for the interior.
        /// </summary>
        ExcelPatternType FillPattern { get; set;}
        /// <summary>
        /// Gets/Sets a value indicating whether font has SuperScript. 
        /// </summary>
        bool IsSuperScript { get;set;}
        /// <summary>
        /// Gets/Sets a value indicating whether font has SubScript. 
        /// </summary>
        bool IsSubScript { get; set;}
        /// <summary>
        /// Gets the databar of conditional format
        /// </summary>
        DataBar DataBar { get;  }
        /// <summary>
        /// Gets the iconset of conditional format
        /// </summary>
        IconSet IconSet { get; }

        /// <summary>
        /// Gets the colorscale of conditional format
        /// </summary>
        ColorScale ColorScale { get; }
    }
}
