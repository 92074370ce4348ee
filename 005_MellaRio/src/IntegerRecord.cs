/*
 * Kind-168 record. WriteIndex sets the payload, putting the cursor's index in bytes 0–3 and 1 in
 * byte 4 when the cursor is active.
 */
using System;

internal class IntegerRecord : SerializableRecord
	{
		internal IntegerRecord()
		{
			this.Kind = 168;
		}

		internal void WriteIndex(CellCursor cursor)
		{
			this.Payload = new byte[8];
			Array.Copy(BitConverter.GetBytes(cursor.Index()), 0, this.Payload, 0, 4);
			if (cursor.IsActive())
			{
				this.Payload[4] = 1;
			}
		}

	} 
