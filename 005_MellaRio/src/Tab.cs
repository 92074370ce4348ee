/*
 * Holds criteria for filtering values: FilterCondition pairs an operator with a criterion value,
 * and FilterConditionCollection combines several conditions with AND or OR. Matches tests a plain
 * value and MatchesRecord tests a cell. Each delegates per condition to a private comparer that
 * uses CriteriaComparer for the ordered operators and a case-insensitive wildcard regex for
 * const_2 and its negation const_4. Conditions are evaluated in list order and stop as soon as the
 * outcome is known.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;

internal class FilterCondition
{
    /// <summary>
    /// const_6 is the initial operator; because it falls to the default branch of both comparers,
    /// it accepts any present value.
    /// </summary>
    private ConditionOperator conditionOperator = ConditionOperator.const_6;

    private object conditionValue;

    internal void CopyFrom(FilterCondition source)
    {
        conditionOperator = source.conditionOperator;
        conditionValue = source.conditionValue;
    }

    public ConditionOperator Operator
    {
        get
        {
            return conditionOperator;
        }
        set
        {
            conditionOperator = value;
        }
    }

    public object Value
    {
        get
        {
            return conditionValue;
        }
        set
        {
            conditionValue = value;
        }
    }

    /// <summary>
    /// True for a null value or one whose ToString is empty; a string made only of spaces is not
    /// empty.
    /// </summary>
    internal bool IsEmpty
    {
        get
        {
            if (conditionValue != null)
            {
                return conditionValue.ToString() == "";
            }
            return true;
        }
    }
}

[DefaultMember("Item")]
internal class FilterConditionCollection : CollectionBase
{
    private bool matchAll;

    /// <summary>
    /// Appends copies of source's conditions without clearing the ones already held; each copy
    /// shares the source condition's Value object reference.
    /// </summary>
    internal void CopyFrom(FilterConditionCollection source)
    {
        matchAll = source.matchAll;
        for (int i = 0; i < source.Count; i++)
        {
            FilterCondition condition = source.GetConditionAt(i);
            FilterCondition copy = new FilterCondition();
            copy.CopyFrom(condition);
            InnerList.Add(copy);
        }
    }

    public bool MatchAll
    {
        get
        {
            return matchAll;
        }
        set
        {
            matchAll = value;
        }
    }

    internal void Add(FilterCondition condition)
    {
        InnerList.Add(condition);
    }

    public FilterCondition GetConditionAt(int index)
    {
        return (FilterCondition)InnerList[index];
    }

    /// <summary>
    /// With MatchAll set, every condition must pass and an empty collection matches. Otherwise a
    /// single passing condition suffices and an empty collection fails.
    /// </summary>
    internal bool Matches(object value, bool compareFlag)
    {
        for (int i = 0; i < Count; i++)
        {
            FilterCondition condition = GetConditionAt(i);
            if (MatchesValue(value, condition.Operator, condition.Value, compareFlag))
            {
                if (MatchAll)
                {
                    continue;
                }
                return true;
            }
            if (MatchAll)
            {
                return false;
            }
        }
        if (MatchAll)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null value matches only const_4 with a non-null criterion or const_2 with a null
    /// criterion. For the ordered operators, only a boolean true returned by EvaluateCriterion
    /// counts as a match, and any other result is a non-match.
    /// </summary>
    private bool MatchesValue(object value, ConditionOperator conditionOperator, object criterion, bool compareFlag)
    {
        if (value == null)
        {
            switch (conditionOperator)
            {
                case ConditionOperator.const_4:
                    return criterion != null;
                case ConditionOperator.const_2:
                    return criterion == null;
                default:
                    return false;
            }
        }
        switch (conditionOperator)
        {
            // Any other operator, const_6 included, accepts every non-null value.
            default:
                return true;
            case ConditionOperator.const_0:
                {
                    object result = CriteriaComparer.EvaluateCriterion(value, criterion, "<=", compareFlag);
                    return result is bool && (bool)result;
                }
            case ConditionOperator.const_1:
                {
                    object result = CriteriaComparer.EvaluateCriterion(value, criterion, "<", compareFlag);
                    return result is bool && (bool)result;
                }
            case ConditionOperator.const_2:
                {
                    if (criterion == null)
                    {
                        return value == null;
                    }
                    // Wildcard match on lowercased text: after escaping, '*' becomes '.*' and '?'
                    // becomes '.?', anchored at both ends, so "a?c" matches "ac" and "abc" but not
                    // "abbc".
                    string pattern = criterion.ToString().ToLower();
                    pattern = Regex.Escape(pattern).Replace("\\?", ".?");
                    pattern = pattern.Replace("\\*", ".*");
                    Regex regex = new Regex("^" + pattern + "$");
                    if (regex.IsMatch(value.ToString().ToLower()))
                    {
                        return true;
                    }
                    return false;
                }
            case ConditionOperator.const_3:
                {
                    object result = CriteriaComparer.EvaluateCriterion(value, criterion, ">", compareFlag);
                    return result is bool && (bool)result;
                }
            case ConditionOperator.const_4:
                {
                    // value is non-null at this point, so a null criterion always passes here,
                    // just as it always fails in the const_2 branch.
                    if (criterion == null)
                    {
                        return value != null;
                    }
                    string pattern = criterion.ToString().ToLower();
                    pattern = Regex.Escape(pattern).Replace("\\?", ".?");
                    pattern = pattern.Replace("\\*", ".*");
                    Regex regex = new Regex("^" + pattern + "$");
                    if (!regex.IsMatch(value.ToString().ToLower()))
                    {
                        return true;
                    }
                    return false;
                }
            case ConditionOperator.const_5:
                {
                    object result = CriteriaComparer.EvaluateCriterion(value, criterion, ">=", compareFlag);
                    return result is bool && (bool)result;
                }
        }
    }

    /// <summary>
    /// Same AND/OR combination as Matches, applied to a cell through MatchesCellCondition.
    /// </summary>
    internal bool MatchesRecord(Cell cell, bool compareFlag)
    {
        for (int i = 0; i < Count; i++)
        {
            FilterCondition condition = GetConditionAt(i);
            if (MatchesCellCondition(cell, condition.Operator, condition.Value, compareFlag))
            {
                if (MatchAll)
                {
                    continue;
                }
                return true;
            }
            if (MatchAll)
            {
                return false;
            }
        }
        if (MatchAll)
        {
            return true;
        }
        return false;
    }

    private bool MatchesCellCondition(Cell cell, ConditionOperator conditionOperator, object criterion, bool compareFlag)
    {
        // A cell of kind const_4 with no evaluated value is calculated first through
        // CalculateRange, so the comparisons below can see a value.
        if (cell != null && cell.GetEvaluatedValue() == null && cell.GetValueKindInternal() == CellKind.const_4)
        {
            cell.CalculateRange(false, null);
        }
        if (cell != null && cell.GetEvaluatedValue() != null)
        {
            switch (conditionOperator)
            {
                default:
                    return true;
                case ConditionOperator.const_0:
                    {
                        object result = CriteriaComparer.EvaluateCriterion(cell.GetEvaluatedValue(), criterion, "<=", compareFlag);
                        return result is bool && (bool)result;
                    }
                case ConditionOperator.const_1:
                    {
                        object result = CriteriaComparer.EvaluateCriterion(cell.GetEvaluatedValue(), criterion, "<", compareFlag);
                        return result is bool && (bool)result;
                    }
                case ConditionOperator.const_2:
                    {
                        if (criterion == null)
                        {
                            return cell.GetEvaluatedValue() == null;
                        }
                        string pattern = criterion.ToString().ToLower();
                        pattern = Regex.Escape(pattern).Replace("\\?", ".?");
                        pattern = pattern.Replace("\\*", ".*");
                        Regex regex = new Regex("^" + pattern + "$");
                        // For cells of value type const_1, the criterion and the cell's display
                        // text are both parsed with DateTime.Parse and compared for equal ticks;
                        // text that does not parse throws FormatException.
                        if (cell.GetValueType() == CellValueType.const_1)
                        {
                            DateTime criterionDate = DateTime.Parse(criterion.ToString());
                            DateTime cellDate = DateTime.Parse(cell.GetDisplayText());
                            if (criterionDate.Equals(cellDate))
                            {
                                return true;
                            }
                            return false;
                        }
                        if (regex.IsMatch(cell.GetDisplayText().ToLower()))
                        {
                            return true;
                        }
                        return false;
                    }
                case ConditionOperator.const_3:
                    {
                        object result = CriteriaComparer.EvaluateCriterion(cell.GetEvaluatedValue(), criterion, ">", compareFlag);
                        return result is bool && (bool)result;
                    }
                case ConditionOperator.const_4:
                    {
                        if (criterion == null)
                        {
                            if (cell != null)
                            {
                                return cell.GetEvaluatedValue() != null;
                            }
                            return false;
                        }
                        string pattern = criterion.ToString().ToLower();
                        // A non-empty criterion made only of whitespace means "not blank": it
                        // passes every cell except one that IsEmpty reports as empty.
                        if (pattern != "" && pattern.Trim() == "")
                        {
                            if (cell.IsEmpty())
                            {
                                return false;
                            }
                            return true;
                        }
                        pattern = Regex.Escape(pattern).Replace("\\?", ".?");
                        pattern = pattern.Replace("\\*", ".*");
                        Regex regex = new Regex("^" + pattern + "$");
                        if (cell.GetValueType() == CellValueType.const_1)
                        {
                            DateTime criterionDate = DateTime.Parse(criterion.ToString());
                            DateTime cellDate = DateTime.Parse(cell.GetDisplayText());
                            if (!criterionDate.Equals(cellDate))
                            {
                                return true;
                            }
                            return false;
                        }
                        if (!regex.IsMatch(cell.GetDisplayText().ToLower()))
                        {
                            return true;
                        }
                        return false;
                    }
                case ConditionOperator.const_5:
                    {
                        object result = CriteriaComparer.EvaluateCriterion(cell.GetEvaluatedValue(), criterion, ">=", compareFlag);
                        return result is bool && (bool)result;
                    }
            }
        }
        // Reached for a null cell or a cell still without a value after calculation, with the same
        // rules as a null value in MatchesValue.
        switch (conditionOperator)
        {
            case ConditionOperator.const_4:
                return criterion != null;
            case ConditionOperator.const_2:
                return criterion == null;
            default:
                return false;
        }
    }
}
