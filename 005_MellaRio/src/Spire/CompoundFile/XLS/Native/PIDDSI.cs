namespace Spire.CompoundFile.XLS.Native
{
    /// <summary>
    /// Ids in the document summary property set, 2 to 16. They start at PID_FIRST_USABLE, since 0
    /// and 1 are PID_DICTIONARY and PID_CODEPAGE. BuiltInProperty stores each as id plus 998, e.g.
    /// PresFormat 3 becomes 1001.
    /// </summary>
    internal enum PIDDSI
    {
        /// <summary>
        /// PIDDSI_CATEGORY
        /// </summary>
        Category =   2,

        /// <summary>
        /// PIDDSI_PRESFORMAT
        /// </summary>
        PresFormat =  3,

        /// <summary>
        /// PIDDSI_BYTECOUNT
        /// </summary>
        ByteCount =   4,
        
        /// <summary>
        /// PIDDSI_LINECOUNT
        /// </summary>
        LineCount =   5,
        
        /// <summary>
        /// PIDDSI_PARCOUNT
        /// </summary>
        ParCount =   6,
        
        /// <summary>
        /// PIDDSI_SLIDECOUNT
        /// </summary>
        SlideCount =   7, 

        /// <summary>
        /// PIDDSI_NOTECOUNT
        /// </summary>
        NoteCount =   8, 
       
        /// <summary>
        /// PIDDSI_HIDDENCOUNT
        /// </summary>
        HiddenCount =   9,
        
        /// <summary>
        /// PIDDSI_MMCLIPCOUNT
        /// </summary>
        MmclipCount =  10,
        
        /// <summary>
        /// PIDDSI_SCALE
        /// </summary>
        Scale =  11, 
        
        /// <summary>
        /// PIDDSI_HEADINGPAIR
        /// </summary>
        HeadingPair =  12,
        
        /// <summary>
        /// PIDDSI_DOCPARTS
        /// </summary>
        DocParts =  13, 
        
        /// <summary>
        /// PIDDSI_MANAGER
        /// </summary>
        Manager =  14, 
        
        /// <summary>
        /// PIDDSI_COMPANY
        /// </summary>
        Company =  15, 
        
        /// <summary>
        /// PIDDSI_LINKSDIRTY
        /// </summary>
        LinksDirty = 16,
    }

}
