/*
 * Holds a drawing group record made of four header values and a list of ID cluster entries, each
 * pairing a cluster ID with a shapes-used count. ReadRecordData fills the header and the list from
 * a stream. WriteRecordData writes them back in the same order and tallies m_iLength as it goes.
 * AddIdCluster grows the list and keeps the cluster count one above the list size, and the clone
 * method copies each entry so a copy can change apart from its source.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false), MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtDgg)]
internal partial class DrawingGroupRecord : BiffRecordBase
{
    #region Constructors

    public DrawingGroupRecord(BiffRecordBase parent)
        : base(parent)
    {
        // Both constructors start with an empty list, so AddIdCluster and the read loop can append
        // to it without a null check.
        idClusters = new System.Collections.Generic.List<IdClusterEntry>();
    }
    public DrawingGroupRecord(BiffRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
        idClusters = new System.Collections.Generic.List<IdClusterEntry>();
    }

    #endregion

    #region Properties
    public uint MaxShapeId
    {
        get { return maxShapeId; }
        set { maxShapeId = value; }
    }

    public uint NumIdClusters
    {
        get { return numIdClusters; }
    }

    public uint NumShapesSaved
    {
        get { return numShapesSaved; }
        set { numShapesSaved = value; }
    }

    public uint DrawingsSaved
    {
        get { return drawingsSaved; }
        set { drawingsSaved = value; }
    }

    public IdClusterEntry[] IdClusters
    {
        get { return idClusters.ToArray(); }
    }

    #endregion

    #region Methods


    public override void ReadRecordData(System.IO.Stream stream)
    {
        maxShapeId = BiffRecordBase.fcz(stream);
        numIdClusters = BiffRecordBase.fcz(stream);
        numShapesSaved = BiffRecordBase.fcz(stream);
        drawingsSaved = BiffRecordBase.fcz(stream);

        // The stored count is one more than the number of entries that follow, and a count of zero
        // reads no entries.
        if (numIdClusters > 0)
        {
            long count = (long)numIdClusters - 1;
            if (stream.CanSeek)
            {
                // On a seekable stream the loop is capped at the whole 8-byte entries left. For
                // example, a count of 3 asks for 2 entries, but with 12 bytes left only 1 is read.
                // Math.Max keeps the cap from going negative if the position is past the end.
                long available = (stream.Length - stream.Position) / IdClusterEntry.RecordSize;
                if (count > available)
                {
                    count = Math.Max(available, 0);
                }
            }
            for (long i = 0; i < count; i++)
            {
                IdClusterEntry cluster = new IdClusterEntry(stream);
                idClusters.Add(cluster);
            }
        }
    }

    public override void WriteRecordData(System.IO.Stream stream, int offset, System.Collections.Generic.List<int> breaks, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> continueRecords)
    {
        BiffRecordBase.fcv(stream, maxShapeId);
        BiffRecordBase.fcv(stream, numIdClusters);
        BiffRecordBase.fcv(stream, numShapesSaved);
        BiffRecordBase.fcv(stream, drawingsSaved);
        // The header counts as 16 bytes and each entry adds RecordSize, so two entries give 32.
        m_iLength = 16;

        int count = idClusters.Count;
        for (int i = 0; i < count; i++)
        {
            IdClusterEntry cluster = idClusters[i];
            cluster.WriteTo(stream);
            m_iLength += IdClusterEntry.RecordSize;
        }
    }

    protected override object __nef2d127de37b942baad06145()
    {
        DrawingGroupRecord clone = (DrawingGroupRecord)base.__nef2d127de37b942baad06145();

        // A new list of cloned entries replaces the clone's list, so adding to either record
        // leaves the other unchanged.
        if (idClusters != null)
        {
            int count = idClusters.Count;
            List<IdClusterEntry> clusters = new List<IdClusterEntry>(count);
            for (int i = 0; i < count; i++)
            {
                IdClusterEntry cluster = (IdClusterEntry)idClusters[i].Clone();
                clusters.Add(cluster);
            }
            clone.idClusters = clusters;
        }

        return clone;
    }
    public void AddIdCluster(uint clusterIdValue, uint shapesUsedValue)
    {
        IdClusterEntry cluster = new IdClusterEntry(clusterIdValue, shapesUsedValue);
        idClusters.Add(cluster);
        // Keeps the count-plus-one rule that ReadRecordData relies on. Adding one entry to an
        // empty list sets the count to 2 and drawingsSaved to 1.
        numIdClusters = (uint)(idClusters.Count + 1);
        drawingsSaved = (uint)idClusters.Count;
    }

    #endregion

    #region Inner classes

    internal partial class IdClusterEntry : ICloneable
    {
        public IdClusterEntry(uint clusterIdValue, uint shapesUsedValue)
        {
            clusterId = clusterIdValue;
            shapesUsed = shapesUsedValue;
        }
        /// <summary>
        /// Reads two values, at offset and at offset + 4, so data needs 8 bytes from offset or
        /// BitConverter throws.
        /// </summary>
        public IdClusterEntry(byte[] data, int offset)
        {
            ClusterId = BitConverter.ToUInt32(data, offset);
            offset += 4;
            ShapesUsed = BitConverter.ToUInt32(data, offset);
        }
        public IdClusterEntry(System.IO.Stream stream)
        {
            ClusterId = BiffRecordBase.fcz(stream);
            ShapesUsed = BiffRecordBase.fcz(stream);
        }

        public uint ClusterId
        {
            get { return clusterId; }
            set { clusterId = value; }
        }

        public uint ShapesUsed
        {
            get { return shapesUsed; }
            set { shapesUsed = value; }
        }


        /// <summary>
        /// Matches the two 4-byte values laid out in ToBytes, and is used to size reads and to
        /// tally the written length.
        /// </summary>
        public static int RecordSize { get { return 8; } }

        public byte[] ToBytes()
        {
            byte[] block = new byte[RecordSize];

            BitConverter.GetBytes(clusterId).CopyTo(block, 0);
            BitConverter.GetBytes(shapesUsed).CopyTo(block, 4);

            return block;
        }

        public void WriteTo(System.IO.Stream stream)
        {
            BiffRecordBase.fcv(stream, clusterId);
            BiffRecordBase.fcv(stream, shapesUsed);
        }

        public object Clone()
        {
            // ClusterId and ShapesUsed are value types, so a member-wise copy gives the clone
            // independent values.
            return (IdClusterEntry)this.MemberwiseClone();
        }
    }
    #endregion
}
