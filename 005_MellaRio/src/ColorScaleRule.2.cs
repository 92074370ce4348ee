using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Drawing;

/// <summary>
/// Defines a two or three colored color scale
/// </summary>
internal partial class ColorScaleRule : IColorScale
{
	private static readonly Color[]
		s_IceColors = new Color[] {
                                      Color.FromArgb(0xff, 0xff, 0x71, 0x28),
                                      Color.FromArgb(0xff, 0xff, 0xef, 0x9c)
                                  };
	private static readonly Color[]
		s_TrafficLights = new Color[] {
                                          Color.FromArgb(0xff, 0xf8, 0x69, 0x6b),
                                          Color.FromArgb(0xff, 0xff, 0xeb, 0x84),
                                          Color.FromArgb(0xff, 0x63, 0xbe, 0x7b)
                                      };
	
	#region Private Fields

	private System.Collections.Generic.IList<IColorConditionValue> m_conditions = new System.Collections.Generic.List<IColorConditionValue>(3);
	#endregion

	#region IScale Members

	/// <summary>
	/// The criteria used to define the color scale
	/// </summary>
	System.Collections.Generic.IList<IColorConditionValue> IColorScale.Criteria
	{
        get
        {
            return m_conditions;
        }

    }

	/// <summary>
	/// Used to specify a 2 or 3 color condition.
	/// </summary>
	/// <param name="value">To specify a 2 or 3 color condition value</param>
	public void SetConditionCount(int value)
	{
		if (value < 2 || value > 3)
			throw new ArgumentOutOfRangeException("value", "Conditional color scale supports 2 or 3 conditions");

		SetColorsCount(value);
	}

    #endregion
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorScaleRule"/> class.
    /// </summary>
    public ColorScaleRule()
    {
        this.SetConditionCount(2);
    }


	/// <summary>
	/// Sets the colors count.
	/// </summary>
	/// <param name="value">The value.</param>
	private void SetColorsCount(int value)
	{
        m_conditions.Clear();
        
		Color[] colors;
		
		switch (value)
		{
			case 2:
				colors = s_IceColors;
				break;
			default:
				colors = s_TrafficLights;
				break;
		}

		
        int iPos = 0;

        m_conditions.Add(new ColorConditionValue(ConditionValueType.LowestValue, Convert.ToString("minimum"), colors[iPos++]));

		if (value == 3)
        {
            m_conditions.Add(new ColorConditionValue(ConditionValueType.Percentile, Convert.ToString("percentile"), colors[iPos++]));
        }

        m_conditions.Add(new ColorConditionValue(ConditionValueType.HighestValue, Convert.ToString("maximum"), colors[iPos++]));

	}
}
