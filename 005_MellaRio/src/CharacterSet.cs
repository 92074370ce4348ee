/// <summary>
/// Names a run of 172 consecutive codes from 64 to 235, so each OptionN equals N + 64: Option0 is
/// 64, Option100 is 164 and Option171 is 235. Every value fits in a byte, so a member can be cast
/// to byte and back without loss. Values below 64 or above 235, including the 0 of an unset field,
/// have no member: Enum.IsDefined returns false for them and ToString prints the bare number. Going
/// from a code back to its member index is a subtraction, so code 100 minus 64 gives Option36.
/// </summary>
internal enum CharacterSet
{
    Option0 = 64,

    Option1 = 65,

    Option2 = 66,

    Option3 = 67,

    Option4 = 68,

    Option5 = 69,

    Option6 = 70,

    Option7 = 71,

    Option8 = 72,

    Option9 = 73,

    Option10 = 74,

    Option11 = 75,

    Option12 = 76,

    Option13 = 77,

    Option14 = 78,

    Option15 = 79,

    Option16 = 80,

    Option17 = 81,

    Option18 = 82,

    Option19 = 83,

    Option20 = 84,

    Option21 = 85,

    Option22 = 86,

    Option23 = 87,

    Option24 = 88,

    Option25 = 89,

    Option26 = 90,

    Option27 = 91,

    Option28 = 92,

    Option29 = 93,

    Option30 = 94,

    Option31 = 95,

    Option32 = 96,

    Option33 = 97,

    Option34 = 98,

    Option35 = 99,

    Option36 = 100,

    Option37 = 101,

    Option38 = 102,

    Option39 = 103,

    Option40 = 104,

    Option41 = 105,

    Option42 = 106,

    Option43 = 107,

    Option44 = 108,

    Option45 = 109,

    Option46 = 110,

    Option47 = 111,

    Option48 = 112,

    Option49 = 113,

    Option50 = 114,

    Option51 = 115,

    Option52 = 116,

    Option53 = 117,

    Option54 = 118,

    Option55 = 119,

    Option56 = 120,

    Option57 = 121,

    Option58 = 122,

    Option59 = 123,

    Option60 = 124,

    Option61 = 125,

    Option62 = 126,

    Option63 = 127,

    Option64 = 128,

    Option65 = 129,

    Option66 = 130,

    Option67 = 131,

    Option68 = 132,

    Option69 = 133,

    Option70 = 134,

    Option71 = 135,

    Option72 = 136,

    Option73 = 137,

    Option74 = 138,

    Option75 = 139,

    Option76 = 140,

    Option77 = 141,

    Option78 = 142,

    Option79 = 143,

    Option80 = 144,

    Option81 = 145,

    Option82 = 146,

    Option83 = 147,

    Option84 = 148,

    Option85 = 149,

    Option86 = 150,

    Option87 = 151,

    Option88 = 152,

    Option89 = 153,

    Option90 = 154,

    Option91 = 155,

    Option92 = 156,

    Option93 = 157,

    Option94 = 158,

    Option95 = 159,

    Option96 = 160,

    Option97 = 161,

    Option98 = 162,

    Option99 = 163,

    Option100 = 164,

    Option101 = 165,

    Option102 = 166,

    Option103 = 167,

    Option104 = 168,

    Option105 = 169,

    Option106 = 170,

    Option107 = 171,

    Option108 = 172,

    Option109 = 173,

    Option110 = 174,

    Option111 = 175,

    Option112 = 176,

    Option113 = 177,

    Option114 = 178,

    Option115 = 179,

    Option116 = 180,

    Option117 = 181,

    Option118 = 182,

    Option119 = 183,

    Option120 = 184,

    Option121 = 185,

    Option122 = 186,

    Option123 = 187,

    Option124 = 188,

    Option125 = 189,

    Option126 = 190,

    Option127 = 191,

    Option128 = 192,

    Option129 = 193,

    Option130 = 194,

    Option131 = 195,

    Option132 = 196,

    Option133 = 197,

    Option134 = 198,

    Option135 = 199,

    Option136 = 200,

    Option137 = 201,

    Option138 = 202,

    Option139 = 203,

    Option140 = 204,

    Option141 = 205,

    Option142 = 206,

    Option143 = 207,

    Option144 = 208,

    Option145 = 209,

    Option146 = 210,

    Option147 = 211,

    Option148 = 212,

    Option149 = 213,

    Option150 = 214,

    Option151 = 215,

    Option152 = 216,

    Option153 = 217,

    Option154 = 218,

    Option155 = 219,

    Option156 = 220,

    Option157 = 221,

    Option158 = 222,

    Option159 = 223,

    Option160 = 224,

    Option161 = 225,

    Option162 = 226,

    Option163 = 227,

    Option164 = 228,

    Option165 = 229,

    Option166 = 230,

    Option167 = 231,

    Option168 = 232,

    Option169 = 233,

    Option170 = 234,

    Option171 = 235
}
