/*
 * Adds a color to a ConditionValue: the constructor passes type and string to the base and stores
 * the color, which is then read and written through IColorConditionValue.
 */
using MellaRio;
using MellaRio.Core;

internal class ColorConditionValue : ConditionValue, IColorConditionValue
{
    #region Properties
    #region IColorConditionValue
    /// <summary>
    /// This is an explicit interface implementation, so FormatColor is reachable only through an
    /// IColorConditionValue reference, not through a ColorConditionValue variable.
    /// </summary>
    System.Drawing.Color IColorConditionValue.FormatColor
    {
        get { return m_formatColor; }
        set { m_formatColor = value; }
    }
    #endregion
    #endregion

    #region Constructors
    public ColorConditionValue(ConditionValueType type, string stringValue, System.Drawing.Color arbgValue)
        : base(type, stringValue)
    {
        m_formatColor = arbgValue;
    }

    /// <summary>
    /// The color field keeps its default value until it is set through the interface.
    /// </summary>
    internal ColorConditionValue()
    {
    }
    #endregion

    #region Variables
    private System.Drawing.Color m_formatColor;
    #endregion
}
