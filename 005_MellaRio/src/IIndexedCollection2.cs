/*
 * Sized enumerable whose Document entries are fetched by integer position through GetEntry.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal interface IIndexedCollection2 : IEnumerable, ISizedEnumerable
{
	[SpecialName]
	Document GetEntry(int index);
}
