// SlideSizeType: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum SlideSizeType
{
    A3 = 0,
    A4 = 1,
    B4ISO = 2,
    B4JIS = 3,
    B5ISO = 4,
    B5JIS = 5,
    Banner = 6,
    Custom = 7,
    Film35mm = 8,
    HagakiCard = 9,
    Ledger = 10,
    Letter = 11,
    Overhead = 12,
    Screen16x10 = 13,
    Screen16x9 = 14,
    Screen4x3 = 15
}
