/*
 * Builds the fixed LayoutFactory presets and enumerates the archive entries held in the owner's
 * entries dictionary. The enumerator is a small state machine: state 0 fetches the dictionary's
 * value enumerator on the first MoveNext, state 2 marks an entry just returned, and state -1 means
 * finished. Current holds an entry only after MoveNext has returned true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal partial class RecordCollection4 : IEnumerable<ArchiveEntry>, IDisposable
{
	private partial class LayoutFactory
	{
		private static LayoutFactory CreateFull()
		{
			List<string> list = new List<string>(3);
			List<string> list2 = new List<string>(3);
			// Only the first list is filled, with thirteen entries; list2 and list3 reach the
			// constructor empty.
			List<string> list3 = new List<string>(7);
			list.Add("tic tacs");
			list.Add("justck ");
			list.Add("ckicken ");
			list.Add("banan");
			list.Add("fish");
			list.Add("chocolate-dip");
			list.Add("cookies");
			list.Add("cheetos");
			list.Add("soda");
			list.Add("crick ");
			list.Add("milkia");
			list.Add("lettk");
			list.Add("noodlses");
			return new LayoutFactory(LayoutKind.Full, list, list2, list3);
		}

		private static LayoutFactory CreateSimple()
		{
			List<string> names = new List<string>(1)
			{
				"amen;men"
			};
			List<string> item = new List<string>(1)
			{
				"amenn;mena"
			};
			// The second list is passed as null here, whereas CreateFull passes an empty list.
			return new LayoutFactory(LayoutKind.Simple, names, null, item);
		}
	}

	private sealed class RecordEnumerator : IEnumerator<ArchiveEntry>, IEnumerator, IDisposable
	{
		private ArchiveEntry current;

		private int state;

		public RecordCollection4 owner;

		public ArchiveEntry currentItem;

		public Dictionary<string, ArchiveEntry>.ValueCollection.Enumerator valueEnumerator;

		bool IEnumerator.MoveNext()
		{
			bool completed = false;
			// If anything throws before completed is set, the finally block disposes this
			// enumerator so the dictionary enumerator is released.
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					valueEnumerator = owner.entries.Values.GetEnumerator();
					state = 1;
					break;
				case 2:
					state = 1;
					break;
				// Any state other than 0 or 2, including -1 after completion, returns false
				// without touching the dictionary.
				default:
					completed = true;
					return false;
				}
				if (valueEnumerator.MoveNext())
				{
					currentItem = valueEnumerator.Current;
					current = currentItem;
					state = 2;
					completed = true;
					return true;
				}
				ReleaseEnumerator();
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

		ArchiveEntry IEnumerator<ArchiveEntry>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		void IDisposable.Dispose()
		{
			// Only states 1 and 2 hold a live dictionary enumerator, so disposing before the first
			// MoveNext or after completion does nothing.
			if (state == 1 || state == 2)
			{
				ReleaseEnumerator();
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public RecordEnumerator(int initialState)
		{
			state = initialState;
		}

		private void ReleaseEnumerator()
		{
			// Setting -1 first makes any later MoveNext or Dispose a no-op.
			state = -1;
			valueEnumerator.Dispose();
		}
	}
}
