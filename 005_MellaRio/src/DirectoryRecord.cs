/*
 * Bundles a directory entry's kind with its stream and storage nodes, set once in the constructor
 * and returned unchanged by the getter methods.
 */
using Spire.CompoundFile.XLS.Native;

internal class DirectoryRecord
{
	private StreamNode stream;

	private StorageNode storage;

	private DATADIR entryKind;

	public StreamNode Stream()
	{
		return stream;
	}

	public StorageNode Storage()
	{
		return storage;
	}

	public DATADIR EntryKind()
	{
		return entryKind;
	}

	/// <summary>
	/// Stores both node references exactly as passed, without checking either for null.
	/// </summary>
	public DirectoryRecord(DATADIR kind, StreamNode streamNode, StorageNode storageNode)
	{
		stream = streamNode;
		storage = storageNode;
		entryKind = kind;
	}
}
