// spr5085: holder of one of the code's hidden strings (the name prefix of the guide formulas that
// AnimationEffectTables adds), written from its caller: this fragment holds no definition of it. The string stays blank.
internal static class spr5085
{
	internal static readonly string spr7554 = "";
}
