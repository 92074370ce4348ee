/// <summary>
/// Packet holding head and tail values, followed by Size times four zero bytes. Tail is stored one
/// higher so that 0 means none: setting 65535 stores 0, and reading it back gives 65535. Each Write
/// call adds Size*4 to the length, which starts at 16, so Size 3 gives 28.
/// </summary>
internal class WindowState : PacketBase
{
	private int reserved;
	private int head;
	private int tail;
	private int size;
	internal WindowState(BlockKind3 kind)
	{
		reserved = 0;
		fyz((short)523);
		head = 0;
		tail = 0;
		fyq = kind;
		fyv(16);
	}
	internal ushort Head
	{
		get => (ushort)head;
		set
		{
			head = value;
		}
	}
	internal ushort Tail
	{
		get
		{
			if (tail == 0)
			{
				return ushort.MaxValue;
			}
			return (ushort)(tail - 1);
		}
		set
		{
			if (value == 65535)
			{
				tail = 0;
				return;
			}
			tail = value + 1;
		}
	}
	internal int Size
	{
		get => size;
		set
		{
			size = value;
		}
	}
	internal override void Write(ByteSink sink)
	{
		fyv((short)(fyu() + size * 4));
		sink.abrc(fyy());
		sink.abrc(fyu());
		sink.abrc(reserved);
		sink.abrc(head);
		sink.abrc(tail);
		sink.abrc(reserved);
		if (Size != 0)
		{
			fyr = new byte[size * 4];
			sink.abrc(fyr);
		}
	}
}
