/*
 * Wraps an enumerator so MoveNext skips every item the predicate rejects, passing the same state
 * object to each test.
 */
using System.Collections;

internal class FilteredEnumerator : IEnumerator
{
	private readonly IEnumerator inner;

	private readonly FilteredEnumerator.FilterPredicate predicate;

	private readonly object state;

	public FilteredEnumerator(IEnumerator inner, FilteredEnumerator.FilterPredicate predicate, object state)
	{
		this.inner = inner;
		this.predicate = predicate;
		this.state = state;
	}

	public void Reset()
	{
		this.inner.Reset();
	}

	object IEnumerator.Current
	{
		get
		{
			// Valid only after MoveNext has returned true, since it reads the inner enumerator
			// directly.
			return this.inner.Current;
		}
	}

	public bool MoveNext()
	{
		while (this.inner.MoveNext())
		{
			if (this.predicate(this.inner.Current, this.state))
			{
				return true;
			}
		}
		return false;
	}

	public delegate bool FilterPredicate(object item, object state);
}
