/*
 * Defines six runs of three consecutive values, starting at 0x00, then 0x10 up to 0x50; Option33
 * is 0x21.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Placement : int
{
	Option0,
	Option1,
	Option2,
	Option16 = 0x10,
	Option17,
	Option18,
	Option32 = 0x20,
	Option33,
	Option34,
	Option48 = 0x30,
	Option49,
	Option50,
	Option64 = 0x40,
	Option65,
	Option66,
	Option80 = 0x50,
	Option81,
	Option82
};
