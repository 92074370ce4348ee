/*
 * Builds, once when the type loads, a table from record type code to a prototype instance, one per
 * attribute on each type in sprᩮ.kml. CreateRecord hands out clones of these prototypes, or null
 * for an unregistered code.
 */
using System;
using System.Collections.Generic;
using MrRecords = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;

internal class RecordRegistry
{
	private static Dictionary<int, spr᭭> prototypes;

	private RecordRegistry()
	{
	}

	static RecordRegistry()
	{
		prototypes = new Dictionary<int, spr᭭>();
		Type[] types = sprᩮ.kml;
		int i = 0;
		for (int num = types.Length; i < num; i++)
		{
			Type type = types[i];
			Register(type);
		}
	}

	private static void Register(Type A_0)
	{
		MsoRecordTypeAttribute[] array = (MsoRecordTypeAttribute[])A_0.GetCustomAttributes(typeof(MsoRecordTypeAttribute), inherit: false);
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			MsoRecordTypeAttribute obj = array[i];
			if (obj != null)
			{
				spr᭭ value = (spr᭭)Activator.CreateInstance(A_0);
				// Dictionary.Add throws on a repeated code, which would fail the static
				// constructor.
				prototypes.Add((int)obj.ᜀ(), value);
			}
		}
	}

	[CLSCompliant(false)]
	public static spr᭭ CreateRecord(MrRecords A_0)
	{
		if (prototypes.TryGetValue((int)A_0, out var value))
		{
			// Cloning keeps callers from changing the shared prototype; on a miss TryGetValue
			// leaves value null.
			value = (spr᭭)value.Clone();
		}
		return value;
	}
}
