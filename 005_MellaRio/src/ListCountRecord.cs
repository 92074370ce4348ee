/*
 * Kind-394 record whose 8-byte payload holds the sheet's item count twice, in bytes 0–3 and 4–7.
 */
using System;

internal class ListCountRecord : SerializableRecord
	{
		internal ListCountRecord(Worksheet2 sheet)
		{
			this.Kind = 394;
			this.Payload = new byte[8];
			Array.Copy(BitConverter.GetBytes(sheet.GetItems().Count), 0, this.Payload, 0, 4);
			Array.Copy(BitConverter.GetBytes(sheet.GetItems().Count), 0, this.Payload, 4, 4);
		}
	} 
