/*
 * Represents one comparison in a custom auto-filter, backed by a FilterCondition that holds the
 * operator and the criteria value. FilterOperatorType and ConditionOperator are two views of the
 * same stored operator: one converts through AutoFilterEnumMapper and the other through an
 * explicit switch. DataType, String, Boolean, ErrorCode and Double are kept on this wrapper alone
 * and are not written into the condition. The public constructor starts from a new empty
 * condition, while the internal one wraps an existing condition, as CustomFilterCollection does on
 * every index read.
 */
using System;

namespace MellaRio.Core.Spreadsheet.AutoFilter
{
    public class CustomFilter : IAutoFilterCondition
    {
        internal FilterColumn parentColumn;

        FilterDataType filterDataType;

        string stringValue;
        /// <summary>
        /// Set explicitly to false and 0; the string stays null and the error code 0 until they are
        /// assigned.
        /// </summary>
        bool boolenValue = false;
        byte errorCodeValue;
        double numberValue = 0;

        internal FilterCondition criteriaCore = new FilterCondition();

        /// <summary>
        /// Leaves criteriaCore as the empty condition created by its field initializer.
        /// </summary>
        public CustomFilter(FilterColumn parentcolumn)
        {
            this.parentColumn = parentcolumn;
        }

        /// <summary>
        /// Wraps the given condition, so operator and criteria reads and writes below go to it.
        /// </summary>
        internal CustomFilter(FilterColumn filterColumn, FilterCondition customFilter)
        {
            this.parentColumn = filterColumn;
            this.criteriaCore = customFilter;
        }

        /// <summary>
        /// Copies only the condition; wrapper-level fields such as DataType and String are left as
        /// they are.
        /// </summary>
        internal void CopyFrom(CustomFilter customFilter)
        {
            this.criteriaCore.CopyFrom(customFilter.criteriaCore);
        }

        public FilterOperatorType FilterOperatorType
        {
            get { return AutoFilterEnumMapper.ToFilterOperatorType(this.criteriaCore.Operator()); }
            set { this.criteriaCore.Operator(AutoFilterEnumMapper.ToFilterOperatorMode(value)); }
        }

        public object Criteria
        {
            get { return this.criteriaCore.Value(); }
            set
            {
                this.criteriaCore.Value(value);
            }
        }

        /// <summary>
        /// True when the underlying condition reports itself empty through FilterCondition.IsEmpty.
        /// </summary>
        internal bool IsNullCriteria
        {
            get { return this.criteriaCore.IsEmpty(); }
        }

        public FilterDataType DataType
        {
            get { return filterDataType; }
            set { filterDataType = value; }
        }



        public FilterConditionType ConditionOperator
        {
            get
            {
                // Equal is also the result for any stored operator that is not listed below.
                FilterConditionType condition = FilterConditionType.Equal;
                switch (this.criteriaCore.Operator())
                {
                    case global::ConditionOperator.lte:
                        condition = FilterConditionType.LessOrEqual;
                        break;
                    case global::ConditionOperator.lt:
                        condition = FilterConditionType.Less;
                        break;
                    case global::ConditionOperator.eq:
                        condition = FilterConditionType.Equal;
                        break;
                    case global::ConditionOperator.gt:
                        condition = FilterConditionType.Greater;
                        break;
                    case global::ConditionOperator.neq:
                        condition = FilterConditionType.NotEqual;
                        break;
                    case global::ConditionOperator.gte:
                        condition = FilterConditionType.GreaterOrEqual;
                        break;
                }
                return condition;
            }
            set
            {
                // A value with no matching case leaves the stored operator unchanged.
                switch (value)
                {
                    case FilterConditionType.Less:
                        this.criteriaCore.Operator(global::ConditionOperator.lt);
                        break;
                    case FilterConditionType.Equal:
                        this.criteriaCore.Operator(global::ConditionOperator.eq);
                        break;
                    case FilterConditionType.LessOrEqual:
                        this.criteriaCore.Operator(global::ConditionOperator.lte);
                        break;
                    case FilterConditionType.Greater:
                        this.criteriaCore.Operator(global::ConditionOperator.gt);
                        break;
                    case FilterConditionType.NotEqual:
                        this.criteriaCore.Operator(global::ConditionOperator.neq);
                        break;
                    case FilterConditionType.GreaterOrEqual:
                        this.criteriaCore.Operator(global::ConditionOperator.gte);
                        break;
                }
            }
        }

        public string String
        {
            get { return stringValue; }
            set { stringValue = value; }
        }

        public bool Boolean
        {
            get { return boolenValue; }
            set { boolenValue = value; }
        }

        public byte ErrorCode
        {
            get { return errorCodeValue; }
            set { errorCodeValue = value; }
        }

        public double Double
        {
            get { return numberValue; }
            set { numberValue = value; }
        }

    }
}
