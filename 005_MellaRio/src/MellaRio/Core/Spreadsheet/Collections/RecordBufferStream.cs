/*
 * Keeps written bytes in one growable array and serves them back through the Stream read, write
 * and seek members. Content occupies _buffer from _origin to _length, with _position as the
 * cursor, and any growth goes through EnsureCapacity. StartNewSegment empties the content but
 * keeps the array, adding the old length to _segmentStart so that the Position getter keeps
 * counting across segments. Close only sets a flag: members that check it then throw IOException,
 * while GetBuffer and ToArray still work.
 */
using System;
using System.IO;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class RecordBufferStream : Stream
	{
		/// <summary>
		/// Total length of earlier segments; the Position getter adds it so positions keep growing
		/// across StartNewSegment calls.
		/// </summary>
		private long _segmentStart;

		private byte[] _buffer;

		/// <summary>
		/// _position and _length are indices into _buffer, and logical offsets subtract _origin;
		/// every assignment in this class sets _origin to 0.
		/// </summary>
		private int _origin;

		private int _capacity;

		private int _position;

		private int _length;

		/// <summary>
		/// The constructor sets _expandable, _writable and _exposable to true; they gate growth,
		/// writing and GetBuffer respectively.
		/// </summary>
		private bool _expandable;

		private bool _writable;

		private bool _exposable;

		private bool _isClosed;

		public RecordBufferStream()
			: this(0)
		{
		}

		/// <summary>
		/// A_0 is the initial capacity; zero gives an empty array that the first write replaces
		/// with a 256-byte one.
		/// </summary>
		public RecordBufferStream(int A_0)
		{
			if (A_0 < 0)
			{
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Żऩୱ౳복⾷₹❻⑽㙾㔀g䅂搄搆㥈", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Żऩୱ౳복⾷₹❻⑽㙾㔀g䅂搄搆㥈", 17));
			}
			_buffer = new byte[A_0];
			_origin = 0;
			_capacity = A_0;
			_position = 0;
			_length = 0;
			_expandable = true;
			_writable = true;
			_exposable = true;
			_isClosed = false;
		}

		/// <summary>
		/// Only the flag changes and the buffer is kept, so GetBuffer and ToArray still return the
		/// data after closing.
		/// </summary>
		public override void Close()
		{
			_isClosed = true;
		}

		public override void Flush()
		{
		}

		/// <summary>
		/// Returns the live array, not a copy: it includes unused capacity past Length, and writes
		/// through it change the stream's content.
		/// </summary>
		public virtual byte[] GetBuffer()
		{
			if (_exposable)
			{
				return _buffer;
			}
			throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Żऩୱ౳복⾷₹❻⑽㙾ཀà仒﨔", 10));
		}

		private void EnsureNotClosed()
		{
			if (_isClosed)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Dž", 5));
			}
		}

		private void EnsureWriteable()
		{
			EnsureNotClosed();
			if (!_writable)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Żऩୱ౳복⾷₹❻⑽㙾㔀Ǥ䅂搄搆㥈", 6));
			}
		}

		/// <summary>
		/// The new size is the largest of the needed size, 256 and twice the current capacity; for
		/// example, capacity 300 needing 301 gives 600, capacity 0 needing 10 gives 256, and
		/// capacity 300 needing 1000 gives 1000.
		/// </summary>
		private void EnsureCapacity(int A_0)
		{
			if (!_expandable)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DžƠ", 10));
			}
			A_0 -= _origin;
			if (A_0 < 256)
			{
				A_0 = 256;
			}
			if (A_0 < (_capacity - _origin) * 2)
			{
				A_0 = (_capacity - _origin) * 2;
			}
			// Only content bytes are copied, so everything past _length in the new array is zero,
			// and Write and SetLength rely on that in place of clearing.
			byte[] array = new byte[A_0];
			if (_length > _origin)
			{
				Array.Copy(_buffer, _origin, array, 0, _length - _origin);
			}
			_buffer = array;
			_capacity = A_0;
			_position -= _origin;
			_length -= _origin;
			_origin = 0;
		}

		/// <summary>
		/// Copies at most the remaining bytes; at or past the end, or with a negative count, it
		/// returns 0 and leaves the cursor where it is.
		/// </summary>
		public override int Read(byte[] A_0, int A_1, int A_2)
		{
			EnsureNotClosed();
			int num = _length - _position;
			if (num > A_2)
			{
				num = A_2;
			}
			if (num <= 0)
			{
				return 0;
			}
			Array.Copy(_buffer, _position, A_0, A_1, num);
			_position += num;
			return num;
		}

		public override int ReadByte()
		{
			if (_isClosed)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ȦƤࢦନ౪産Ⲭ➮⑰㙲㕴㝶㡸㵺", 12));
			}
			// The cursor can sit past _length after a seek, so >= is needed to report end of
			// stream as -1.
			if (_position >= _length)
			{
				return -1;
			}
			byte[] array = _buffer;
			int num = _position;
			_position = num + 1;
			return array[num];
		}

		/// <summary>
		/// Offsets count from the content start, the cursor or the content end; results before
		/// _origin are refused, but results past the end are allowed and leave a gap that a later
		/// write fills with zeros.
		/// </summary>
		public override long Seek(long A_0, SeekOrigin A_1)
		{
			EnsureNotClosed();
			if (A_0 > 2147483647L)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŌ", 13));
			}
			switch (A_1)
			{
			case SeekOrigin.Begin:
				if (A_0 < 0)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŅؕ௝ᡟ", 13));
				}
				try
				{
					_position = _origin + (int)A_0;
				}
				catch (OverflowException)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÎÏږ౨ᡢ", 13));
				}
				break;
			case SeekOrigin.Current:
				if (A_0 + _position < _origin)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŅؕ௝ᡟ", 13));
				}
				try
				{
					_position += (int)A_0;
				}
				catch (OverflowException)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŅؕ௝ᡟ", 13));
				}
				break;
			case SeekOrigin.End:
				if (A_0 + _length < _origin)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŅؕ௝ᡟ", 13));
				}
				try
				{
					_position = _length + (int)A_0;
				}
				catch (OverflowException)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŅؕ௝ᡟ", 13));
				}
				break;
			default:
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ãŖ౬ᠮΰמۼ࣮थ।", 13));
			}
			return _position;
		}

		public override void SetLength(long A_0)
		{
			EnsureWriteable();
			if (A_0 < 0)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("çŅڥ౭ः", 6));
			}
			// Bounding A_0 this way keeps the int sum _origin + A_0 from overflowing.
			if (A_0 > 2147483647 - _origin)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("åŅہ౻ऩयॽⁱⵣ", 6));
			}
			int num = _origin + (int)A_0;
			if (num > _capacity)
			{
				EnsureCapacity(num);
			}
			else if (num > _length)
			{
				Array.Clear(_buffer, _length, num - _length);
			}
			_length = num;
			// After shrinking, a cursor past the new end is pulled back to it.
			if (_position > num)
			{
				_position = num;
			}
		}

		/// <summary>
		/// Returns a new array holding only the content bytes; an empty stream gives a zero-length
		/// array.
		/// </summary>
		public virtual byte[] ToArray()
		{
			byte[] array = new byte[_length - _origin];
			if (_length > _origin)
			{
				Array.Copy(_buffer, _origin, array, 0, _length - _origin);
			}
			return array;
		}

		public override void Write(byte[] A_0, int A_1, int A_2)
		{
			EnsureWriteable();
			// If _position + A_2 overflows int it wraps negative, and the write is refused.
			int num = _position + A_2;
			if (num >= 0)
			{
				if (num > _length)
				{
					if (num > _capacity)
					{
						EnsureCapacity(num);
					}
					else if (_position > _length)
					{
						Array.Clear(_buffer, _length, _position - _length);
					}
					_length = num;
				}
				Array.Copy(A_0, A_1, _buffer, _position, A_2);
				_position = num;
				return;
			}
			throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u007fŜࡡѩݷᩫ῭ⵯₑ━❙⤛⪝⨟ⴡ㐣㜥䄧愩倫䰭", 17));
		}

		public override void WriteByte(byte A_0)
		{
			EnsureWriteable();
			if (_position == int.MaxValue)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u007fŕ", 7));
			}
			if (_position >= _capacity)
			{
				EnsureCapacity(_position + 1);
			}
			if (_position >= _length)
			{
				if (_position > _length)
				{
					Array.Clear(_buffer, _length, _position - _length);
				}
				_length = _position + 1;
			}
			_buffer[_position++] = A_0;
		}

		/// <summary>
		/// Writes the content from _origin to _length in one call, and the cursor does not move.
		/// </summary>
		public virtual void WriteTo(Stream A_0)
		{
			EnsureNotClosed();
			if (A_0 == null)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("åŅہ౻ऩयॽⁱⵣ", 5));
			}
			A_0.Write(_buffer, _origin, _length - _origin);
		}

		public override bool CanRead
		{
			get
			{
				return !_isClosed;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return !_isClosed;
			}
		}

		public override bool CanWrite
		{
			get
			{
				if (_writable)
				{
					return !_isClosed;
				}
				return false;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int GetCapacity()
		{
			EnsureNotClosed();
			return _capacity - _origin;
		}

		/// <summary>
		/// An equal value returns early, and a value below the content length throws, which covers
		/// every negative value; zero drops the array and resets all indices, and it gets that far
		/// only when the stream is empty.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetCapacity(int A_0)
		{
			EnsureNotClosed();
			if (A_0 == _capacity)
			{
				return;
			}
			if (!_expandable)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿŝக౟ᡡșͻ׽पૡଣ౥๧ᠩᤫᨭ⌯", 18));
			}
			if (A_0 < _length)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("®ŖऀుᡀȾɻ˽横ڑݧந", 18));
			}
			if (A_0 > 0)
			{
				byte[] array = new byte[A_0];
				if (_buffer != null)
				{
					Array.Copy(_buffer, _origin, array, 0, _length - _origin);
				}
				_buffer = array;
				_position -= _origin;
				_length -= _origin;
				_origin = 0;
			}
			else
			{
				_buffer = null;
				_position = 0;
				_length = 0;
				_origin = 0;
			}
			_capacity = A_0;
		}

		/// <summary>
		/// Length must be read before the resets, and it throws if the stream is closed; the array
		/// and capacity are kept. Example: 100 bytes written, then StartNewSegment and 20 more
		/// bytes give Length 20 and Position 120.
		/// </summary>
		public void StartNewSegment()
		{
			_segmentStart += Length;
			_origin = 0;
			_position = 0;
			_length = 0;
		}

		public override long Length
		{
			get
			{
				EnsureNotClosed();
				return _length - _origin;
			}
		}

		/// <summary>
		/// The getter reports the total of earlier segments plus the cursor within the current one.
		/// </summary>
		public override long Position
		{
			get
			{
				EnsureNotClosed();
				return _segmentStart + _position - _origin;
			}
			set
			{
				EnsureNotClosed();
				if (value < 0)
				{
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Žŉॻ౭؁ॏ⁑㝓㩕㵗㱙⽛", 12));
				}
				if (value <= 2147483647L)
				{
					try
					{
						_position = _origin + (int)value;
						return;
					}
					catch (OverflowException)
					{
						throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Žŉॻ౭؁ॏ⁑㝓㩕㵗㱙⽛", 12));
					}
				}
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Žŉॻ౭؁ॏ⁑㝓㩕㵗㱙⽛", 12));
			}
		}
	}
}
