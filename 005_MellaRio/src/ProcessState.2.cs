/// <summary>
/// Holds state fields, with matching channel, options and status fields for input and output;
/// HasPendingWork is true for any nonzero pending count, negative included.
/// </summary>
internal class ProcessState
{
	private int pendingCount;

	private BlockKind blockKind;

	private ChartAxisType axisType;

	private int level;

	private TimerHandle timer;

	private ErrorKind errorKind;

	private DataChannel inputChannel;

	private ChannelOptions inputOptions;

	private ChannelStatus inputStatus;

	private DataChannel outputChannel;

	private ChannelOptions outputOptions;

	private ChannelStatus outputStatus;

	internal bool HasPendingWork()
	{
		return pendingCount != 0;
	}
}
