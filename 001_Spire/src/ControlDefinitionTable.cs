/*
 * Fills a caller-supplied dictionary with one control definition set built from fixed string
 * arrays. The class is used only through the static Populate method, and its private constructor
 * prevents instances.
 */
using System.Collections;

internal class ControlDefinitionTable
{
	public static void Populate(IDictionary table)
	{
		string[] options = new string[7]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};
		string[] labels = new string[13]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};
		string[] values = new string[13]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};
		string key = "";
		string setName = "";
		ControlDefinition[] definitions = new ControlDefinition[1];
		string definitionName = "";
		string[] extras = new string[2]
		{
			"",
			""
		};
		// The set's single definition is built from the option, label, value and extras arrays,
		// with null passed for the three other arguments.
		definitions[0] = new ControlDefinition(definitionName, options, null, labels, values, null, null, extras);
		string[] columns = new string[13]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};
		// The standard dictionary types throw when Add receives a key they already hold, so
		// calling Populate twice on the same table fails.
		table.Add(key, new ControlDefinitionSet(setName, definitions, null, columns));
	}

	private ControlDefinitionTable()
	{
	}
}
