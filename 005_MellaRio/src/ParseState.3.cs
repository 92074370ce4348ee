/*
 * Mutable parse state: start, end, line and column begin at -1 until assigned, and pending starts
 * empty.
 */
using System.Collections;

internal class ParseState
{
	internal ParseSource owner;

	internal int index;

	internal ArrayList items;

	internal ArrayList pending = new ArrayList();

	internal int start = -1;

	internal int end = -1;

	internal int line = -1;

	internal int column = -1;
}
