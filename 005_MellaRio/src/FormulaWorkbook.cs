/*
 * Ties a set of calculation sheets to one shared FormulaEngine and keeps a case-insensitive index
 * from sheet name to position. Both constructors wrap the sheets in a CalcSheetList, register
 * every sheet with the engine through InitializeEngine, and then pass a name table to
 * engine.caj.avnq. Load and Save use a line-based text layout: a version line, the sheet count,
 * the name count, tab-separated name and value lines, and then each sheet's own block.
 * GetObjectData and the protected constructor carry the same sheets and names through .NET
 * serialization under the keys "Sheets" and "Names".
 */
using MellaRio.Calculation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

[Serializable]
internal class FormulaWorkbook : ISerializable
{
	private CalcSheetList sheets;

	private FormulaEngine engine;

	/// <summary>
	/// Maps lower-cased sheet names to zero-based positions; filled by InitializeEngine and read by
	/// GetSheetIndex.
	/// </summary>
	internal Hashtable nameIndex;

	private int fileVersion;

	/// <summary>
	/// Stays -1 for a workbook with no sheets, because InitializeEngine returns before assigning
	/// it.
	/// </summary>
	internal int engineId = -1;

	public CalcSheetList Sheets
	{
		get
		{
			return this.sheets;
		}
		set
		{
			this.sheets = value;
		}
	}

	public FormulaEngine Engine
	{
		get
		{
			return this.engine;
		}
		set
		{
			// Takes effect only while no engine exists, so once InitializeEngine has created one,
			// later assignments are ignored.
			if (this.engine == null)
			{
				this.engine = value;
			}
		}
	}

	public int SheetCount
	{
		get
		{
			return this.sheets.Count;
		}
	}

	public CalcSheet this[string name]
	{
		get
		{
			return this.sheets[this.GetSheetIndex(name)];
		}
		set
		{
			// Does not replace the stored sheet; only the anad field is copied into the sheet
			// already at that position.
			this.sheets[this.GetSheetIndex(name)].anad = value.anad;
		}
	}

	public CalcSheet this[int index]
	{
		get
		{
			return this.sheets[index];
		}
		set
		{
			this.sheets[index].anad = value.anad;
		}
	}

	public FormulaWorkbook(CalcSheet[] sheetArray, Dictionary<string, string> names)
	{
		this.sheets = new CalcSheetList(sheetArray, this);
		int num = this.sheets.Count;
		this.nameIndex = new Hashtable();
		this.InitializeEngine(num);
		// The name table is passed only when sheets exist, because the engine is created only in
		// that case.
		if (num > 0)
		{
			Hashtable hashtable = new Hashtable();
			if (names != null)
			{
				foreach (string text in names.Keys)
				{
					// Keys are upper-cased, so two names that differ only in case make
					// Hashtable.Add throw.
					hashtable.Add(text.ToUpper(CultureInfo.InvariantCulture), names[text]);
				}
			}
			this.engine.caj.avnq(hashtable);
		}
	}

	protected FormulaWorkbook(SerializationInfo info, StreamingContext context)
	{
		this.sheets = new CalcSheetList((CalcSheet[])info.GetValue("Sheets", typeof(CalcSheet[])), this);
		Hashtable names = (Hashtable)info.GetValue("Names", typeof(Hashtable));
		int num = this.sheets.Count;
		this.nameIndex = new Hashtable();
		this.InitializeEngine(num);
		// The deserialized name table is passed on as stored, without upper-casing its keys.
		this.engine.caj.avnq(names);
	}

	private void InitializeEngine(int count)
	{
		// Runs before the count check, so it is called even for an empty workbook.
		FormulaEngine.cal();
		if (count <= 0)
		{
			return;
		}
		this.engine = new FormulaEngine(this.sheets[0]);
		this.engine.caj.avoq(true);
		this.engineId = FormulaEngine.cak();
		for (int j = 0; j < count; j++)
		{
			string text = this.sheets[j].anaq();
			this.engine.caj.avnq(text, this.sheets[j], this.engineId);
			// Duplicate sheet names make Add throw. ToLower here matches the ToLower in
			// GetSheetIndex.
			this.nameIndex.Add(text.ToLower(), j);
			// Every sheet gets a reference to the one shared engine.
			this.sheets[j].anaf = this.engine;
		}
	}

