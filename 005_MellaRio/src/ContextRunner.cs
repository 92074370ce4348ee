/// <summary>
/// Renders a workbook with IsRendering set; the finally block resets the flag and clears the cache
/// even on failure.
/// </summary>
internal class ContextRunner
{
	internal static void RunWithGuard(Workbook3 workbook)
	{
		workbook.GetSettings().IsRendering = true;
		try
		{
			SheetRenderer renderer = new SheetRenderer(workbook);
			renderer.Render();
		}
		finally
		{
			workbook.GetSettings().IsRendering = false;
			workbook.Application.Cache.Clear();
		}
	}
}
