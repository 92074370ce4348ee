/// <summary>
/// Holds a parser's state code, value, checksum, error log and paired primary and secondary key,
/// counter and bitmap buffers; it counts as active whenever state is nonzero.
/// </summary>
internal class ParseState
{
	private int state;
	private RecordSinkType recordSink;
	private TokenStackType tokenStack;
	private int value;
	private ChecksumType checksum;
	private ErrorLogType errorLog;
	private KeyBufferType primaryKeys;
	private CounterSetType primaryCounters;
	private BitMapType primaryBitMap;
	private KeyBufferType secondaryKeys;
	private CounterSetType secondaryCounters;
	private BitMapType secondaryBitMap;

	internal bool IsActive()
	{
		return state != 0;
	}
}
