/*
 * Declares an sbyte-backed enum of sixty-five members numbered 0 to 64, and a filter interface
 * whose single method answers whether one RecordBase is accepted.
 */
using System.Web;
using System.ComponentModel;
using System.Xml.Serialization;

internal enum Category : sbyte
{
	Option0,
	Option1,
	Option2,
	Option3,
	Option4,
	Option5,
	Option6,
	Option7,
	Option8,
	Option9,
	Option10,
	Option11,
	Option12,
	Option13,
	Option14,
	Option15,
	Option16,
	Option17,
	Option18,
	Option19,
	Option20,
	Option21,
	Option22,
	Option23,
	Option24,
	Option25,
	Option26,
	Option27,
	Option28,
	Option29,
	Option30,
	Option31,
	Option32,
	Option33,
	Option34,
	Option35,
	Option36,
	Option37,
	Option38,
	Option39,
	Option40,
	Option41,
	Option42,
	Option43,
	Option44,
	Option45,
	Option46,
	Option47,
	Option48,
	Option49,
	Option50,
	Option51,
	Option52,
	Option53,
	Option54,
	Option55,
	Option56,
	Option57,
	Option58,
	Option59,
	Option60,
	Option61,
	Option62,
	Option63,
	/// <summary>
	/// Option64 holds 64, the highest value here; an sbyte-backed enum can go up to 127.
	/// </summary>
	Option64,
}
internal interface IRecordFilter
{
	/// <summary>
	/// Implementations return true when the given record passes the filter.
	/// </summary>
	bool Accepts(RecordBase arg2);
}
