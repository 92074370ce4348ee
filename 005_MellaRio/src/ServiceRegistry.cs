/*
 * Holds lazily created shared instances in static fields and converts cell values into a short
 * type code plus text. Each GetOrCreate method builds its instance on the first call and returns
 * that same instance later, whatever workbook is passed. GetSessionHandle ensures the writer
 * exists through GetOrCreateSessionStore, then attaches a read-write context to it.
 * GetOrCreateQueryBuilder goes through GetSessionHandle, so the first call to either one sets up
 * the writer.
 */
using System.IO;

internal class ServiceRegistry
{
	internal static DocumentWriter SessionStoreInstance;

	internal static ContextWrapper ContextWrapperInstance;

	internal static BindingWrapper BindingWrapperInstance;

	internal static NameLink QueryBuilderInstance;

	internal static void SerializeValue(RowCell cell, out string type, out string text)
	{
		object obj = cell.Value;
		// Number and DateTime share the "n" code with a formatted double, booleans become "1" or
		// "0", and errors go through the converter.
		switch (cell.GetValueType())
		{
		case CellValueType.Boolean:
			type = "b";
			text = (((bool)obj) ? "1" : "0");
			break;
		case CellValueType.Number:
		case CellValueType.DateTime:
			type = "n";
			text = TextUtil.FormatDouble((double)obj);
			break;
		case CellValueType.Error:
			type = "e";
			text = ErrorCodeConverter.ToErrorString((FormulaError)obj);
			break;
		// Unlisted types are tagged "str" and use ToString, and a null value gives null text.
		default:
			type = "str";
			if (obj == null)
			{
				text = null;
			}
			else
			{
				text = obj.ToString();
			}
			break;
		case CellValueType.String:
			type = "str";
			text = (string)obj;
			break;
		}
	}

	internal static WorkbookContext GetSessionHandle(Workbook2 workbook)
	{
		// The stored context is reused only when it exists and has non-null Options; otherwise a
		// new one replaces it.
		if (SessionStoreInstance != null && SessionStoreInstance.GetContext() != null && SessionStoreInstance.GetContext().Options != null)
		{
			return SessionStoreInstance.GetContext();
		}
		bool readOnly = false;
		ArchiveOptions archiveOptions = null;
		AccessMode2 accessMode = AccessMode2.ReadWrite;
		// This makes SessionStoreInstance non-null before SetContext is called on it below.
		GetOrCreateSessionStore(workbook);
		workbook.Sheets().IsCompatible();
		// archiveOptions stays null when there is no package or archive.
		if (workbook.package != null && workbook.package.Archive != null)
		{
			workbook.package.Archive.Load();
			archiveOptions = workbook.package.Archive.Options;
		}
		SessionStoreInstance.SetContext(new WorkbookContext(workbook, archiveOptions, readOnly, accessMode));
		return SessionStoreInstance.GetContext();
	}

	internal static DocumentWriter GetOrCreateSessionStore(Workbook2 workbook)
	{
		if (SessionStoreInstance == null)
		{
			DefaultWriteOptions wb = new DefaultWriteOptions();
			Stream outputStream = new MemoryStream();
			SessionStoreInstance = new DocumentWriter(workbook, outputStream, AccessMode2.ReadWrite, wb);
		}
		return SessionStoreInstance;
	}

	internal static NameLink GetOrCreateQueryBuilder(Workbook2 workbook, Worksheet4 worksheet)
	{
		if (QueryBuilderInstance == null)
		{
			// The worksheet's GetRange result is passed for both range arguments.
			QueryBuilderInstance = new NameLink(GetSessionHandle(workbook), worksheet, worksheet.GetRange(), worksheet.GetRange());
		}
		return QueryBuilderInstance;
	}

	internal static BindingWrapper GetOrCreateBindingWrapper(Workbook2 workbook, Worksheet4 worksheet)
	{
		if (BindingWrapperInstance == null)
		{
			// The wrapper gets its own new ContextWrapper, not ContextWrapperInstance.
			BindingWrapperInstance = new BindingWrapper(new ContextWrapper(workbook), worksheet);
		}
		return BindingWrapperInstance;
	}

	internal static ContextWrapper GetOrCreateContextWrapper(Workbook2 workbook)
	{
		if (ContextWrapperInstance == null)
		{
			ContextWrapperInstance = new ContextWrapper(workbook);
		}
		return ContextWrapperInstance;
	}
}
