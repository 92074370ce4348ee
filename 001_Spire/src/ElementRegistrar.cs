/*
 * Registers a newly created element with its owning document. The constructor looks up the local
 * name in a shared table of fifteen names and stores the element in the matching field of the
 * RegistryHost. A null name, or a name not in the table, leaves the host untouched.
 */
using Spire.Presentation.Collections;
using System.Collections.Generic;
using System.Xml;

internal class ElementRegistrar : XmlElementBase
{
	internal static readonly string[] ElementNames;

	public ElementRegistrar(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
		string key = localName;
		if (key == null)
		{
			return;
		}
		// The table is built on first construction and then shared through LookupTables.bdag by
		// every later instance; the capacity of 15 matches the entries added.
		if (LookupTables.bdag == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
			dictionary.Add(TextLineFormatCollection.b("", 8), 0);
			dictionary.Add(TextLineFormatCollection.b("", 8), 1);
			dictionary.Add(TextLineFormatCollection.b("", 8), 2);
			dictionary.Add(TextLineFormatCollection.b("", 8), 3);
			dictionary.Add(TextLineFormatCollection.b("", 8), 4);
			dictionary.Add(TextLineFormatCollection.b("", 8), 5);
			dictionary.Add(TextLineFormatCollection.b("", 8), 6);
			dictionary.Add(TextLineFormatCollection.b("", 8), 7);
			dictionary.Add(TextLineFormatCollection.b("", 8), 8);
			dictionary.Add(TextLineFormatCollection.b("", 8), 9);
			dictionary.Add(TextLineFormatCollection.b("", 8), 10);
			dictionary.Add(TextLineFormatCollection.b("", 8), 11);
			dictionary.Add(TextLineFormatCollection.b("", 8), 12);
			dictionary.Add(TextLineFormatCollection.b("", 8), 13);
			dictionary.Add(TextLineFormatCollection.b("", 8), 14);
			LookupTables.bdag = dictionary;
		}
		int index;
		// The lookup is exact and case-sensitive, because it uses the default string comparer.
		if (!LookupTables.bdag.TryGetValue(key, out index))
		{
			return;
		}
		// The cast happens only after a match, so an unknown name never requires the document to
		// be a RegistryHost; a known name with another document type throws InvalidCastException.
		RegistryHost host = (RegistryHost)document;
		switch (index)
		{
		// Each index writes one host field, so a later element with the same name replaces the
		// earlier one there.
		case 0:
			host.fuy = this;
			break;
		case 1:
			host.fux = this;
			break;
		case 2:
			host.fuz = this;
			break;
		case 3:
			host.fva = this;
			break;
		case 4:
			host.fvb = this;
			break;
		case 5:
			host.fvc = this;
			break;
		case 6:
			host.fvd = this;
			break;
		case 7:
			host.fve = this;
			break;
		case 8:
			host.fvf = this;
			break;
		case 9:
			host.fvh = this;
			break;
		case 10:
			host.fvi = this;
			break;
		case 11:
			host.fvj = this;
			break;
		case 12:
			host.fvk = this;
			break;
		case 13:
			host.fvl = this;
			break;
		case 14:
			host.fvg = this;
			break;
		}
	}

	static ElementRegistrar()
	{
		ElementRegistrar.ElementNames = new string[]
		{
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18),
			TextLineFormatCollection.b("", 18)
		};
	}
}
