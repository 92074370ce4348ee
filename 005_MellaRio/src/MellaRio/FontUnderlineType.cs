/*
 * Plain underlines are 0 to 2, and the accounting variants jump to 33 and 34.
 */
namespace MellaRio;

public enum FontUnderlineType
{
	None,
	Single,
	Double,
	SingleAccounting = 33,
	DoubleAccounting
}
