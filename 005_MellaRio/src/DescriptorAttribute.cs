/*
 * Records a label, a numeric level and an enabled flag on an assembly, set once by the constructor
 * and exposed only through read-only properties.
 */
using System;

/// <summary>
/// AllowMultiple defaults to false, so each assembly carries at most one.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DescriptorAttribute : Attribute
{
    private string label;
    private bool enabled;
    private int level;

    public DescriptorAttribute(string label, int level, bool enabled)
    {
        this.label = label;
        this.level = level;
        this.enabled = enabled;
    }

    public string Label
    {
        get { return label; }
    }

    public bool Enabled
    {
        get { return enabled; }
    }

    public int Level
    {
        get { return level; }
    }
}