	public static FormulaWorkbook Load(string path)
	{
		FormulaWorkbook result = null;
		try
		{
			using (StreamReader streamReader = new StreamReader(path))
			{
				string text = streamReader.ReadLine();
				// The version line is parsed only to check that it is an integer, and its value is
				// discarded.
				int.Parse(text);
				text = streamReader.ReadLine();
				int sheetCount = int.Parse(text);
				text = streamReader.ReadLine();
				int nameCount = int.Parse(text);
				Dictionary<string, string> dictionary = new Dictionary<string, string>(nameCount);
				for (int j = 0; j < nameCount; j++)
				{
					text = streamReader.ReadLine();
					char[] separator = new char[]
					{
						'\t'
					};
					string[] parts = text.Split(separator);
					// A name line without a tab throws on parts[1], and a repeated name throws on
					// Add; either way the catch block runs and Load returns null.
					dictionary.Add(parts[0], parts[1]);
				}
				CalcSheet[] array = new CalcSheet[sheetCount];
				for (int num = 0; num < sheetCount; num++)
				{
					array[num] = CalcSheet.__n5feceb66ffc86f38d952786c(streamReader);
				}
				streamReader.Close();
				result = new FormulaWorkbook(array, dictionary);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
		return result;
	}

	public void Save(string path)
	{
		try
		{
			using (StreamWriter streamWriter = new StreamWriter(path))
			{
				streamWriter.WriteLine(this.fileVersion);
				int count = this.sheets.Count;
				streamWriter.WriteLine(count);
				streamWriter.WriteLine(this.Engine.caj.avor().Count);
				foreach (string key in this.Engine.caj.avor().Keys)
				{
					streamWriter.Write(key);
					streamWriter.Write('\t');
					// Load splits each line on tabs and reads the next line as a new entry, so
					// keys must contain no tab and values no line break to round-trip.
					streamWriter.WriteLine(this.Engine.caj.avor()[key]);
				}
				for (int i = 0; i < count; i++)
				{
					this.sheets[i].__n5feceb66ffc86f38d952786c(streamWriter);
				}
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e);
		}
	}

	public void RemoveSheetReferences(CalcSheet sheet)
	{
		// For example, a sheet at position 2 gives "[2]". The closing bracket keeps "[1]" from
		// also matching keys that begin with "[10]".
		string prefix = string.Format("[{0}]", this.GetSheetIndex(sheet.anaq()));
		// Keys are collected first because removing entries from a Hashtable while enumerating its
		// Keys throws.
		List<string> list = new List<string>();
		foreach (string text in this.Engine.caj.avog().Keys)
		{
			if (text.StartsWith(prefix))
			{
				list.Add(text);
			}
		}
		foreach (string key in list)
		{
			this.Engine.caj.avog().Remove(key);
			// The avob and avnv scans run inside the loop over matching avog keys, so they are
			// skipped entirely when avog has no key with the prefix.
			List<string> list2 = new List<string>();
			foreach (string text in this.Engine.caj.avob().Keys)
			{
				if (text.StartsWith(prefix))
				{
					list2.Add(text);
				}
			}
			foreach (string text in list2)
			{
				this.Engine.caj.avob().Remove(text);
			}
			list2.Clear();
			foreach (string text in this.Engine.caj.avnv().Keys)
			{
				if (text.StartsWith(prefix))
				{
					list2.Add(text);
				}
			}
			foreach (string text in list2)
			{
				this.Engine.caj.avnv().Remove(text);
			}
		}
	}

	public virtual void RefreshFormulas()
	{
		foreach (CalcSheet sheet in this.sheets)
		{
			// The first pass finishes on every sheet before any cell is rewritten in the second
			// pass.
			sheet.anam(false);
		}
		foreach (CalcSheet sheet in this.sheets)
		{
			sheet.__n4e07408562bedb8b60ce05c1().caj.avpv();
			for (int row = 1; row <= sheet.__n5feceb66ffc86f38d952786c(); row++)
			{
				// Rows and columns are 1-based, and each sheet supplies its own upper bounds.
				for (int col = 1; col <= sheet.anam(); col++)
				{
					object value = sheet.anam(row, col);
					if (value != null)
					{
						string text = value.ToString();
						// The length check keeps an empty string from being indexed.
						if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter)
						{
							sheet.__n5feceb66ffc86f38d952786c(row, col, text);
						}
					}
				}
			}
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Sheets", this.sheets.cac());
		info.AddValue("Names", this.Engine.caj.avor());
	}

	/// <summary>
	/// Returns -1 for an unknown name. For example, "Sheet1" and "SHEET1" resolve to the same
	/// index.
	/// </summary>
	public int GetSheetIndex(string name)
	{
		if (!this.nameIndex.ContainsKey(name.ToLower()))
		{
			return -1;
		}
		return (int)this.nameIndex[name.ToLower()];
	}
}
