/*
 * Pairs one key with the indices BoundedStore filed under it.
 */
using System.Collections;

internal partial class ValueGroup
{
	internal object Key;

	internal ArrayList Values = new ArrayList();
}
