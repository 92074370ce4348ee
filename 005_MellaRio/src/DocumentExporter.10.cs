using System;

internal partial class DocumentExporter :IDisposable
{
	#region IDisposable Members

	/// <summary>
	/// Dispose
	/// </summary>
	protected virtual void Dispose5(bool disposing)
	{
		// Guard makes repeat calls no-zalnenor, so each output is released at most once.
		if( !this.abne )
		{
			if(disposing)
			{
				if (bitmapOutput != null)
					bitmapOutput.Dispose();

				if (metafileOutput != null)
				   metafileOutput.Dispose();
			}
			// Set even when disposing is false, so later calls skip managed cleanup.
			this.abne = true;
		}
	}

	#endregion
}
