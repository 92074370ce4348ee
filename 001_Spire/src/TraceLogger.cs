/*
 * Provides one lazily created, lock-guarded logger that appends messages to a file once SetLogPath
 * enables it, until ClearPendingFlag turns it off.
 */
using System;
using System.IO;

internal class TraceLogger
{
	private TraceLogger()
	{
	}

	public void MaxWrites( ulong maximumNow )
	{
		lock( syncRoot )
		{
			maxWrites = maximumNow;
		}
	}

	public static TraceLogger Instance()
	{
		lock( syncRoot )
		{
			if( instance == null )
				{
					instance = new TraceLogger();
				}

			return instance;
		}
	}

	public void SetLogPath( string txt )
	{
		lock( syncRoot )
		{
			logPath = txt;
			enabled = true;
		}
	}

	public void WriteMessage( string message )
	{
		try
		{
			lock( syncRoot )
			{
				// Writes stop after maxWrites (100 by default) files have been opened; the count
				// is never reset, not even by SetLogPath.
				if( enabled && logPath != null && logPath.Length > 0 )
				if( writeCount < maxWrites )
					{
						using( var streamWriter = File.AppendText( logPath ) )
						{
							++writeCount;
							streamWriter.Write( message );
						}
					}
			}
		} catch( Exception ex )
		{
			// I/O errors are handed to GraphicsUtils.LogException instead of reaching the caller.
			GraphicsUtils.LogException( ex );
		}
	}

	public void ClearPendingFlag()
	{
		lock( syncRoot )
		{
			enabled = false;
		}
	}

	static TraceLogger()
	{
		syncRoot = new object();

		instance = null;
	}

	private ulong writeCount;

	private bool enabled;

	private static object syncRoot;

	private static TraceLogger instance;

	private ulong maxWrites = 100ul;

	private string logPath = string.Empty;
}
