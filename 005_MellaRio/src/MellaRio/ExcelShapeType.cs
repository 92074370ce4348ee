/*
 * Values are declared out of order, and EmbeddedOLEObject and OleObject both equal 7. An implicit
 * member takes its predecessor plus one, so Rectangle is 2 and DialogBox is 15.
 */
namespace MellaRio;

public enum ExcelShapeType
{
	Unknown,
	Chart = 3,
	Comment = 4,
	Group = 6,
	EmbeddedOLEObject,
	FormControl,
	Picture = 13,
	TextBox = 17,
	Oval = 22,
	PrstGomShape = 24,
	OleObject = 7,
	Arc = 260,
	ScrollBar = 273,
	Button = 263,
	Line = 1,
	Rectangle,
	Polygon = 9,
	CheckBox = 11,
	RadioButton = 12,
	Label = 14,
	DialogBox,
	Spinner,
	ListBox = 18,
	GroupBox,
	ComboBox,
	CellsDrawing = 30
}
