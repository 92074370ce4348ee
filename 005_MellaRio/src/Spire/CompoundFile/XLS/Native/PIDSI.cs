namespace Spire.CompoundFile.XLS.Native
{
    /// <summary>
    /// Ids in the summary information property set, 2 to 19, starting at PID_FIRST_USABLE.
    /// BuiltInProperty uses the same numbers, so a value casts between the two enums unchanged.
    /// Keep both in step. Numbers 2 to 16 also occur in PIDDSI, so a number alone does not identify
    /// its set.
    /// </summary>
    internal enum PIDSI
    {
        /// <summary>
        /// PIDSI_TITLE
        /// </summary>
        Title =   2,
        /// <summary>
        /// PIDSI_SUBJECT
        /// </summary>
        Subject =   3,
        /// <summary>
        /// PIDSI_AUTHOR
        /// </summary>
        Author =   4,
        /// <summary>
        /// PIDSI_KEYWORDS
        /// </summary>
        Keywords =   5,
        /// <summary>
        /// PIDSI_COMMENTS
        /// </summary>
        Comments =   6,
        /// <summary>
        /// PIDSI_TEMPLATE
        /// </summary>
        Template =   7,
        /// <summary>
        /// PIDSI_LASTAUTHOR
        /// </summary>
        LastAuthor =   8,
        /// <summary>
        /// PIDSI_REVNUMBER
        /// </summary>
        Revnumber =   9,
        /// <summary>
        /// PIDSI_EDITTIME
        /// </summary>
        EditTime =  10,
        /// <summary>
        /// PIDSI_LASTPRINTED
        /// </summary>
        LastPrinted = 11,
        /// <summary>
        /// PIDSI_CREATE_DTM
        /// </summary>
        Create_dtm = 12, 
        /// <summary>
        /// PIDSI_LASTSAVE_DTM
        /// </summary>
        LastSave_dtm =  13,
        /// <summary>
        /// PIDSI_PAGECOUNT
        /// </summary>
        Pagecount =  14,
        /// <summary>
        /// PIDSI_WORDCOUNT
        /// </summary>
        Wordcount =  15,
        /// <summary>
        /// PIDSI_CHARCOUNT
        /// </summary>
        Charcount =  16,
        /// <summary>
        /// PIDSI_THUMBNAIL
        /// </summary>
        Thumbnail =  17,
        /// <summary>
        /// PIDSI_APPNAME
        /// </summary>
        Appname =  18,
        /// <summary>
        /// PIDSI_DOC_SECURITY
        /// </summary>
        Doc_security =  19,
    }
}
