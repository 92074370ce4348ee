/*
 * Holds the border settings of a cell format, plus an RC4 and MD5 helper for password-protected
 * data. FieldResolver keeps eight FieldHandle slots: six edge and diagonal handles built in the
 * constructor, and two table-side handles that stay null until GetBorder, SetLeft/SetRight or
 * CopyFrom fills them. Its diagonal queries read DiagonalUp unless that handle's style is None.
 * EncryptionHelper shares one cipher context and one digest across its methods: ComputeBlockHash
 * fills aads from a password and salt, InitializeKey derives a per-block key from aads, and
 * DecryptBlocks, EncryptBlocks and DiscardBytes then advance that cipher stream.
 */
using System;
using System.Drawing;
using System.Reflection;

[Serializable]
[DefaultMember("Item")]
internal class FieldResolver
{
    internal bool HasChanges;
    private CellFormat7 m_br;
    /// <summary>
    /// Slots 0 to 5 hold EdgeBottom, DiagonalDown, DiagonalUp, EdgeLeft, EdgeRight and EdgeTop in
    /// that order, and every index switch in this class relies on that order; slots 6 and 7 hold
    /// TableLeft and TableRight and may be null.
    /// </summary>
    private FieldHandle[] m_fmts;

    internal FieldResolver(CellFormat7 format)
    {
        m_br = format;
        m_fmts = new FieldHandle[8];
        // Only the first six slots are filled here, so loops over indices 0 to 5 can dereference
        // without null checks, while slots 6 and 7 need one.
        for (int i = 0; i < 6; i++)
        {
            FieldHandle fill = new FieldHandle(this);
            switch (i)
            {
                case 0x00:
                    fill.azrh(FieldId.EdgeBottom);
                    break;
                case 0x01:
                    fill.azrh(FieldId.DiagonalDown);
                    break;
                case 0x02:
                    fill.azrh(FieldId.DiagonalUp);
                    break;
                case 0x03:
                    fill.azrh(FieldId.EdgeLeft);
                    break;
                case 0x04:
                    fill.azrh(FieldId.EdgeRight);
                    break;
                case 0x05:
                    fill.azrh(FieldId.EdgeTop);
                    break;
            }
            m_fmts[i] = fill;
        }
    }

    internal CellFormat7 GetOwner()
    {
        return m_br;
    }

    /// <summary>
    /// Unlike GetBorder(FieldId.TableLeft), this returns the raw slot, so it can be null.
    /// </summary>
    internal FieldHandle GetLeft()
    {
        return m_fmts[6];
    }

    internal void SetLeft(FieldHandle value)
    {
        m_fmts[6] = value;
    }

    internal FieldHandle GetRight()
    {
        return m_fmts[7];
    }

    internal void SetRight(FieldHandle value)
    {
        m_fmts[7] = value;
    }

