/*
 * Models one point of a color scale in conditional formatting: a value type, a value and the color
 * shown at that point. It works in two modes, chosen by the inherited conditionalFormat. When that
 * is null, as after the parameterless or obsolete public constructor, Type, Value and FormatColor
 * live in the local fields. When it is set, Type and Value go to the base class, and FormatColor
 * reads or writes the format's color scale at the slot given by Position.
 */
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using System;
using System.Drawing;
using System.Linq;

namespace MellaRio.Core.Spreadsheet
{
    public class ColorConditionValue : XlsConditionValue, IConditionValue,IColorConditionValue
    {
        ConditionValuePosition condi;
        ConditionValueType cType;
        object cValue;
        Color cColor;
        public Color FormatColor
        {
            get
            {
                if(conditionalFormat == null)
                {
                    return this.cColor;
                }
                // Starts as the maximum color, which is also what any position not matched below
                // returns.
                Color color = conditionalFormat.formatCore.GetColorScale().GetMaxColor();
                if (condi == ConditionValuePosition.Third)
                {
                    color = conditionalFormat.formatCore.GetColorScale().GetMaxColor();
                }
                else if (condi == ConditionValuePosition.Second)
                {
                    // Without a mid color, the second point reads the maximum color instead, the
                    // same slot Third uses.
                    if(conditionalFormat.formatCore.GetColorScale().HasMidColor())
                    {
                        color = conditionalFormat.formatCore.GetColorScale().GetMidColor();
                    }
                    else
                    {
                        color = conditionalFormat.formatCore.GetColorScale().GetMaxColor();
                    }
                    
                }
                else if (condi == ConditionValuePosition.First)
                {
                    color = conditionalFormat.formatCore.GetColorScale().GetMinColor();
                }
                return color;
            }
            set
            {
                if (conditionalFormat == null)
                {
                    this.cColor = value;
                    return;
                }
                // A position other than First, Second or Third matches nothing here, so the value
                // is dropped.
                if (condi == ConditionValuePosition.Third)
                {
                    conditionalFormat.formatCore.GetColorScale().SetMaxColor(value);
                }
                else if (condi == ConditionValuePosition.Second)
                {
                    // Same fallback as in the getter: with no mid color, the second point writes
                    // the maximum color.
                    if(conditionalFormat.formatCore.GetColorScale().HasMidColor())
                    {
                        conditionalFormat.formatCore.GetColorScale().SetMidColor(value);
                    }
                    else
                    {
                        conditionalFormat.formatCore.GetColorScale().SetMaxColor(value);
                    }
                    
                }
                else if (condi == ConditionValuePosition.First)
                {
                    conditionalFormat.formatCore.GetColorScale().SetMinColor(value);
                }
            }
        }

        public bool IsGTE
        {
            get { return base.IsGTE; }
            set { base.IsGTE = value; }
        }

        /// <summary>
        /// Fixed by the internal constructor and has no setter; detached instances keep the enum's
        /// default.
        /// </summary>
        public ConditionValuePosition Position
        {
            get { return condi; }
        }

        public ConditionValueType Type
        {
            get 
            {
                if(conditionalFormat == null)
                {
                    return cType;
                }
                return base.Type; 
            }
            set 
            {
                if (conditionalFormat == null)
                {
                    cType = value;
                    return;
                }
                base.Type = value; 
            }
        }

        public string Value
        {
            get 
            {
                if (conditionalFormat == null)
                {
                    // In detached mode the stored object is turned into text, so a number passed
                    // to the obsolete constructor comes back in its ToString form.
                    return cValue.ToString();
                }
                return base.Value.ToString();
            }
            set 
            {
                if (conditionalFormat == null)
                {
                    cValue = value;
                    return;
                }
                base.Value = value; 
            }
        }

        internal ColorConditionValue(XlsConditionalFormat typecondition,
            ArgumentValue dxfs, ConditionValuePosition position)
            :base(typecondition,dxfs)
        {
            this.condi = position;
        }

        internal ColorConditionValue()
        {

        }

        /// <summary>
        /// Creates a detached instance: with no conditional format, all three values are kept only
        /// in local fields.
        /// </summary>
        [Obsolete("please use ColorScale.AddCriteria(ConditionValueType type, object value, Color color)")]
        public ColorConditionValue(ConditionValueType type, object value,Color color)
        {
            this.cType = type;
            this.cValue = value;
            this.cColor = color;
        }

    }
}
