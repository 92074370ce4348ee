/// <summary>
/// Values are 320–336 without gaps, then 383, 448 and 449. No member is 0, so the default value has
/// no name.
/// </summary>
internal enum KeyCode4
{
	Code320 = 320,
	Code321 = 321,
	Code322 = 322,
	Code323 = 323,
	Code324 = 324,
	Code325 = 325,
	Code326 = 326,
	Code327 = 327,
	Code328 = 328,
	Code329 = 329,
	Code330 = 330,
	Code331 = 331,
	Code332 = 332,
	Code333 = 333,
	Code334 = 334,
	Code335 = 335,
	Code336 = 336,
	Code383 = 383,
	Code448 = 448,
	Code449 = 449
}
