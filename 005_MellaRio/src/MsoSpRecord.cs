/*
 * Reads and writes a drawing shape record tagged msofbtSp that holds a shape id and a flag word.
 * ReadRecord takes the record instance from fcl, reads the id and the flag word, and unpacks bits
 * 0 to 11 into separate booleans. WriteRecord packs those booleans back into the flag word and
 * writes it after the id. The boolean accessors only touch their fields, so flag changes reach
 * flagBits at write time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtSp)]
internal partial class MsoSpRecord: BiffRecordBase
{
     #region Properties

    [System.Runtime.CompilerServices.SpecialName]
    public int GetShapeId()
    {
        return shapeId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetShapeId(int value)
    {
        shapeId = value;
    }

    /// <summary>
    /// This value is set only in ReadRecord, from fcl with its low four bits shifted away.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRecordInstance()
    {
        return recordInstance;
    }
    #endregion

    #region Props

    /// <summary>
    /// Holds the flags as of the last ReadRecord or WriteRecord, and Set calls on the boolean
    /// properties do not change it until the next write.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public uint GetFlagBits()
    {
        return
            flagBits;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsGroup()
    {
        return
            isGroup;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsGroup(bool value)
    {
        isGroup = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsChild()
    {
        return
            isChild;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsChild(bool value)
    {
        isChild = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsPatriarch()
    {
        return
            isPatriarch;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsPatriarch(bool value)
    {
        isPatriarch = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsDeleted()
    {
        return
            isDeleted;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsDeleted(bool value)
    {
        isDeleted = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsOleShape()
    {
        return
            isOleShape;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsOleShape(bool value)
    {
        isOleShape = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetHasMaster()
    {
        return
            hasMaster;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHasMaster(bool value)
    {
        hasMaster = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsFlippedHorizontal()
    {
        return
            isFlippedHorizontal;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsFlippedHorizontal(bool value)
    {
        isFlippedHorizontal = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsFlippedVertical()
    {
        return
            isFlippedVertical;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsFlippedVertical(bool value)
    {
        isFlippedVertical = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsConnector()
    {
        return
            isConnector;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsConnector(bool value)
    {
        isConnector = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetHasAnchor()
    {
        return
            hasAnchor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHasAnchor(bool value)
    {
        hasAnchor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsBackground()
    {
        return
            isBackground;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsBackground(bool value)
    {
        isBackground = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetHasShapeType()
    {
        return
            hasShapeType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHasShapeType(bool value)
    {
        hasShapeType = value;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// A newly built record calls fcr(2), while the constructor that parses existing data skips
    /// that call.
    /// </summary>
    public MsoSpRecord(BiffRecordBase parent): base(parent)
    {
        fcr(2);
    }

    public MsoSpRecord(BiffRecordBase parent, Byte[] data, int offset):
        base(parent, data, offset)
    {
    }

    #endregion

    #region Methods

    public override void WriteRecord(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        fcv(stream, shapeId);
        // Each boolean goes into its own bit, from isGroup at bit 0 to hasShapeType at bit 11,
        // matching the positions ReadRecord unpacks. With only isGroup and isPatriarch true and
        // the other bits clear, the word becomes 1 + 4 = 5.
        SetBitInVar(ref flagBits, isGroup, 0);
        SetBitInVar(ref flagBits, isChild, 1);
        SetBitInVar(ref flagBits, isPatriarch, 2);
        SetBitInVar(ref flagBits, isDeleted, 3);
        SetBitInVar(ref flagBits, isOleShape, 4);
        SetBitInVar(ref flagBits, hasMaster, 5);
        SetBitInVar(ref flagBits, isFlippedHorizontal, 6);
        SetBitInVar(ref flagBits, isFlippedVertical, 7);
        SetBitInVar(ref flagBits, isConnector, 8);
        SetBitInVar(ref flagBits, hasAnchor, 9);
        SetBitInVar(ref flagBits, isBackground, 10);
        SetBitInVar(ref flagBits, hasShapeType, 11);
        fcv(stream, flagBits);
        // This length matches the fixed 8 that GetRecordSize reports.
        m_iLength = 8;
    }

    public override void ReadRecord(Stream stream)
    {
        // For example, fcl 0x0A22 shifted right by four gives an instance of 0xA2.
        recordInstance = fcl >> 4;
        shapeId = fcy(stream);
        flagBits = fcz(stream);
        // These bit positions must stay in step with the SetBitInVar calls in WriteRecord, or a
        // read followed by a write would move flags to other bits.
        isGroup = GetBitFromVar(flagBits, 0);
        isChild = GetBitFromVar(flagBits, 1);
        isPatriarch = GetBitFromVar(flagBits, 2);
        isDeleted = GetBitFromVar(flagBits, 3);
        isOleShape = GetBitFromVar(flagBits, 4);
        hasMaster = GetBitFromVar(flagBits, 5);
        isFlippedHorizontal = GetBitFromVar(flagBits, 6);
        isFlippedVertical = GetBitFromVar(flagBits, 7);
        isConnector = GetBitFromVar(flagBits, 8);
        hasAnchor = GetBitFromVar(flagBits, 9);
        isBackground = GetBitFromVar(flagBits, 10);
        hasShapeType = GetBitFromVar(flagBits, 11);
    }

    /// <summary>
    /// The size is 8 for every version because WriteRecord always writes the same two values.
    /// </summary>
    public override Int32 GetRecordSize(ExcelVersion version)
    {
        return 8;
    }
    #endregion
}
