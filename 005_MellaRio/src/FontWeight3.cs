/// <summary>
/// Values cover 136–175 without gaps, plus 255. The declaration order is not numeric: 174 and 175
/// sit after 153, and 154 and 155 come last. Sorting by value does not follow this listing, and
/// every value is unique.
/// </summary>
internal enum FontWeight3
{
	Code136 = 136,
	Code137 = 137,
	Code138 = 138,
	Code139 = 139,
	Code140 = 140,
	Code141 = 141,
	Code142 = 142,
	Code143 = 143,
	Code144 = 144,
	Code145 = 145,
	Code146 = 146,
	Code147 = 147,
	Code148 = 148,
	Code149 = 149,
	Code150 = 150,
	Code151 = 151,
	Code152 = 152,
	Code153 = 153,
	Code174 = 174,
	Code175 = 175,
	Code156 = 156,
	Code157 = 157,
	Code158 = 158,
	Code159 = 159,
	Code160 = 160,
	Code161 = 161,
	Code162 = 162,
	Code163 = 163,
	Code164 = 164,
	Code165 = 165,
	Code166 = 166,
	Code167 = 167,
	Code168 = 168,
	Code169 = 169,
	Code170 = 170,
	Code171 = 171,
	Code172 = 172,
	Code173 = 173,
	Code154 = 154,
	Code155 = 155,
	Code255 = 255
}
