/*
 * Tags a class with a formula token, an optional name and a volatile flag, possibly several times
 * per class, and hands them back through three getters.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.Formula;

[AttributeUsage(AttributeTargets.Class,
   AllowMultiple = true)]
internal sealed class FormulaTokenAttribute : Attribute
{
    private FormulaToken m_token;
    /// <summary>
    /// Starts empty so GetTag returns an empty string, not null, after the one-argument
    /// constructor.
    /// </summary>
    private string m_name = string.Empty;
    private bool m_isVolatile;
    /// <summary>
    /// Being private, it forces every use of the attribute to supply a token.
    /// </summary>
    private FormulaTokenAttribute()
    {
    }

    public FormulaTokenAttribute(FormulaToken token)
    {
        m_token = token;
    }

    public FormulaTokenAttribute(FormulaToken token, string funcName)
    {
        m_token = token;
        m_name = funcName;
    }

    public FormulaTokenAttribute(FormulaToken token, string funcName, bool isVolatile)
    {
        m_token = token;
        m_name = funcName;
        m_isVolatile = isVolatile;
    }

    public FormulaToken GetFormulaToken()
    {
        return m_token;
    }

    public string GetTag()
    {
        return m_name;
    }

    public bool GetFlag()
    {
        return m_isVolatile;
    }
}
