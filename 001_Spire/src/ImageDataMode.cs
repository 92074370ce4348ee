// ImageDataMode: the format of a picture record, its record type less 0xF018 (the first picture record type).
// Written from its callers (ImageRecord2.Format).
internal enum ImageDataMode
{
    Unknown = 1,
    Emf = 2,
    Wmf = 3,
    Pict = 4,
    Jpeg = 5,
    Png = 6,
    Dib = 7
}
