using System;
using MellaRio;
using MellaRio.Core;

#region Class ConditionValue

/// <summary>
/// Represents condition value of conditional format.
/// </summary>
internal class ConditionValue : IConditionValue
{
    #region Fields

    private ConditionValueType m_type;
    private string m_value;
    /// <summary>
    /// Defaults to true so an instance built by the parameterless constructor matches inclusively,
    /// the same as the two-argument constructor.
    /// </summary>
    bool isGTE = true;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionValue"/> class.
    /// </summary>
    /// <param name="type">Condition value type.</param>
    /// <param name="value">Condition value.</param>
    public ConditionValue(ConditionValueType type, string value)
        : this(type, value, true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionValue"/> class.
    /// </summary>
    /// <param name="type">Condition value type.</param>
    /// <param name="value">Condition value.</param>
    /// <param name="ist">if true the value Great than or equal to current value, false greater than the current value</param>
    public ConditionValue(ConditionValueType type, string value, bool ist)
    {
        m_type = type;
        m_value = value;
        isGTE = ist;
    }

    internal ConditionValue()
    {
        
    }


    #endregion

    #region Properties
    bool IConditionValue.IsGTE
    {
        get
        {
            return isGTE;
        } 
        set
        {
            isGTE = value;
        }
    }
    ConditionValueType IConditionValue.Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    string IConditionValue.Value
    {
        get { return m_value; }
        set { m_value = value; }
    }

    #endregion

    #region Members

    /// <summary>
    /// Creates new object that is copy of current instance.
    /// </summary>
    /// <returns>Creates new object that is copy of current instance.</returns>
    internal ConditionValue ShallowCopy()
    {
        // MemberwiseClone copies all three fields. The string is shared, but strings cannot change
        // in place, so the copies stay independent.
        return (ConditionValue) MemberwiseClone();
    }

    #endregion

    #region Operators Overloaded

    /// <summary>
    /// Compates two objects.
    /// </summary>
    public static bool operator ==(ConditionValue a, ConditionValue b)
    {
        if (ReferenceEquals(a, b))
            return true;

        if ((object)a == null || (object)b == null)
            return false;

        // String == compares contents, not references.
        if (a.m_value != b.m_value)
            return false;

        if (a.m_type != b.m_type)
            return false;

        return a.isGTE == b.isGTE;
    }

    /// <summary>
    /// Compates two objects.
    /// </summary>
    public static bool operator !=(ConditionValue a, ConditionValue b)
    {
        return !(a == b);
    }

    #endregion

    public override bool Equals(object obj)
    {
        ConditionValue value = obj as ConditionValue;
        // Casting to object makes this a reference null test instead of a call to the overloaded
        // == operator.
        if ((object)value == null)
        {
            return false;
        }
        return this == value;
    }
    public override int GetHashCode()
    {
        // isGTE is left out of the hash. Instances equal under == still hash alike, because equal
        // type and value give equal hashes.
        return m_type.GetHashCode() ^ m_value.GetHashCode();
    }
}
#endregion
