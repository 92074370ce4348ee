// Other copies of types that are built from another file (moved out of Spire.Presentation.12.2.cs; listed in Copies.props).
using System;
using System.Drawing;

internal enum LineStyle2 : sbyte { Style0, Style1, Style2 }

internal enum RotationAngle : int { Rotate0 = 0, Rotate90 = 90, Rotate180 = 180, Rotate270 = 270 }

internal enum ToggleState2 : sbyte { Off, On }

internal enum BorderStyle2 : int { Style0, Style1, Style2 }

internal enum FontWeight : byte { Weight0, Weight1, Weight2, Weight3, Weight4, Weight5, Weight6, Weight7, Weight8, Weight9, Weight10, Weight11, Weight12, Weight13, Weight14 }

internal enum TextDirection : sbyte { Direction0, Direction1, Direction2, Direction3, Direction4, Direction5, Direction6, Direction7, Direction8, Direction9, Direction10, Direction11, Direction12, Direction13, Direction14 }

internal enum PageOrientation : byte { Orientation0, Orientation1, Orientation2 }

internal enum ErrorCode2 : int { None = -1, Code0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8, Code9, Code10, Code11, Code12, Code13, Code14, Code15, Code16, Code17, Code18, Code19, Code20, Code21, Code22, Code23, Code24, Code25, Code26, Code27, Code28, Code29, Code30, Code31, Code32, Code33, Code34, Code35, Code36, Code37, Code38, Code39, Code40, Code41, Code42, Code43, Code44, Code45, Code46, Code47, Code48, Code49 }
