/*
 * Implements the standard dispose pattern; explicit disposal frees both held resources, while
 * finalization only sets isClosed.
 */
using System;

internal partial class ExponentFormatter : IDisposable
{
	~ExponentFormatter()
	{
		Dispose2(false);
	}

	public void Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	public void DisposeNow()
	{
		Dispose();
	}

	protected virtual void Dispose2(bool disposing)
	{
		// Repeat calls return here, so resources are disposed only once.
		if (isClosed)
		{
			return;
		}
		if (disposing)
		{
			if (bitmapSurface != null)
			{
				bitmapSurface.Dispose();
			}
			if (bufferedResource != null)
			{
				bufferedResource.Dispose();
			}
		}
		isClosed = true;
	}
}
