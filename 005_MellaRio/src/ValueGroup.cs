/*
 * A bucket: one value and the ids of every entry that added it.
 */
using System.Collections;

internal partial class ValueGroup
{
	internal object Value;

	internal ArrayList Ids = new ArrayList();
}
