/*
 * Declares a non-repeatable, inheritable attribute for constructors, methods and properties that
 * carries a single on/off flag.
 */
using System;
using System.Web;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using LanvoDex;

[AttributeUsage(System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal partial class ToggleAttribute : System.Attribute
{
    /// <summary>
    /// Readonly, so the flag keeps the value the constructor assigned to it.
    /// </summary>
    readonly public bool Enabled;
    public ToggleAttribute(bool enabled)
    {
        this.Enabled = enabled;
    }
}
