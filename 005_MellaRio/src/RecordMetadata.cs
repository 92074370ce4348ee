/*
 * Stores ten free-text fields and three timestamps for a record, each read and written through its
 * own pair of methods with no validation or conversion. Text fields start as null and dates start
 * as DateTime.MinValue until their setter is called.
 */
using System;

// <summary>
// Holds the descriptive texts and dates of a record.
// </summary>
internal class RecordMetadata
{
    /// <summary>
    /// Each text value is stored exactly as passed, so null or empty strings are kept, and a getter
    /// returns null for any field whose setter was never called.
    /// </summary>
    private string name;
    private string title;
    private string path;
    private string category;
    private string owner;
    private string source;
    private string tag;
    private string kind;
    private string region;
    private string version;

    /// <summary>
    /// These getter and setter pairs are plain methods rather than properties, so callers write
    /// SetName(x) and Name() instead of assignment syntax.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
        name = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Title()
    {
        return title;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTitle(string value)
    {
        title = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Category()
    {
        return category;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetCategory(string value)
    {
        category = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Path()
    {
        return path;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPath(string value)
    {
        path = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Owner()
    {
        return owner;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOwner(string value)
    {
        owner = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Source()
    {
        return source;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSource(string value)
    {
        source = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Tag()
    {
        return tag;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTag(string value)
    {
        tag = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Kind()
    {
        return kind;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(string value)
    {
        kind = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Region()
    {
        return region;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRegion(string value)
    {
        region = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Version()
    {
        return version;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetVersion(string value)
    {
        version = value;
    }
    /// <summary>
    /// The date setters keep the DateTime exactly as given, including its Kind, so a value is only
    /// in UTC if the caller passed one in UTC.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime CreatedUtc()
    {
        return created;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetCreatedUtc(DateTime value)
    {
        created = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime ModifiedUtc()
    {
        return modified;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetModifiedUtc(DateTime value)
    {
        modified = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime ExpiresUtc()
    {
        return expires;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetExpiresUtc(DateTime value)
    {
        expires = value;
    }

    /// <summary>
    /// MinValue stands for a date that was never assigned, and a caller cannot tell it apart from a
    /// date explicitly set to MinValue.
    /// </summary>
    private DateTime created = DateTime.MinValue;
    private DateTime modified = DateTime.MinValue;
    private DateTime expires = DateTime.MinValue;
}
