internal partial class PropertyReader
{
    /// <summary>
    /// Reads a fixed set of typed settings from the object returned by _workbook.fsa().avon(). Each
    /// getter fetches that object again through Properties() and passes it a numeric key plus a
    /// second argument. Integer getters call azdw, while the floating-point, colour and flag
    /// getters call azdx. Several length getters divide the azdw result by ValueConstants.mar, and
    /// the bool getters share key 703 or 767, differing only in a small index argument.
    /// </summary>
    BinaryDocument _workbook;

    /// <summary>
    /// The book is stored without a check, so a null book only fails later, with a
    /// NullReferenceException, when a getter calls Properties().
    /// </summary>
    public PropertyReader(BinaryDocument book)
    {
        _workbook = book;
    }

#region Properties

    /// <summary>
    /// The chain from the stored document is walked on every call and the result is not kept, so
    /// each getter sees whatever fsa() and avon() return at that moment.
    /// </summary>
    internal ChunkWriter Properties()
    {
        return _workbook.fsa().avon();
    }

    internal double ReadScaleFactor()
    {
        return Properties().azdx(640, 0f);
    }

    internal double ReadRotationAngle()
    {
        return Properties().azdx(641, 1f);
    }

    internal double ReadSeriesCount()
    {
        return Properties().azdw(642, 5);
    }

    /// <summary>
    /// The raw azdw result for the key is divided by ValueConstants.mar before it is returned, the
    /// same pattern as the offset, height and shadow getters.
    /// </summary>
    internal double ReadWidthPoints()
    {
        return Properties().azdw(643, 12700) / ValueConstants.mar;
    }

    internal double ReadOffsetPoints()
    {
        return Properties().azdw(644, 0) / ValueConstants.mar;
    }

    internal double ReadHeightPoints()
    {
        return Properties().azdw(645, 457200) / ValueConstants.mar;
    }

    internal int ReadZOrder()
    {
        return Properties().azdw(646, 0);
    }

    internal System.Drawing.Color ReadFillColor()
    {
        return Properties().azdx(647, System.Drawing.Color.Empty);
    }

    /// <summary>
    /// Keys 703 and 767 each back several flags: the middle argument (0 to 3 here, 0 to 4 for key
    /// 767) picks the flag and the last argument differs per flag, so changing only the index reads
    /// a different setting under the same key.
    /// </summary>
    internal bool ReadUseAutoFormat()
    {
        return Properties().azdx(703, 3, false);
    }

    internal bool ReadShowLegend()
    {
        return Properties().azdx(703, 2, false);
    }

    internal bool ReadShowLabels()
    {
        return Properties().azdx(703, 1, false);
    }

    internal bool ReadIsLocked()
    {
        return Properties().azdx(703, 0, true);
    }

    internal double ReadMinimumValue()
    {
        return Properties().azdx(704, 0f);
    }

    internal double ReadMaximumValue()
    {
        return Properties().azdx(705, 0f);
    }

    internal int ReadTransparency()
    {
        return Properties().azdw(706, 100);
    }

    internal int ReadLineAlpha()
    {
        return Properties().azdw(707, 100);
    }

    internal int ReadFillAlpha()
    {
        return Properties().azdw(708, 100);
    }

    internal double ReadGradientStop1()
    {
        return Properties().azdx(709, 0f);
    }

    internal double ReadGradientStop2()
    {
        return Properties().azdx(710, 0f);
    }

    internal double ReadGradientStop3()
    {
        return Properties().azdx(711, 0f);
    }

    internal double ReadGradientStop4()
    {
        return Properties().azdx(712, 0f);
    }

    internal int ReadBlendMode()
    {
        return Properties().azdw(713, 0);
    }

    /// <summary>
    /// The second argument is the result of the static ChunkWriter.azdx applied to an integer, the
    /// same form the text, line spacing, indent and baseline getters use.
    /// </summary>
    internal double ReadGlowRadius()
    {
        return Properties().azdx(714, ChunkWriter.azdx(30000));
    }

    internal double ReadShadowDistance()
    {
        return Properties().azdw(715, 1250000) / ValueConstants.mar;
    }

    internal double ReadShadowOffsetX()
    {
        return Properties().azdw(716, -1250000) / ValueConstants.mar;
    }

    internal double ReadShadowSize()
    {
        return Properties().azdw(717, 9000000) / ValueConstants.mar;
    }

    internal double ReadTextInset()
    {
        return Properties().azdx(718, ChunkWriter.azdx(32768));
    }

    internal double ReadTextOffset()
    {
        return Properties().azdx(719, ChunkWriter.azdx(-32768));
    }

    internal double ReadTextColorCode()
    {
        return Properties().azdx(720, ChunkWriter.azdx(-8847360));
    }

    internal int ReadFontSize()
    {
        return Properties().azdw(721, 50);
    }

    internal double ReadLineSpacing()
    {
        return Properties().azdx(722, ChunkWriter.azdx(20000));
    }

    internal int ReadMaxWidth()
    {
        return Properties().azdw(723, 50000);
    }

    internal int ReadPadding()
    {
        return Properties().azdw(724, 0);
    }

    internal int ReadSpacing()
    {
        return Properties().azdw(725, 10000);
    }

    internal double ReadIndent()
    {
        return Properties().azdx(726, ChunkWriter.azdx(38000));
    }

    internal int ReadMinOffset()
    {
        return Properties().azdw(727, -50000);
    }

    internal int ReadOriginX()
    {
        return Properties().azdw(728, 0);
    }

    /// <summary>
    /// ReadOriginX returns its azdw result as int, but this getter widens it to double.
    /// </summary>
    internal double ReadOriginY()
    {
        return Properties().azdw(729, 10000);
    }

    internal double ReadBaseline()
    {
        return Properties().azdx(730, ChunkWriter.azdx(38000));
    }

    internal bool ReadIsVisible()
    {
        return Properties().azdx(767, 4, true);
    }

    internal bool ReadIsEnabled()
    {
        return Properties().azdx(767, 3, false);
    }

    internal bool ReadIsPrinted()
    {
        return Properties().azdx(767, 2, true);
    }

    internal bool ReadIsPrintable()
    {
        return Properties().azdx(767, 1, true);
    }

    internal bool ReadIsSelected()
    {
        return Properties().azdx(767, 0, false);
    }
#endregion
}
