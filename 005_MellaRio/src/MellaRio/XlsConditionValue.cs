/*
 * Wraps an ArgumentValue as one condition value of a conditional format. Type, Value and IsGTE
 * read and write straight through that storage, and Type is converted by ChartEnumMapper on every
 * access. The public constructors create new storage from the format, while the internal ones wrap
 * existing storage. Equality compares the three properties and ignores the owning format.
 */
namespace MellaRio
{
    using System;

    public class XlsConditionValue : IConditionValue
    {
        internal ArgumentValue valueStorage;
        internal MellaRio.Core.Spreadsheet.XlsConditionalFormat conditionalFormat;

        public bool IsGTE
        {
            get
            {
                return this.valueStorage.method_15();
            }
            set
            {
                this.valueStorage.method_16(value);
            }
        }

        public ConditionValueType Type
        {
            get
            {
                return ChartEnumMapper.ToConditionValueType(this.valueStorage.method_13());
            }
            set
            {
                this.valueStorage.method_14(ChartEnumMapper.ToConditionValueKind(value));
            }
        }

        public object Value
        {
            get
            {
                return this.valueStorage.method_1();
            }
            set
            {
                this.valueStorage.method_2(value);
            }
        }

        /// <summary>
        /// The same instance, or two nulls, count as equal, but exactly one null does not. The
        /// casts to object stop this operator from calling itself. Value uses object.Equals, so two
        /// separately boxed 5s match.
        /// </summary>
        public static bool operator ==(XlsConditionValue first, XlsConditionValue second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (((object) first == null) || ((object) second == null))
            {
                return false;
            }
            return (first.Type == second.Type) && object.Equals(first.Value, second.Value) && (first.IsGTE == second.IsGTE);
        }

        public static bool operator !=(XlsConditionValue first, XlsConditionValue second)
        {
            return !(first == second);
        }

        public XlsConditionValue(MellaRio.Core.Spreadsheet.XlsConditionalFormat format, ConditionValueType type, object value) : this(format, type, value, true)
        {
        }

        public XlsConditionValue(MellaRio.Core.Spreadsheet.XlsConditionalFormat format, ConditionValueType type, object value, bool isGTE)
        {
            // The storage must exist before the setters below, because they write into it; a null
            // format throws here.
            this.valueStorage = new ArgumentValue(format.class1993_0);
            this.conditionalFormat = format;
            this.Type = type;
            this.Value = value;
            this.IsGTE = isGTE;
        }

        internal XlsConditionValue(MellaRio.Core.Spreadsheet.XlsConditionalFormat format, ArgumentValue storage)
        {
            this.conditionalFormat = format;
            this.valueStorage = storage;
        }

        internal XlsConditionValue()
        {
        }

        /// <summary>
        /// MemberwiseClone copies field references, so the copy shares valueStorage with the
        /// original and a change made through either one shows in both.
        /// </summary>
        internal XlsConditionValue ShallowCopy()
        {
            return (XlsConditionValue) base.MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            XlsConditionValue value2 = obj as XlsConditionValue;
            // This == is the overloaded operator, not a reference check.
            return (((object) value2 != null) && (value2 == this));
        }

        public override int GetHashCode()
        {
            return ((this.valueStorage.GetHashCode()) ^ this.valueStorage.GetHashCode());
        }
    }
}
