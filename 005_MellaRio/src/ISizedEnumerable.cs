/*
 * Non-generic enumerable that also reports an int size.
 */
using System.Collections;
using System.Runtime.CompilerServices;

internal interface ISizedEnumerable : IEnumerable
{
	[SpecialName]
	int GetSize();
}
