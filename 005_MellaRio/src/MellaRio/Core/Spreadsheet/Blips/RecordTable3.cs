/*
 * Keeps one flat list of FAT entries: the first 109 come from the header, and the rest come from a
 * chain of extra sectors whose sector numbers are tracked separately. The stream constructor reads
 * the header entries and then walks that chain. In each sector, all but the last four bytes are
 * entries, and the last int is the next sector number. WriteRecords splits the list back the same
 * way and pads with -1. Resize works out how many extra sectors a new entry count needs and frees
 * or allocates sectors at the tail through RecordWriter5, which changes the chain that
 * WriteRecords later writes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace MellaRio.Core.Spreadsheet.Blips
{
    /// <summary>
    /// Represents FAT.
    /// </summary>
    internal class RecordTable3
    {
		#region Fields
		/// <summary>
		/// Count of MasterList elements in header.
		/// </summary>
        public const int BaseSize = 109;
		/// <summary>
		/// Sector number -> next sector nubmer
		/// </summary>
		List<int> sectorChains;
		/// <summary>
		/// Sector numbers of the extra entry sectors, in chain order; WriteRecords links each one
		/// to the next in this order, and Resize adds or drops sectors only at the end.
		/// </summary>
		List<int> difatSectors = new List<int>();
		#endregion

		#region .ctor
		/// <summary>
		/// Creates new instance.
		/// </summary>
		public RecordTable3()
		{
			sectorChains = new List<int>();
		}
		/// <summary>
		/// Creates new instance.
		/// </summary>
		/// <param name="stream">Input stream.</param>
		/// <param name="header">Header.</param>
        public RecordTable3(Stream stream, RecordSource header)
        {
            int difatCount = header.axtz();
            int sectorSize = header.axth();
            ushort rawOrder = header.axtm();

            // Each extra sector holds (sectorSize - 4) / 4 entries, so with 512-byte sectors and
            // difatCount 2 the capacity is 109 + 2 * 127 = 363.
            int capacity = RecordTable3.BaseSize + (difatCount * (sectorSize - 4) / 4);
            this.sectorChains = new List<int>(capacity);
            sectorChains.AddRange(header.axtt());

            // FAT sectors
            if (difatCount > 0)
            {
                int DIFAT = header.axty();
                header.axtm();

                byte[] data = new byte[sectorSize];
                int[] tmpInts = new int[sectorSize / 4 - 1];
                // Records sector numbers already visited, so a chain that points back to an
                // earlier sector throws instead of looping forever.
                HashSet<int> visited = new HashSet<int>();

                // Any negative next number ends the chain, including the -2 that WriteRecords
                // writes after the last sector.
                while (DIFAT >= 0)
                {
                    if (!visited.Add(DIFAT))
                        throw new InvalidDataException("DIFAT sector chain contains a cycle.");
                    long pos = OffsetCalculator.mxl(DIFAT, rawOrder);
                    difatSectors.Add(DIFAT);
                    stream.Position = pos;
                    // - 4 (last int in sector is next sector num)
                    stream.Read(data, 0, sectorSize);
                    // don't copy next sector number.
                    Buffer.BlockCopy(data, 0, tmpInts, 0, sectorSize - 4);
                    // tmpInts is reused for every sector, so AddRange must copy this sector's
                    // entries before the next read overwrites the buffer.
                    sectorChains.AddRange(tmpInts);
                    // BitConverter reads in host byte order, matching how WriteRecords writes the
                    // link.
                    DIFAT = BitConverter.ToInt32(data, sectorSize - 4);
                }
            }
        }
		#endregion

		#region Properties
		/// <summary>
		/// Gets the Sector chain list.
		/// </summary>
		public List<int> Entries() { return sectorChains; }
		#endregion

		#region Write
		/// <summary>
		/// Writes MS Office FAT to a file.
		/// </summary>
		/// <param name="stream">Output stream.</param>
		/// <param name="header">Header instance.</param>
		internal void WriteRecords(Stream stream, RecordSource header)
		{
            if (stream == null)
                throw new ArgumentNullException("stream");

            int n = sectorChains.Count; // ints in FAT.
            int[] tmpInts = header.axtt();
            // write big fat.
            int i = 0;
            // The first 109 entries go into the header array, and slots past the list's length are
            // filled with -1.
            while (i < 109)
            {
                if (i < n)
                    tmpInts[i] = sectorChains[i];
                else
                    tmpInts[i] = -1;
                i++;
            }

            // first FAT sector:
            if (difatSectors.Count > 0)
            {
                // Set only when extra sectors exist; otherwise the header's values are left as
                // they were.
                header.axti(difatSectors[0]);
                header.axtk(difatSectors.Count);
            }

            long pos;
            int nextNum;
            byte[] sector = new byte[header.axth()];
            int secsize = header.axth();
            // Entries per extra sector, with one int kept back for the next-sector link.
            int secsize4 = secsize / 4 - 1;
            for (i = 0; i < difatSectors.Count; i++)
            {
                int secNum = difatSectors[i];
                pos = header.axtp(secNum);

                int idx = 0;
                int bidx = 0;
                while (idx < secsize4)
                {
                    // Entries continue after the 109 in the header; with 512-byte sectors, sector
                    // i = 1 starts at 109 + 127 = 236.
                    int entryIdx = 109 + i * (secsize4) + idx;
                    int value = entryIdx < n ? sectorChains[entryIdx] : -1;
                    byte[] x = BitConverter.GetBytes(value);
                    Buffer.BlockCopy(x, 0, sector, bidx, 4);
                    ++idx;
                    bidx += 4;
                }

                // The last sector ends the chain with -2, which stops the reading loop in the
                // constructor.
                if (i == difatSectors.Count - 1)
                    nextNum = -2;
                else
                    nextNum = difatSectors[i + 1];
                int tmpnn = nextNum;
                byte[] tmpba = BitConverter.GetBytes(tmpnn);
                Buffer.BlockCopy(tmpba, 0, sector, secsize - 4, 4);

                stream.Position = pos;
                stream.Write(sector, 0, secsize);
            }
        }
		#endregion

		#region Resize
		/// <summary>
		/// Resizes FAT-table.
		/// </summary>
		/// <param name="newSize">New size (in sectors).</param>
		/// <param name="destManipulator">Dest. manipulator.</param>
		internal void Resize(int newSize, RecordWriter5 destManipulator)
		{
			// Counts entries beyond what the header holds; at 109 or fewer, the extra sector list
			// is left unchanged.
			int a = newSize - 109;
			if (a > 0)
			{
				// Rounds up to whole sectors: with abeh() giving 512 and newSize 400, a = 291 and
				// 1164 / 508 rounds up to 3.
				int b = (int)Math.Ceiling(((double)a * 4) / (destManipulator.abeh() - 4));
				ResizeDifat(b, destManipulator);
			}
		}
		#endregion

		#region ResizeDifat
		/// <summary>
		/// Resizes DIFAT-table.
		/// </summary>
		/// <param name="newCount">New count.</param>
		/// <param name="destManipulator">Dest. manipulator.</param>
		private void ResizeDifat(int newCount, RecordWriter5 destManipulator)
		{
			int a = difatSectors.Count;
			if (a > newCount)
			{
				// Shrinking frees from the tail, so the sectors that remain keep their chain
				// order.
				FreeSectors(a - newCount, destManipulator);
			}
			else if (a < newCount)
			{
				AllocateSectors(newCount - a, destManipulator);
			}
		}
		#endregion

		#region FreeSectors
		/// <summary>
		/// Releases clusters, used by FAT.
		/// </summary>
		/// <param name="count">Number of clusters to free.</param>
		/// <param name="destManipulator">Dest manipulator.</param>
		private void FreeSectors(int count, RecordWriter5 destManipulator)
		{
			if (count < 0)
				throw new ArgumentOutOfRangeException("count");
			if (count == 0)
				return;
			if (destManipulator == null)
				throw new ArgumentNullException("destManipulator");

			int c = 0;
			int e = difatSectors.Count - 1;

			// Walks backward from the last sector, passing each of the count tail sectors to abel,
			// and then drops the same range from the list.
			while (c < count)
			{
				int d = difatSectors[e];
				destManipulator.abel(d);
				c++;
				e--;
			}

			difatSectors.RemoveRange(difatSectors.Count - count, count);
		}
		#endregion

		#region AllocateSectors
		private void AllocateSectors(int freeCount, RecordWriter5 destManipulator)
		{
			if (freeCount < 0)
				throw new ArgumentOutOfRangeException("freeCount");
			if (destManipulator == null)
				throw new ArgumentNullException("destManipulator");

			int a = 0;

			// Gets free sector.
			while (a < freeCount)
			{
				// Each sector number from abeh(-4) is appended, extending the chain at its end; a
				// freeCount of zero adds nothing.
				int b = destManipulator.abeh(4 * -1);
				difatSectors.Add(b);
				a++;
			}
		}
		#endregion
	}
}
