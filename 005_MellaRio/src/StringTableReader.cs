/*
 * Reads records until record 629 and adds each 632 string to a list in arrival order. Each 635
 * record finds a cell and gives it a string by index, and each 637 record is applied to the most
 * recent such cell. Any other record is skipped by its length. The list is kept across ReadStrings
 * calls on the same instance.
 */
using System;
using System.Collections;

internal class StringTableReader
{
	private ServerContext context;

	private WorkbookContext workbookContext;

	private WorkbookContext2 workbookContext2;

	private Resource resource;

	private int recordType;

	private byte[] data;

	private int length;

	private ArrayList strings;

	private ReaderOptions options;

	private WorksheetRecord worksheet;

	internal StringTableReader(ServerContext serverContext)
	{
		context = serverContext;
		workbookContext = serverContext.hoo;
		workbookContext2 = serverContext.hop;
		strings = new ArrayList();
	}

	internal void ReadStrings(ReaderOptions readerOptions, Resource source)
	{
		resource = source;
		options = readerOptions;
		worksheet = readerOptions.htp;
		CellEntry3 cell = null;
		while (true)
		{
			recordType = resource.ueq();
			int type = recordType;
			if (type == 629)
			{
				resource.ueq(1L);
				return;
			}
			if (type == 632)
			{
				data = context.hos(resource);
				string text = ByteWriter.atyr(data, 0);
				strings.Add(text);
				continue;
			}
			switch (type)
			{
			case 635:
			{
				data = context.hos(resource);
				int index = BitConverter.ToInt32(data, 4);
				CellRange4 range = ByteWriter.atyo(data, 4);
				int column = worksheet.GetColumns().nup(range.adcy, range.adda);
				cell = worksheet.GetColumns().nun(column);
				// An index outside the list, such as 5 when only 3 strings were read, leaves the
				// cell unchanged.
				if (index < strings.Count && index >= 0)
				{
					cell.sya((string)strings[index]);
				}
				break;
			}
			case 637:
				data = context.hos(resource);
				ByteWriter.atyn(workbookContext.aemy(), workbookContext2.axgw(), cell.syc(), data, 0);
				break;
			// Unknown records are skipped by reading their length and advancing the resource past
			// it.
			default:
				length = resource.uer();
				resource.ueq(length);
				break;
			}
		}
	}
}
