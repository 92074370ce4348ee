/*
 * Enumerates the BlobInfo values of the owner's m_records dictionary through an explicit
 * state-driven enumerator, and builds a default ColumnLists. Owner must be set before the first
 * MoveNext. State 0 means not started, 1 and 2 mean the dictionary enumerator is open, and -1
 * means finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal partial class RecordTable : IEnumerable<BlobInfo>, IDisposable
{
	private partial class ColumnLists
	{
		/// <summary>
		/// Passes two one-entry lists and null as the third list, with the kind left at its default
		/// value.
		/// </summary>
		private static ColumnLists CreateDefault()
		{
			List<string> list = new List<string>(1);
			List<string> list2 = new List<string>(1);
			list.Add("");
			list2.Add("");
			return new ColumnLists(default(ColumnListKind), list, null, list2);
		}
	}

	private sealed class RecordIterator : IEnumerator<BlobInfo>
	{
		private BlobInfo m_current;
		private int state;
		public RecordTable Owner;
		public BlobInfo Record;
		public Dictionary<string, BlobInfo>.ValueCollection.Enumerator ValueIterator;

		[DebuggerHidden]
		public RecordIterator(int initialState)
		{
			state = initialState;
		}

		/// <summary>
		/// State 0 opens the dictionary enumerator and state 2 resumes after a yielded record; any
		/// other state returns false. An exception thrown before completion disposes the iterator.
		/// </summary>
		bool IEnumerator.MoveNext()
		{
			bool completed = false;
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					ValueIterator = Owner.m_records.Values.GetEnumerator();
					state = 1;
					break;
				case 2:
					state = 1;
					break;
				default:
					completed = true;
					return false;
				}

				if (ValueIterator.MoveNext())
				{
					Record = ValueIterator.Current;
					m_current = Record;
					state = 2;
					completed = true;
					return true;
				}

				FinishIteration();
				completed = true;
				return false;
			}
			finally
			{
				if (!completed)
				{
					((IDisposable)this).Dispose();
				}
			}
		}

		BlobInfo IEnumerator<BlobInfo>.Current
		{
			[DebuggerHidden]
			get
			{
				return m_current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return m_current;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only states 1 and 2 hold an open dictionary enumerator, so only they release it.
		/// </summary>
		void IDisposable.Dispose()
		{
			switch (state)
			{
			case 1:
			case 2:
				FinishIteration();
				break;
			}
		}

		private void FinishIteration()
		{
			// Setting -1 first makes later MoveNext or Dispose calls do nothing.
			state = -1;
			ValueIterator.Dispose();
		}
	}
}
