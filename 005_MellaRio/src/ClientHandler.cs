/*
 * Reads records from the resolver's stream until the code 0x1c0 comes up, and sends each 0x1bf
 * record to ReadAccessFlags. For every other code it passes the record length to upm. Fields carry
 * the current stream, code and data between the two methods.
 */
using System;

class ClientHandler
{
    EvaluationContext evaluationContext;
    PackageLoader packageLoader;
    RecordStream3 recordStream;
    WorkbookContext workbookContext;
    PathResolver pathResolver;
    RecordTable2 recordTable;
    int recordCode;
	byte[] recordData;
	int recordLength;

    internal ClientHandler(PackageLoader loader)
	{
        packageLoader = loader;
        evaluationContext = loader.workbookContext;
        recordTable = loader.partTable;
	}

	#region public functions

    internal void Process(PathResolver resolver, RecordStream3 stream)
	{
        recordStream = stream;
        pathResolver = resolver;
        workbookContext = resolver.RootDirectory;
        while (true)
		{
            // The loop has no exit except 0x1c0, which passes a fixed 1 to upm and returns instead
            // of reading a length with upk.
            recordCode = recordStream.upj();
            int code = recordCode;
            if (code == 0x1bf)
            {
                ReadAccessFlags();
                continue;
            }
            if (code == 0x1c0)
            {
                recordStream.upm(1L);
                return;
            }
            recordLength = recordStream.upk();
            recordStream.upm((long)recordLength);
        }
	}

	#endregion

	#region private functions

    private void ReadAccessFlags()
	{
        recordData = packageLoader.ReadByteArray(recordStream);
        AccessFlags flags = new AccessFlags();
        workbookContext.lnn().qiw(flags);
        // Bit 0x20 of the record's first four bytes sets aack and bit 0x800 sets aacl; for
        // example, 0x820 sets both.
        int value = BitConverter.ToInt32(recordData, 0);
        flags.aack = (value & 0x20) != 0;
        flags.aacl = (value & 0x800) != 0;
	}
	
	#endregion
}