    public FieldHandle GetBorder(FieldId type)
    {
        switch (type)
        {
            case FieldId.EdgeBottom:
                return m_fmts[0];
            case FieldId.DiagonalDown:
                return m_fmts[1];
            case FieldId.DiagonalUp:
                return m_fmts[2];
            case FieldId.EdgeLeft:
                return m_fmts[3];
            case FieldId.EdgeRight:
                return m_fmts[4];
            case FieldId.EdgeTop:
                return m_fmts[5];
            case FieldId.TableLeft:
                // The table-side handles are created on first request, so after this call slot 6
                // or 7 is never null.
                if (m_fmts[6] == null)
                    m_fmts[6] = new FieldHandle(this, FieldId.TableLeft);
                return m_fmts[6];
            case FieldId.TableRight:
                if (m_fmts[7] == null)
                    m_fmts[7] = new FieldHandle(this, FieldId.TableRight);
                return m_fmts[7];
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns true as soon as any handle's azri value is not None; the two table slots count only
    /// if they exist.
    /// </summary>
    internal bool HasVisibleBorder()
    {
        for (int i = 0; i < 6; i++)
        {
            if (m_fmts[i].azri() != CellState2.None)
                return true;
        }
        if (m_fmts[6] != null && m_fmts[6].azri() != CellState2.None)
            return true;
        if (m_fmts[7] == null)
            return false;
        return m_fmts[7].azri() != CellState2.None;
    }

    internal bool EqualsBorders(FieldResolver fill, WorkbookContext context1, WorkbookContext context2)
    {
        // A null comparand counts as equal only when this resolver shows no border at all.
        if (fill == null)
            return !HasVisibleBorder();
        // Only the six fixed slots are compared; the table-side slots 6 and 7 are not checked.
        for (int i = 0; i < 6; i++)
        {
            FieldHandle fmt1 = m_fmts[i];
            FieldHandle fmt2 = fill.m_fmts[i];
            if (fmt1.azri() != fmt2.azri())
                return false;
            // The azrd values are compared only when the style is not None.
            if (fmt1.azri() != CellState2.None && fmt1.azrd.gxm(fmt2.azrd, context1, context2))
                return false;
        }
        return true;
    }

    internal void ApplyStyle(CellState2 lineStyle, Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            // Indices 1 and 2 are the diagonals, so this sets only the four outer edges.
            if (i == 1 || i == 2)
                continue;
            FieldHandle fmt = m_fmts[i];
            fmt.azrg(lineStyle);
            fmt.azrh(color);
        }
    }

    public void ApplyColor(Color color)
    {
        // Unlike ApplyStyle, this loop and the one in ApplyLineStyle also cover both diagonals.
        for (int i = 0; i < 6; i++)
        {
            FieldHandle fmt = m_fmts[i];
            fmt.azrh(color);
        }
    }

    public void ApplyLineStyle(CellState2 lineStyle)
    {
        for (int i = 0; i < 6; i++)
        {
            FieldHandle fmt = m_fmts[i];
            fmt.azrg(lineStyle);
        }
    }

    public Color GetColor()
    {
        // Reads DiagonalUp, falling back to DiagonalDown when Up has style None; GetFill and
        // GetLineStyle use the same rule.
        if (m_fmts[2].azri() == CellState2.None)
            return m_fmts[1].azrg();
        return m_fmts[2].azrg();
    }

    public void SetColor(Color color)
    {
        PropertyBag fill = new PropertyBag(false);
        // Black, or any color ColorUtil.aexx accepts, is stored through gxo(true) instead of as an
        // explicit RGB value.
        if (ColorUtil.aexx(color) || color == Color.Black)
            fill.gxo(true);
        else
            fill.gxm(ColorKind2.Rgb, color.ToArgb());
        // Both diagonals receive the same PropertyBag, so this setter and SetLineStyle keep Up and
        // Down in step.
        m_fmts[1].azrd = fill;
        m_fmts[2].azrd = fill;
    }

    internal PropertyBag GetFill()
    {
        if (m_fmts[2].azri() == CellState2.None)
            return m_fmts[1].azrd;
        return m_fmts[2].azrd;
    }

    public CellState2 GetLineStyle()
    {
        if (m_fmts[2].azri() == CellState2.None)
            return m_fmts[1].azri();
        return m_fmts[2].azri();
    }

    public void SetLineStyle(CellState2 lineStyle)
    {
        m_fmts[1].azrg(lineStyle);
        m_fmts[2].azrg(lineStyle);
    }

    /// <summary>
    /// Packs the diagonals into two bits, Down as 1 and Up as 2. For example, only Up set gives 2,
    /// and both set give 3.
    /// </summary>
    internal byte GetLineCount()
    {
        FieldHandle down = GetBorder(FieldId.DiagonalDown);
        FieldHandle up = GetBorder(FieldId.DiagonalUp);
        if (down.azri() == CellState2.None)
        {
            if (up.azri() == CellState2.None)
                return 0;
            return 2;
        }
        if (up.azri() == CellState2.None)
            return 1;
        return 3;
    }

    internal void CopyFrom(FieldResolver source)
    {
        for (int i = 0; i < 6; i++)
        {
            FieldHandle sourceFmt = source.m_fmts[i];
            FieldHandle fmt = m_fmts[i];
            fmt.azrh(sourceFmt);
        }
        // Table-side slots are copied only when the source has them; an existing slot here is kept
        // when the source slot is null.
        for (int i = 6; i < 8; i++)
        {
            if (source.m_fmts[i] == null)
                continue;
            m_fmts[i] = new FieldHandle(this);
            m_fmts[i].azrh(source.m_fmts[i]);
        }
    }
}

#region PASSWORD
internal class EncryptionHelper
{
    #region Fields
    /// <summary>
    /// Filled at the end of ComputeBlockHash; InitializeKey reads its first five bytes, so
    /// ComputeBlockHash must run first.
    /// </summary>
    private byte[] aads;
    private CipherContext aadt;
    private Digest aadu;
    #endregion
    #region Methods
    #region Public
    /// <summary>
    /// The cipher and digest built here are replaced by every InitializeKey call.
    /// </summary>
    public EncryptionHelper()
    {
        aadt = Rc4Cipher.CreateContext(KeyKind.Rc4, LimitKind.Bits128);
        aadu = CryptoEngines.awok(KeyType.Md5);
        aads = new byte[16];
    }
    public void ComputeBlockHash(UInt16[] apwd, byte[] asalt)
    {
        byte[] tMD5Src = new byte[64];
        int i = 0;
        int length = 16;
        // Takes at most 16 UTF-16 units, stopping at the first zero unit, and stores each unit low
        // byte first. For "ab", i ends at 2, so bytes 0 to 3 are filled, 0x80 goes to byte 4 and
        // byte 56 gets 32.
        while (i < length)
        {
            if (apwd[i] == 0)
                break;
            tMD5Src[2 * i] = (byte)(apwd[i] & 0xFF);
            tMD5Src[2 * i + 1] = (byte)(apwd[i] >> 8 & 0xFF);
            ++i;
        }
        tMD5Src[2 * i] = 0x80;
        // i << 4 is i × 16, the bit length of the 2i password bytes, placed in the MD5 length
        // field.
        tMD5Src[56] = (byte)(i << 4);
        CryptoEngines.awok(aadu, tMD5Src, 0u, (uint)tMD5Src.Length);
        CryptoEngines.awok(aadu, tMD5Src, 16u);
        // Feeds 5 bytes of the buffer followed by the 16-byte salt, sixteen times over.
        for (i = 0; i < 16; i++)
        {
            CryptoEngines.awok(aadu, tMD5Src, 0u, 5u);
            CryptoEngines.awok(aadu, asalt, 0u, 16u);
        }
        tMD5Src[16] = 0x80;
        Array.Clear(tMD5Src, 17, tMD5Src.Length - 17);
        tMD5Src[56] = 0x80;
        tMD5Src[57] = 10;
        CryptoEngines.awok(aadu, tMD5Src, 16u, (uint)(tMD5Src.Length - 16));
        CryptoEngines.awok(aadu, aads, (uint)aads.Length);
    }
    public void VerifyBlock(byte[] verifier, byte[] verifierHash)
    {
        // Verification always uses the key for block 0.
        InitializeKey(0);
        byte[] ab = new byte[16];
        byte[] tMD5Src = new byte[64];
        Rc4Cipher.ProcessRange(aadt, verifier, 0u, 16u, tMD5Src, 0u, (uint)tMD5Src.Length);
        tMD5Src[16] = 0x80;
        Array.Clear(tMD5Src, 17, tMD5Src.Length - 17);
        tMD5Src[56] = 0x80;
        CryptoEngines.awok(aadu, tMD5Src, 0u, (uint)tMD5Src.Length);
        CryptoEngines.awok(aadu, ab, (uint)ab.Length);
        Rc4Cipher.ProcessRange(aadt, verifierHash, 0u, 16u, tMD5Src, 0u, (uint)tMD5Src.Length);
        // The first 16 bytes of the decrypted verifierHash must match the digest output in ab; any
        // mismatch throws ApplicationException.
        if (!ArrayComparer.awoj(tMD5Src, ab, (uint)ab.Length))
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    }
    public void EncryptBlock(byte[] key, out byte[] asalt, out byte[] data)
    {
        byte[] pwdBytes = ByteWrapper.WrapBytes(key);
        asalt = new byte[16];
        InitializeKey(0);
        // The salt is produced by running the 16 wrapped key bytes through the block-0 cipher.
        Rc4Cipher.ProcessRangeChecked(aadt, pwdBytes, 0u, 16u, asalt, 0u, 16u);
        byte[] tMD5Src = new byte[64];
        // Copies the whole key, so the 64-byte buffer limits key to at most 64 bytes, and the 0x80
        // written at byte 16 assumes the key data ends there.
        Array.Copy(key, 0, tMD5Src, 0, key.Length);
        tMD5Src[16] = 0x80;
        System.Array.Clear(tMD5Src, 17, tMD5Src.Length - 17);
        tMD5Src[56] = 0x80;
        byte[] ab = new byte[(int)16];

        CryptoEngines.awok(aadu, tMD5Src, 0u, (uint)tMD5Src.Length);
        CryptoEngines.awok(aadu, ab, (uint)ab.Length);

        Rc4Cipher.ProcessRangeChecked(aadt, ab, 0u, (uint)ab.Length, tMD5Src, 0u, (uint)tMD5Src.Length);


        asalt = null;
        data = null;
    }
    /// <summary>
    /// Builds a 9-byte seed of the first five aads bytes and the block index, low byte first. For
    /// example, index 0x01020304 puts 04 03 02 01 at bytes 5 to 8. Fresh cipher and digest objects
    /// are then created, so earlier stream state is lost.
    /// </summary>
    public bool InitializeKey(uint blockIndex)
    {
        byte[] bytBuf = new byte[64];
        Array.Copy(aads, bytBuf, 5);
        bytBuf[5] = (byte)(blockIndex & 0xFF);
        bytBuf[6] = (byte)((blockIndex >> 8) & 0xFF);
        bytBuf[7] = (byte)((blockIndex >> 16) & 0xFF);
        bytBuf[8] = (byte)((blockIndex >> 24) & 0xFF);
        bytBuf[9] = 0x80;
        bytBuf[56] = 0x48;

        aadt = Rc4Cipher.CreateContext(KeyKind.Rc4, LimitKind.Bits128);

        aadu = CryptoEngines.awok(KeyType.Md5);
        CryptoEngines.awok(aadu, bytBuf, 0u, (uint)bytBuf.Length);
        CryptoEngines.awok(aadu, bytBuf, 16u);

        // The key is the first 16 bytes of bytBuf, after the digest calls above have run on the
        // buffer.
        CipherResult pwdEncrypStatus = Rc4Cipher.ProcessBlock(aadt, CipherMode2.SetKey, bytBuf, 16u, null, 0u);

        return pwdEncrypStatus == CipherResult.Success;
    }
    /// <summary>
    /// Both block methods run through the shared context aadt, so successive calls continue one
    /// keystream until InitializeKey resets it.
    /// </summary>
    public bool DecryptBlocks(byte[] key, uint offset, uint length, byte[] buffer, uint start, uint size)
    {
        CipherResult pwdEncrypStatus = Rc4Cipher.ProcessRange(aadt, key, offset, length, buffer, start, size);
        return pwdEncrypStatus == CipherResult.Success;
    }
    public bool EncryptBlocks(byte[] key, uint offset, uint length, byte[] buffer, uint start, uint size)
    {
        CipherResult pwdEncrypStatus = Rc4Cipher.ProcessRangeChecked(aadt, key, offset, length, buffer, start, size);
        return pwdEncrypStatus == CipherResult.Success;
    }
    /// <summary>
    /// The argument is a byte count. Decrypting that many scratch bytes moves the keystream
    /// forward, in chunks of at most 1024; for example, 2500 runs as 1024, 1024 and 452. Zero
    /// returns true without a call, and the loop stops at the first failed chunk.
    /// </summary>
    public bool DiscardBytes(uint blockIndex)
    {
        byte[] buffer = new byte[1024];
        uint length = blockIndex;
        bool isResult = true;
        while (isResult && length > 0)
        {
            uint sectionLength = (uint)Math.Min((long)length, (long)buffer.Length);
            isResult = DecryptBlocks(buffer, 0, sectionLength, buffer, 0, sectionLength);
            length -= sectionLength;
        }
        return isResult;
    }
    #endregion
    #endregion
}
#endregion
