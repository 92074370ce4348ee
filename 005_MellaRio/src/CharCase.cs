using System;

internal class CharCase
{
    /// <summary>
    /// The private constructor prevents instances, so the class is used only through its static
    /// methods.
    /// </summary>
    private CharCase() { }

    // <summary>
    // Returns the char in upper case, using the invariant CultureInfo.
    // </summary>
    // <param name="value">The char to be converted to upper case</param>
    // <returns>The char in upper case</returns>
    public static char ToUpper(char value)
    {
        // The invariant culture keeps results the same on every machine. For example, 'i' always
        // becomes 'I', whatever the current culture's casing rules would give.
        return Char.ToUpper(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    // <summary>
    // Returns the char in lower case, using the invariant CultureInfo.
    // </summary>
    // <param name="value">The char to be converted to low case</param>
    // <returns>The char in low case</returns>
    public static char ToLower(char value)
    {
        return Char.ToLower(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
