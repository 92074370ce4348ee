namespace Spire.Presentation
{
    //
    // Summary:
    //     Designates the file format to saved as.
    public enum FileFormat
    {
        //
        // Summary:
        //     Auto detect file format by extension, default is pptx.
        Auto = 0,
        //
        // Summary:
        //     Office PowerPoint file format.
        PPT = 1,
        //
        // Summary:
        //     Office PowerPoint 2007 file format.
        Pptx2007 = 2,
        //
        // Summary:
        //     Office PowerPoint 2010 file format.
        Pptx2010 = 3,
        //
        // Summary:
        //     Office PowerPoint 2013 file format.
        Pptx2013 = 4,
        //
        // Summary:
        //     PowerPoint Show 2007 file format.
        Ppsx2007 = 5,
        //
        // Summary:
        //     PowerPoint Show 2010 file format.
        Ppsx2010 = 6,
        //
        // Summary:
        //     PowerPoint Show 2013 file format.
        Ppsx2013 = 7,
        //
        // Summary:
        //     PowerPoint Show file format.
        PPS = 8,
        //
        // Summary:
        //     OpenOffice.org OpenDocument format.
        ODP = 9,
        //
        // Summary:
        //     HTML FileFormat.
        Html = 10,
        //
        // Summary:
        //     Tiff FileFormat.
        Tiff = 11,
        //
        // Summary:
        //     XPS FileFormat.
        XPS = 12,
        //
        // Summary:
        //     PDF FileFormat.
        PDF = 13
    }

    //
    // Summary:
    //     Describes hyperlink action.
    public enum HyperlinkActionType
    {
        //
        // Summary:
        //     The is not a valid value, it only used for check if is propertys has been set.
        None = -1,
        //
        // Summary:
        //     No action.
        NoAction = 0,
        //
        // Summary:
        //     Jump to URL page.
        Hyperlink = 1,
        //
        // Summary:
        //     Go to the first slide.
        GotoFirstSlide = 2,
        //
        // Summary:
        //     Go to the previous slide.
        GotoPrevSlide = 3,
        //
        // Summary:
        //     Go to the next slide.
        GotoNextSlide = 4,
        //
        // Summary:
        //     Go to the last slide.
        GotoLastSlide = 5,
        //
        // Summary:
        //     End current slide show.
        GotoEndShow = 6,
        //
        // Summary:
        //     Go to the last active slide.
        GotoLastViewedSlide = 7,
        //
        // Summary:
        //     Go to some slide.
        GotoSlide = 8,
        //
        // Summary:
        //     Start custom slide show.
        StartCustomSlideShow = 9,
        //
        // Summary:
        //     Open an exsiting file.
        OpenFile = 10,
        //
        // Summary:
        //     Open PowerPoint presentation.
        OpenPresentation = 11,
        //
        // Summary:
        //     Start or stop media.
        StartStopMedia = 12,
        //
        // Summary:
        //     Run marco.
        StartMacro = 13,
        //
        // Summary:
        //     Run program.
        StartProgram = 14
    }

    /// <summary>
    /// Mixed (-1) sits outside the real play modes. It stands for a selection whose items use
    /// different modes, so code that maps this enum to a file value must handle it apart from Auto,
    /// OnClick and Presentation.
    /// </summary>
    public enum AudioPlayMode
    {
        //
        // Summary:
        //     Mixed playing modes.
        Mixed = -1,
        //
        // Summary:
        //     Play the music automatically when the slide is shown.
        Auto = 0,
        //
        // Summary:
        //     Play the music when the sound icon is clicked.
        OnClick = 1,
        //
        // Summary:
        //     Play the music across all slides.
        Presentation = 2
    }

    /// <summary>
    /// Mixed (-1) has the same role as in AudioPlayMode: it reports differing volumes across a
    /// selection and is not a level of its own. Mute through Loud run 0 to 3 in rising order, so
    /// comparisons such as "at least Low" rely on these numbers staying ordered.
    /// </summary>
    public enum AudioVolumeType
    {
        //
        // Summary:
        //     Mixed volume settings.
        Mixed = -1,
        //
        // Summary:
        //     Mute.
        Mute = 0,
        //
        // Summary:
        //     Low volume.
        Low = 1,
        //
        // Summary:
        //     Medium volume.
        Medium = 2,
        //
        // Summary:
        //     Loud volume.
        Loud = 3
    }

    //
    // Summary:
    //     Represents a direction.
    public enum Direction : sbyte
    {
        //
        // Summary:
        //     Horizontal direction.
        Horizontal = 0,
        //
        // Summary:
        //     Vertical direction.
        Vertical = 1
    }

    //
    // Summary:
    //     Represents default font alignment for all paragraphs in one text frame.
    public enum FontAlignmentType
    {
        //
        // Summary:
        //     Represents none type, is not valid value, only used to check if TextFrame.FontAlignment
        //     has been set.
        None = -1,
        //
        // Summary:
        //     Automatic alignment is set by PowerPoint rule.
        Auto = 0,
        //
        // Summary:
        //     Eastern Asian characters snap to the top of the line(in a horizontal layout),
        //     or to the left of the line(in a vertical layout).Vertical and symbol characters,
        //     however, are aligned somewhere in the middle of the line. And Latin and other
        //     characters are aligned on the baseline of the line.
        Top = 1,
        //
        // Summary:
        //     Characters from any Asian or Western language are aligned on the horizontal
        //     center of the line(in a horizontal layout)or the vertical center(in a vertical
        //     layout).
        Center = 2,
        //
        // Summary:
        //     Characters from any Asian, Ethiopic, Khmer, Lao, Mao, Myanmar or Tai Le language
        //     snap to the bottom of the line(in a horizontal layout.)or to the right of the
        //     line(in a vertical layout). Western characters and digits are the baseline at
        //     the bottom of the line.
        Bottom = 3,
        //
        // Summary:
        //     Characters from any Asian, Ethiopic, Khmer, Lao, Mao, Myanmar or Tai Le language
        //     share a text baseline.In a horizontal layout, the Eastern Asian characters are
        //     positioned entirely below the baseline at the bottom of the line. Hanging punctuation
        //     is positioned entirely above the text baseline, unless it is split—that is,
        //     if it contains both Eastern Asian and Latin characters—in which case it follows
        //     all paragraph alignment rules. In a vertical layout, Eastern Asian characters
        //     are positioned entirely to the right to the baseline at the right of the line.
        //     Hanging punctuation is left to the baseline, like Eastern Asian characters, but
        //     moves downward to avoid any overlap between text and punctuation.
        Baseline = 4
    }

    //
    // Summary:
    //     Font collections index.
    public enum FontCollectionIndex : byte
    {
        //
        // Summary:
        //     None.
        None = 0,
        //
        // Summary:
        //     Indicate minor collection.
        Minor = 1,
        //
        // Summary:
        //     Indicate major collection.
        Major = 2
    }
}
