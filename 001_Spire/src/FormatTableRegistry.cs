/*
 * Register adds two entries to a caller-supplied non-generic dictionary. Each key and every string
 * inside comes from TextLineFormatCollection.b with the same key. Each value is a new sprṨ built
 * from a name, a one-element spr᪃ array, a null and a 13-string array. The two entries share the
 * same outer shape and differ only in which optional slots of their spr᪃ are filled.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal class FormatTableRegistry
{
	public static void Register(IDictionary table)
	{
        // Every lookup in both entries uses this one value, so changing it changes every key and
        // string that Register produces.
        int key = 14;
        // The first entry's spr᪃ takes a name, seven strings, a null, and then two 13-string
        // arrays in its fourth and fifth arguments, leaving its last three arguments null.
        table.Add(TextLineFormatCollection.b("", key), new sprṨ(TextLineFormatCollection.b("", key), new spr᪃[1]
            {
			new spr᪃(TextLineFormatCollection.b("", key), new string[7]
            {
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key)
			}, null, new string[13]
            {
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				""
			}, new string[13]
            {
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				""
			}, null, null, null)
        }, null, new string[13]
            {
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		}));
        // If this key equals the first entry's key or is already in the table, IDictionary.Add
        // throws ArgumentException and this entry is not added. Here the spr᪃ fills only its
        // fourth argument with a 13-string array. Its fifth to seventh arguments stay null, and a
        // 2-string array goes last.
        table.Add(TextLineFormatCollection.b("", key), new sprṨ(TextLineFormatCollection.b("", key), new spr᪃[1]
            {
			new spr᪃(TextLineFormatCollection.b("", key), new string[7]
            {
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key)
			}, null, new string[13]
            {
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key),
				""
			}, null, null, null, new string[2]
            {
				TextLineFormatCollection.b("", key),
				TextLineFormatCollection.b("", key)
			})
        }, null, new string[13]
            {
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key),
			TextLineFormatCollection.b("", key)
		}));
	}

	/// <summary>
	/// The constructor is private, so the class is never instantiated and is used only through the
	/// static Register.
	/// </summary>
	private FormatTableRegistry()
	{
	}
}
