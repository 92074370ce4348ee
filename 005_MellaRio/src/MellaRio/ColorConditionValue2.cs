/*
 * Pairs a condition value, whose type and value text go to ConditionValueBase2, with a color that
 * is reachable only through IColorConditionValue.
 */
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Charts;
namespace MellaRio
{
    internal class ColorConditionValue2 : ConditionValueBase2, IColorConditionValue
    {
        private System.Drawing.Color _formatColor;

        #region IColorConditionValue Members
        /// <summary>
        /// Explicit implementation, so callers need an IColorConditionValue reference to read or
        /// set the color; the setter stores any value unchecked.
        /// </summary>
        System.Drawing.Color IColorConditionValue.FormatColor
        {
            get
            {
                return _formatColor;
            }
            set
            {
                _formatColor = value;
            }
        }
        #endregion

        public ColorConditionValue2(ConditionValueType type, string value, System.Drawing.Color formatColor)
            : base(type, value)
        {
            _formatColor = formatColor;
        }

        /// <summary>
        /// Leaves _formatColor at default(Color), the empty color, until the interface setter
        /// assigns one.
        /// </summary>
        internal ColorConditionValue2()
        {
        }
    }
}
