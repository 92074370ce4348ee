/*
 * Keeps uint values in insertion order; AddUnique skips a value already present, using
 * ArrayList.Contains on the boxed values.
 */
using System;

using System.Collections;

internal class UniqueValueList : ValueListBase
{
    #region 字段
    private ArrayList values = new ArrayList();
    #endregion
    #region 属性
    public ArrayList GetValues
    {
        get
        {
            return values;
        }
    }
    #endregion
    #region 方法
    public void AddUnique(uint value)
    {
        if (!GetValues.Contains(value))
            GetValues.Add(value);
    }
    #endregion
}
