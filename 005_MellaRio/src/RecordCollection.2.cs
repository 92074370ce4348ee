/*
 * Lets callers walk the PartInfo values of a RecordCollection's m_Records dictionary one at a
 * time, and supplies a default factory. RecordEnumerator is a state machine: MoveNext opens the
 * dictionary's value enumerator on the first call and releases it at the end, on an exception or
 * on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal partial class RecordCollection : IEnumerable<PartInfo>, IDisposable
{
	private partial class RecordCollectionFactory
	{
		/// <summary>
		/// Each list holds exactly one empty string; the third factory argument is null.
		/// </summary>
		private static RecordCollectionFactory CreateDefault()
		{
			List<string> first = new List<string>(1);
			List<string> second = new List<string>(1);
			first.Add("");
			second.Add("");
			return new RecordCollectionFactory(default(RecordKind), first, null, second);
		}
	}

	private sealed class RecordEnumerator : IEnumerator<PartInfo>
	{
		private PartInfo m_Current;

		/// <summary>
		/// 0 means not started, 1 running, 2 holding a current value, and -1 finished.
		/// </summary>
		private int m_State;

		/// <summary>
		/// Must be set before the first MoveNext, which reads Owner.m_Records.
		/// </summary>
		public RecordCollection Owner;

		public PartInfo CurrentRecord;

		public Dictionary<string, PartInfo>.ValueCollection.Enumerator ValueEnumerator;

		PartInfo IEnumerator<PartInfo>.Current
		{
			[DebuggerHidden]
			get { return m_Current; }
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get { return m_Current; }
		}

		[DebuggerHidden]
		public RecordEnumerator(int A_0)
		{
			m_State = A_0;
		}

		bool IEnumerator.MoveNext()
		{
			try
			{
				switch (m_State)
				{
				case 0:
					m_State = -1;
					ValueEnumerator = Owner.m_Records.Values.GetEnumerator();
					m_State = 1;
					break;
				case 2:
					m_State = 1;
					break;
				default:
					return false;
				}
				if (ValueEnumerator.MoveNext())
				{
					CurrentRecord = ValueEnumerator.Current;
					m_Current = CurrentRecord;
					m_State = 2;
					return true;
				}
				DisposeEnumerator();
				return false;
			}
			catch
			{
				((IDisposable)this).Dispose();
				throw;
			}
		}

		void IDisposable.Dispose()
		{
			// Only states 1 and 2 hold an open enumerator, so a second Dispose does nothing.
			switch (m_State)
			{
			case 1:
			case 2:
				DisposeEnumerator();
				break;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		private void DisposeEnumerator()
		{
			m_State = -1;
			ValueEnumerator.Dispose();
		}
	}
}
