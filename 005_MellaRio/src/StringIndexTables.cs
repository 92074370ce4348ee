/*
 * Declares forty-eight static tables, each mapping strings to integers and shared by every caller
 * in the assembly. No field is initialized here, so each one reads as null until it is assigned,
 * and any lookup before then throws NullReferenceException. Because the fields are static, one
 * instance of each table serves all threads for the life of the process.
 */
using System.Collections.Generic;

/// <summary>
/// Has only static fields, so an instance of this class carries no state of its own.
/// </summary>
internal class StringIndexTables
{
    /// <summary>
    /// A lookup through the indexer throws KeyNotFoundException for an absent key and
    /// ArgumentNullException for a null key, while TryGetValue returns false for an absent key.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTable01;

    internal static Dictionary<string, int> StringIndexTable02;

    internal static Dictionary<string, int> StringIndexTable03;

    internal static Dictionary<string, int> StringIndexTable04;

    internal static Dictionary<string, int> StringIndexTable05;

    internal static Dictionary<string, int> StringIndexTable06;

    internal static Dictionary<string, int> StringIndexTable07;

    internal static Dictionary<string, int> StringIndexTable08;

    internal static Dictionary<string, int> StringIndexTable09;

    internal static Dictionary<string, int> StringIndexTable10;

    internal static Dictionary<string, int> StringIndexTable11;

    internal static Dictionary<string, int> StringIndexTable12;

    internal static Dictionary<string, int> StringIndexTable13;

    internal static Dictionary<string, int> StringIndexTable14;

    internal static Dictionary<string, int> StringIndexTable15;

    internal static Dictionary<string, int> StringIndexTable16;

    internal static Dictionary<string, int> StringIndexTable17;

    internal static Dictionary<string, int> StringIndexTable18;

    internal static Dictionary<string, int> StringIndexTable19;

    /// <summary>
    /// Dictionary supports many concurrent readers only while no thread writes, so filling a table
    /// while other threads read it gives undefined results.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTable20;

    internal static Dictionary<string, int> StringIndexTable21;

    internal static Dictionary<string, int> StringIndexTable22;

    internal static Dictionary<string, int> StringIndexTable23;

    internal static Dictionary<string, int> StringIndexTable24;

    internal static Dictionary<string, int> StringIndexTable25;

    internal static Dictionary<string, int> StringIndexTable26;

    internal static Dictionary<string, int> StringIndexTable27;

    internal static Dictionary<string, int> StringIndexTable28;

    internal static Dictionary<string, int> StringIndexTable29;

    internal static Dictionary<string, int> StringIndexTable30;

    internal static Dictionary<string, int> StringIndexTable31;

    internal static Dictionary<string, int> StringIndexTable32;

    internal static Dictionary<string, int> StringIndexTable33;

    internal static Dictionary<string, int> StringIndexTable34;

    internal static Dictionary<string, int> StringIndexTable35;

    internal static Dictionary<string, int> StringIndexTable36;

    internal static Dictionary<string, int> StringIndexTable37;

    internal static Dictionary<string, int> StringIndexTable38;

    internal static Dictionary<string, int> StringIndexTable39;

    internal static Dictionary<string, int> StringIndexTable40;

    internal static Dictionary<string, int> StringIndexTable41;

    internal static Dictionary<string, int> StringIndexTable42;

    internal static Dictionary<string, int> StringIndexTable43;

    internal static Dictionary<string, int> StringIndexTable44;

    internal static Dictionary<string, int> StringIndexTable45;

    internal static Dictionary<string, int> StringIndexTable46;

    internal static Dictionary<string, int> StringIndexTable47;

    /// <summary>
    /// Keys compare with the dictionary's comparer, so with the default string comparer "Abc" and
    /// "abc" are two different keys.
    /// </summary>
    internal static Dictionary<string, int> StringIndexTable48;
}
