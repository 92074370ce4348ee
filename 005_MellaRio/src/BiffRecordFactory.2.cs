/*
 * Maps numeric BIFF record codes to prototype record objects, builds that table once in the static
 * constructor, and produces new records by cloning the prototype for a code. Codes with no entry
 * fall back to the code-0 entry. The ReadRecord overloads create a record this way and then call
 * FillRecord to load it from a BinaryReader, sometimes with a DataProvider, decryptor and buffer.
 * ParseRecord reads a two-byte id and a two-byte length from a DataProvider and parses the body
 * after them. ReadRecordLength and PeekRecordId read the next 16-bit value of a stream and throw
 * when it is zero.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.Collections.Generic;
using System.IO;

[global::System.CLSCompliant(false)]
internal partial class BiffRecordFactory
	{
		private const int DefaultCapacity = 200;

		/// <summary>
		/// Holds one prototype per record code, shared by every caller. CreateRecord hands out
		/// clones of these, so callers get their own objects while the stored prototypes stay in
		/// the table.
		/// </summary>
		private static Dictionary<int, BiffRecordRaw> records;

		/// <summary>
		/// Runs once, before the first use of any static member, so every factory method sees the
		/// full table.
		/// </summary>
		static BiffRecordFactory()
		{
			// 200 is only a starting capacity; the dictionary grows on its own if more entries are
			// added.
			records = new Dictionary<int, BiffRecordRaw>(200);
			RegisterRecords();
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key, so each code passed to Add
		/// must be unique here. To swap a prototype for a code already added, use the indexer, as
		/// the entry for 80 does further down.
		/// </summary>
		private static void RegisterRecords()
		{
			records.Add(449, new BiffRecord449());
			records.Add(448, new BiffRecord448());
			records.Add(29, new BiffRecord29());
			records.Add(42, new BiffRecord42());
			records.Add(246, new BiffRecord246());
			records.Add(80, new BiffRecord80());
			records.Add(516, new BiffRecord516());
			records.Add(10, new BiffRecord10());
			records.Add(34, new BiffRecord34());
			records.Add(4197, new BiffRecord4197());
			records.Add(4099, new BiffRecord4099());
			records.Add(4121, new BiffRecord4121());
			records.Add(4130, new BiffRecord4130());
			records.Add(4125, new BiffRecord4125());
			records.Add(4166, new BiffRecord4166());
			records.Add(92, new BiffRecord92());
			records.Add(54, new BiffRecord54());
			records.Add(18, new BiffRecord18());
			records.Add(180, new BiffRecord180());
			records.Add(181, new BiffRecord181());
			records.Add(189, new BiffRecord189());
			records.Add(236, new BiffRecord236());
			// One configurable class serves several codes. Each code gets its own instance with
			// SetRecordCode called before registration, so clones of that entry carry the right
			// code.
			BiffRecordRaw biffRecordRaw = new ConfigurableBiffRecord();
			biffRecordRaw.SetRecordCode(38);
			records.Add(38, biffRecordRaw);
			biffRecordRaw = new ConfigurableBiffRecord();
			biffRecordRaw.SetRecordCode(41);
			records.Add(41, biffRecordRaw);
			biffRecordRaw = new ConfigurableBiffRecord();
			biffRecordRaw.SetRecordCode(39);
			records.Add(39, biffRecordRaw);
			biffRecordRaw = new ConfigurableBiffRecord();
			biffRecordRaw.SetRecordCode(40);
			records.Add(40, biffRecordRaw);
			records.Add(434, new BiffRecord434());
			records.Add(549, new BiffRecord549());
			records.Add(1048, new BiffRecord1048());
			records.Add(2129, new BiffRecord2129());
			records.Add(4165, new BiffRecord4165());
			records.Add(4135, new BiffRecord4135());
			records.Add(4198, new BiffRecord4198());
			records.Add(4098, new BiffRecord4098());
			records.Add(4191, new BiffRecord4191());
			records.Add(218, new BiffRecord218());
			records.Add(445, new BiffRecord445());
			records.Add(6, new BiffRecord6());
			records.Add(47, new FilePassRecord());
			records.Add(4129, new BiffRecord4129());
			records.Add(2057, new BiffRecord2057());
			records.Add(129, new BiffRecord129());
			records.Add(26, new BiffRecord26());
			records.Add(443, new BiffRecord443());
			records.Add(205, new BiffRecord205());
			records.Add(28, new BiffRecord28());
			records.Add(432, new BiffRecord432());
			records.Add(4097, new BiffRecord4097());
			records.Add(4170, new BiffRecord4170());
			records.Add(4171, new BiffRecord4171());
			records.Add(4158, new BiffRecord4158());
			records.Add(4175, new BiffRecord4175());
			records.Add(2155, new BiffRecord2155());
			records.Add(4108, new BiffRecord4108());
			records.Add(517, new BiffRecord517());
			records.Add(95, new BiffRecord95());
			records.Add(220, new BiffRecord220());
			records.Add(19, new BiffRecord19());
			records.Add(93, new BiffRecord93());
			records.Add(440, new BiffRecord440());
			records.Add(4193, new BiffRecord4193());
			records.Add(4161, new BiffRecord4161());
			records.Add(2135, new BiffRecord2135());
			records.Add(433, new BiffRecord433());
			records.Add(12, new BiffRecord12());
			records.Add(61, new BiffRecord61());
			records.Add(161, new BiffRecord161());
			records.Add(523, new BiffRecord523());
			records.Add(235, new BiffRecord235());
			records.Add(2150, new BiffRecord2150());
			records.Add(1054, new BiffRecord1054());
			records.Add(4164, new BiffRecord4164());
			records.Add(4199, new BiffRecord4199());
			records.Add(89, new BiffRecord89());
			records.Add(352, new BiffRecord352());
			records.Add(214, new BiffRecord214());
			records.Add(222, new BiffRecord222());
			records.Add(437, new BiffRecord437());
			records.Add(66, new BiffRecord66());
			records.Add(4132, new BiffRecord4132());
			records.Add(4102, new BiffRecord4102());
			records.Add(4122, new BiffRecord4122());
			records.Add(134, new BiffRecord134());
			records.Add(431, new BiffRecord431());
			records.Add(241, new BiffRecord241());
			records.Add(227, new BiffRecord227());
			records.Add(202, new BiffRecord202());
			records.Add(290, new BiffRecord290());
			records.Add(444, new BiffRecord444());
			records.Add(190, new BiffRecord190());
			records.Add(253, new BiffRecord253());
			records.Add(353, new BiffRecord353());
			records.Add(82, new BiffRecord82());
			records.Add(4133, new BiffRecord4133());
			records.Add(4149, new BiffRecord4149());
			records.Add(4103, new BiffRecord4103());
			records.Add(4117, new BiffRecord4117());
			records.Add(15, new BiffRecord15());
			records.Add(14, new BiffRecord14());
			records.Add(178, new BiffRecord178());
			records.Add(177, new BiffRecord177());
			records.Add(248, new BiffRecord248());
			records.Add(99, new BiffRecord99());
			records.Add(27, new BiffRecord27());
			records.Add(141, new BiffRecord141());
			records.Add(23, new BiffRecord23());
			records.Add(4123, new BiffRecord4123());
			records.Add(4107, new BiffRecord4107());
			records.Add(4105, new BiffRecord4105());
			records.Add(2132, new BiffRecord2132());
			records.Add(4119, new BiffRecord4119());
			records.Add(4106, new BiffRecord4106());
			records.Add(4177, new BiffRecord4177());
			records.Add(64, new BiffRecord64());
			records.Add(25, new BiffRecord25());
			records.Add(438, new BiffRecord438());
			records.Add(430, new BiffRecord430());
			records.Add(240, new BiffRecord240());
			records.Add(182, new BiffRecord182());
			records.Add(24, new BiffRecord24());
			records.Add(211, new BiffRecord211());
			records.Add(91, new BiffRecord91());
			records.Add(215, new BiffRecord215());
			records.Add(125, new BiffRecord125());
			records.Add(153, new BiffRecord153());
			records.Add(4163, new BiffRecord4163());
			records.Add(2133, new BiffRecord2133());
			records.Add(233, new BiffRecord233());
			records.Add(1212, new BiffRecord1212());
			records.Add(200, new BiffRecord200());
			records.Add(446, new BiffRecord446());
			records.Add(4174, new BiffRecord4174());
			records.Add(4192, new BiffRecord4192());
			records.Add(4195, new BiffRecord4195());
			records.Add(4147, new BiffRecord4147());
			// Key 0 holds the fallback prototype. CreateRecord uses it for any code that has no
			// entry, and PeekRecordId reports unknown ids as 0.
			records.Add(0, new UnknownBiffRecord());
			records.Add(2146, new BiffRecord2146());
			records.Add(520, new BiffRecord520());
			records.Add(203, new BiffRecord203());
			records.Add(197, new BiffRecord197());
			records.Add(226, new BiffRecord226());
			records.Add(128, new BiffRecord128());
			records.Add(130, new BiffRecord130());
			records.Add(155, new BiffRecord155());
			records.Add(140, new BiffRecord140());
			records.Add(4109, new BiffRecord4109());
			records.Add(133, new BiffRecord133());
			records.Add(574, new BiffRecord574());
			records.Add(317, new BiffRecord317());
			records.Add(77, new BiffRecord77());
			records.Add(208, new BiffRecord208());
			records.Add(201, new BiffRecord201());
			records.Add(206, new BiffRecord206());
			records.Add(209, new BiffRecord209());
			records.Add(193, new BiffRecord193());
			// A second configurable class, set up the same way: one instance per code, with the
			// code set before the entry is added.
			biffRecordRaw = new ConfigurableBiffRecordTwo();
			biffRecordRaw.SetRecordCode(20);
			records.Add(20, biffRecordRaw);
			biffRecordRaw = new ConfigurableBiffRecordTwo();
			biffRecordRaw.SetRecordCode(21);
			records.Add(21, biffRecordRaw);
			records.Add(156, new BiffRecord156());
			records.Add(255, new BiffRecord255());
			records.Add(4095, new BiffRecord4095());
			records.Add(22, new BiffRecord22());
			records.Add(224, new BiffRecord224());
			records.Add(4148, new BiffRecord4148());
			records.Add(16, new BiffRecord16());
			records.Add(85, new BiffRecord85());
			// The indexer replaces the BiffRecord80 added earlier for code 80. Calling Add here
			// would throw, because the key already exists.
			records[80] = new BiffRecord80Alt();
			records.Add(60, new BiffRecord60());
			records.Add(442, new BiffRecord442());
			records.Add(4118, new BiffRecord4118());
			records.Add(4196, new BiffRecord4196());
			records.Add(4120, new BiffRecord4120());
			records.Add(513, new BiffRecord513());
			records.Add(519, new BiffRecord519());
			records.Add(252, new BiffRecord252());
			// A third configurable class, again with one separately coded instance for each of its
			// two codes.
			biffRecordRaw = new ConfigurableBiffRecordThree();
			biffRecordRaw.SetRecordCode(131);
			records.Add(131, biffRecordRaw);
			biffRecordRaw = new ConfigurableBiffRecordThree();
			biffRecordRaw.SetRecordCode(132);
			records.Add(132, biffRecordRaw);
			records.Add(2048, new BiffRecord2048());
			records.Add(43, new BiffRecord43());
			records.Add(213, new BiffRecord213());
			records.Add(176, new BiffRecord176());
			records.Add(251, new BiffRecord251());
			records.Add(90, new BiffRecord90());
			records.Add(51, new BiffRecord51());
			records.Add(4126, new BiffRecord4126());
			records.Add(4160, new BiffRecord4160());
			records.Add(4146, new BiffRecord4146());
			records.Add(4134, new BiffRecord4134());
			records.Add(4116, new BiffRecord4116());
			records.Add(239, new BiffRecord239());
			records.Add(96, new BiffRecord96());
			records.Add(659, new BiffRecord659());
			records.Add(638, new BiffRecord638());
			records.Add(439, new BiffRecord439());
			records.Add(2152, new BiffRecord2152());
			records.Add(247, new BiffRecord247());
			records.Add(242, new BiffRecord242());
			records.Add(207, new BiffRecord207());
			records.Add(210, new BiffRecord210());
			records.Add(515, new BiffRecord515());
			records.Add(351, new BiffRecord351());
			records.Add(225, new BiffRecord225());
			records.Add(81, new BiffRecord81());
			records.Add(4127, new BiffRecord4127());
			records.Add(4189, new BiffRecord4189());
			records.Add(2134, new BiffRecord2134());
			records.Add(545, new ArrayFormulaRecord());
			records.Add(160, new BiffRecord160());
			records.Add(221, new BiffRecord221());
			records.Add(256, new BiffRecord256());
			records.Add(199, new BiffRecord199());
			records.Add(249, new BiffRecord249());
			records.Add(65, new BiffRecord65());
			records.Add(146, new BiffRecord146());
			records.Add(49, new BiffRecord49());
			records.Add(512, new BiffRecord512());
			records.Add(4159, new BiffRecord4159());
			records.Add(4187, new BiffRecord4187());
			records.Add(4157, new BiffRecord4157());
			records.Add(4124, new BiffRecord4124());
			records.Add(13, new BiffRecord13());
			records.Add(158, new BiffRecord158());
			records.Add(144, new BiffRecord144());
			records.Add(2151, new BiffRecord2151());
			records.Add(259, new BiffRecord259());
			records.Add(198, new BiffRecord198());
			records.Add(229, new BiffRecord229());
			records.Add(17, new BiffRecord17());
			records.Add(35, new BiffRecord35());
			records.Add(4168, new BiffRecord4168());
			records.Add(4156, new BiffRecord4156());
			records.Add(4128, new BiffRecord4128());
			records.Add(4194, new BiffRecord4194());
			records.Add(4176, new BiffRecord4176());
			records.Add(4154, new BiffRecord4154());
			records.Add(157, new BiffRecord157());
			records.Add(127, new BiffRecord127());
			records.Add(2188, new BiffRecord2188());
		}

		/// <summary>
		/// Casts the enum to its integer value and uses the integer overload, so both overloads
		/// share the same lookup and fallback.
		/// </summary>
		public static BiffRecordRaw CreateRecord(TBIFFRecord recordType)
		{
			return CreateRecord((int)recordType);
		}

		/// <summary>
		/// Returns a clone of the registered prototype for the code. It returns null when the
		/// prototype does not implement ICloneable, or when its Clone result is not a
		/// BiffRecordRaw.
		/// </summary>
		public static BiffRecordRaw CreateRecord(int recordCode)
		{
			object obj = null;
			ICloneable cloneable = null;
			// ContainsKey guards the indexer, which would throw KeyNotFoundException for a missing
			// code.
			if (records.ContainsKey(recordCode))
			{
				obj = records[recordCode];
			}
			if (obj != null)
			{
				// The as cast yields null for a prototype that is not ICloneable, and that leads
				// to the null return below.
				cloneable = (obj as ICloneable);
			}
			else if (records.ContainsKey(0))
			{
				// Fallback for unregistered codes. The requested code is stamped onto the shared
				// code-0 prototype before it is cloned, so the clone reports that code. The
				// prototype keeps the last code stamped on it. Example: CreateRecord(9999) sets
				// 9999 on the stored unknown record and returns a copy of it.
				UnknownBiffRecord obj2 = (UnknownBiffRecord)records[0];
				obj2.SetRecordCode(recordCode);
				cloneable = obj2;
			}
			if (cloneable == null)
			{
				return null;
			}
			// Returns null if Clone produces something that is not a BiffRecordRaw.
			return cloneable.Clone() as BiffRecordRaw;
		}

		/// <summary>
		/// Skips the registry: the result is always an UnknownBiffRecord built directly from the
		/// stream. The id that the constructor reports through its out parameter is discarded.
		/// </summary>
		public static BiffRecordRaw ReadRecord(Stream stream)
		{
			int id;
			UnknownBiffRecord obj = new UnknownBiffRecord(stream, out id);
			return obj;
		}

		/// <summary>
		/// Same as the stream overload, but reads through a BinaryReader; the out id is again
		/// discarded.
		/// </summary>
		public static BiffRecordRaw ReadRecord(BinaryReader reader)
		{
			int id;
			UnknownBiffRecord obj = new UnknownBiffRecord(reader, out id);
			return obj;
		}

		/// <summary>
		/// Creates the record for the code and then lets it fill itself from the reader. If
		/// CreateRecord gives null, FillRecord is skipped and null is returned.
		/// </summary>
		public static BiffRecordRaw ReadRecord(int recordCode, BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.DecodeString("鍽閩鍭鵼鱱鍨鱽閩鱿馁閺鉫閺讍", 18));
			}
			// Every code gets a record here: unregistered codes fall back to the code-0 prototype
			// whenever that entry exists.
			BiffRecordRaw biffRecordRaw = CreateRecord(recordCode);
			if (biffRecordRaw != null)
			{
				biffRecordRaw.FillRecord(reader, provider, decryptor, buffer);
			}
			return biffRecordRaw;
		}

		/// <summary>
		/// Enum form of the three-argument integer overload below.
		/// </summary>
		public static BiffRecordRaw ReadRecord(TBIFFRecord recordType, BinaryReader reader, byte[] buffer)
		{
			return ReadRecord((int)recordType, reader, buffer);
		}

		public static BiffRecordRaw ReadRecord(int recordCode, BinaryReader reader, byte[] buffer)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.DecodeString("鍽閩鍭鵼鱱鍨鱽閩鱿馁閺鉫閺讍", 15));
			}
			BiffRecordRaw biffRecordRaw = CreateRecord(recordCode);
			if (biffRecordRaw != null)
			{
				// This path has no data provider or decryptor, so both are passed to FillRecord as
				// null.
				biffRecordRaw.FillRecord(reader, null, null, buffer);
			}
			return biffRecordRaw;
		}

		/// <summary>
		/// The first 16-bit value at the reader's position is peeked and used as the record code.
		/// The position is left unchanged, so FillRecord starts reading at that same value.
		/// </summary>
		public static BiffRecordRaw ReadRecord(BinaryReader reader, DataProvider provider, byte[] buffer)
		{
			return ReadRecord(ReadRecordLength(reader), reader, provider, null, buffer);
		}

		/// <summary>
		/// Same as the overload above, but passes the decryptor through to FillRecord.
		/// </summary>
		public static BiffRecordRaw ReadRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
		{
			return ReadRecord(ReadRecordLength(reader), reader, provider, decryptor, buffer);
		}

		/// <summary>
		/// The layout read from the provider is a 16-bit id, then a 16-bit length, then the body.
		/// Example: with offset 100, the id is read at 100, the length at 102, and ParseStructure
		/// gets offset 104 and that length.
		/// </summary>
		public static BiffRecordRaw ParseRecord(DataProvider provider, int offset, ExcelVersion version)
		{
			if (provider == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.DecodeString("鍽閩鍭鵼鱱鍨鱽閩鱿馁閺鉫閺讍", 5));
			}
			int id = provider.ReadInt16(offset);
			int num = offset;
			offset = num + 2;
			// An unregistered id still produces a record through the code-0 fallback in
			// CreateRecord.
			BiffRecordRaw biffRecordRaw = CreateRecord(id);
			int length = provider.ReadInt16(offset);
			// Length is stored on the record before parsing, so it is already set when
			// ParseStructure runs.
			biffRecordRaw.Length = length;
			offset += 2;
			biffRecordRaw.ParseStructure(provider, offset, length, version);
			return biffRecordRaw;
		}

		/// <summary>
		/// Reads the next 16-bit value and then puts the stream position back, so the caller's next
		/// read starts at the same byte. This needs a seekable base stream, because setting
		/// Position on a stream that cannot seek throws NotSupportedException.
		/// </summary>
		public static int ReadRecordLength(BinaryReader reader)
		{
			int result;
			if (reader == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.DecodeString("鍽閩鍭鵼鱱鍨鱽閩鱿馁閺鉫閺讍", 6));
			}
			Stream baseStream = reader.BaseStream;
			long position = baseStream.Position;
			// BinaryReader.ReadInt16 reads two little-endian bytes as a signed value. Byte pairs
			// of 0x8000 and above therefore come back negative.
			result = reader.ReadInt16();
			baseStream.Position = position;
			// A zero value is rejected with an exception rather than being returned to the caller.
			if (result == 0)
			{
				throw new ApplicationException(RecordTableEnumerator.DecodeString("閿閩鍽久鵺讍鉏", 6));
			}
			return result;
		}

		/// <summary>
		/// Combines the next two bytes as a little-endian unsigned id. It throws for a null,
		/// unreadable or unseekable stream, and for an id of zero. Any id not in the table is
		/// returned as 0.
		/// </summary>
		public static int PeekRecordId(Stream stream)
		{
			int result = 0;
			if (stream == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.DecodeString("鍽閩鍭鵼鱱鍨鱽閩鱿馁閺鉫閺讍", 2));
			}
			if (!stream.CanRead)
			{
				throw new ApplicationException(RecordTableEnumerator.DecodeString("閿閩鍽久鵺讍鉏", 2));
			}
			if (!stream.CanSeek)
			{
				throw new ApplicationException(RecordTableEnumerator.DecodeString("閿閩鍽久鵺讍鉏", 2));
			}
			long position = stream.Position;
			// The low byte comes first. Example: bytes 0x09 0x08 give 0x0809, which is 2057, a
			// registered code. At end of stream ReadByte returns -1, and the mask turns that into
			// 0xFF, so two missing bytes give 65535.
			result = (stream.ReadByte() & 0xFF) + ((stream.ReadByte() & 0xFF) << 8);
			if (result == 0)
			{
				throw new ApplicationException(RecordTableEnumerator.DecodeString("閿閩鍽久鵺讍鉏", 2));
			}
			// Ids with no table entry are reported as 0, the same key CreateRecord uses for its
			// fallback prototype.
			if (!records.ContainsKey(result))
			{
				result = 0;
			}
			return result;
		}
	}
