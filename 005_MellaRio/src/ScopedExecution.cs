/// <summary>
/// Runs a PackageFileOpener with the settings' IsBusy flag raised, then clears it and flushes the
/// owner's events even if opening throws.
/// </summary>
internal class ScopedExecution
{
 internal static void ExecuteScoped(EvaluationContext context)
 {
  context.GetSettings().IsBusy = true;
  try
  {
   PackageFileOpener a = new PackageFileOpener(context);
   a.Open();
  }
  finally
  {
   context.GetSettings().IsBusy = false;
   context.Owner.Events.Flush();
  }
 }
}
