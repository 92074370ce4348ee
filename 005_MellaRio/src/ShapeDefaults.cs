/*
 * Holds a single shared set of default shape property values, keyed by integer, along with typed
 * accessors and compile-time constants that repeat several of those values. The static constructor
 * creates the one instance and fills it through PropertyStore.SetValue. After that, GetDefault and
 * the typed accessors read entries back through GetValue, and GetSharedDefaults hands that same
 * instance to the PropertyStore base. Each accessor unboxes with a direct cast, so the runtime
 * type boxed under a key during setup must match that accessor's cast exactly, or the read throws.
 */
using System.Drawing;

internal class ShapeDefaults : PropertyStore
{
	/// <summary>
	/// The static constructor assigns this and fills it before any static member or instance of
	/// this type can be used, so code outside the type only ever sees it already seeded.
	/// </summary>
	private static readonly ShapeDefaults instance;

	/// <summary>
	/// These constants are compiled into every caller that uses them and are not read from the
	/// store. Editing one does not change the matching stored default, such as DefaultFillStyle and
	/// the value under key 911, so both must be changed together.
	/// </summary>
	internal const bool AllowSpill = false;

	internal const bool ClipToBounds = false;

	internal const bool EnableShadowHint = true;

	internal const bool ShowGridlines = false;

	internal const bool SnapToGrid = true;

	internal const int MinimumWidth = 0;

	internal const int MinimumHeight = 0;

	internal const int LeftInset = 0;

	internal const int TopInset = 0;

	/// <summary>
	/// Matches the 36.0 passed to UnitConverter.ToFixed for key 195. The constant keeps the plain
	/// double, while the store keeps whatever ToFixed returns.
	/// </summary>
	internal const double DefaultPointSize = 36.0;

	internal const int StartIndex = 0;

	internal const string EmptyText = "";

	internal const FillStyle2 DefaultFillStyle = FillStyle2.Value0;

	internal const LineDashStyle DefaultLineDash = LineDashStyle.Value0;

	/// <summary>
	/// This is Value2, not Value0, mirroring the entry under key 912. DefaultShadowStyle below
	/// likewise mirrors Value2 under key 914.
	/// </summary>
	internal const ArrowStyle DefaultArrowStyle = ArrowStyle.Value2;

	internal const ShadowStyle DefaultShadowStyle = ShadowStyle.Value2;

	/// <summary>
	/// Value3 mirrors the entry under key 4097, which DisplayMode reads.
	/// </summary>
	internal const ViewMode4 DefaultViewMode = ViewMode4.Value3;

	internal const double LeadingSpace = 0.0;

	internal const double TrailingSpace = 0.0;

	internal const double HeadSpace = 0.0;

	internal const double TailSpace = 0.0;

	internal const int RightInset = 0;

	internal const int BottomInset = 0;

	internal const int RotationAngle = 0;

	internal const int SkewAngle = 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVisible()
	{
		// The setup boxes true under key 944, so the shared default reads true. A null or non-bool
		// entry under this key would make the unboxing cast throw.
		return (bool)GetValue(944);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLockedAspect()
	{
		// Key 954 is seeded false in the static constructor, so the shared instance returns false
		// here.
		return (bool)GetValue(954);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal long ZOrderIndex()
	{
		// The setup stores 0L under key 4154 rather than an int 0 because unboxing a boxed int
		// with a (long) cast throws InvalidCastException. Any later value written under this key
		// has to be boxed as long too.
		return (long)GetValue(4154);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ViewMode4 DisplayMode()
	{
		// Key 4097 is seeded with ViewMode4.Value3, so on the shared instance this unboxing cast
		// returns Value3.
		return (ViewMode4)GetValue(4097);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ZoomMode ZoomLevel()
	{
		return (ZoomMode)GetValue(4098);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FillStyle2 FillKind()
	{
		// FillKind, LineDash, ArrowKind and ShadowKind read keys 911, 913, 912 and 914. The static
		// constructor seeds each of those keys with the same enum member as the matching Default
		// constant.
		return (FillStyle2)GetValue(911);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LineDashStyle LineDash()
	{
		return (LineDashStyle)GetValue(913);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrowStyle ArrowKind()
	{
		return (ArrowStyle)GetValue(912);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShadowStyle ShadowKind()
	{
		return (ShadowStyle)GetValue(914);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double OffsetX()
	{
		// Keys 4129 and 4130 are seeded with the double literal 0.0. An int 0 there would make
		// this double cast throw, because unboxing requires the exact boxed type.
		return (double)GetValue(4129);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double OffsetY()
	{
		return (double)GetValue(4130);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsDefaultViewMode()
	{
		// Compares against Value0, while the shared default under key 4097 is Value3, so on the
		// shared instance this returns false. It returns true only when DisplayMode yields Value0
		// for the instance it is called on.
		return DisplayMode() == ViewMode4.Value0;
	}

	/// <summary>
	/// Every ShapeDefaults object, the shared one included, returns the same static reference here,
	/// so the base class always reaches the one seeded instance.
	/// </summary>
	protected override PropertyStore GetSharedDefaults()
	{
		return instance;
	}

	internal static object GetDefault(int key)
	{
		// Reads a key straight from the shared instance without casting, so the caller gets the
		// boxed object. The caller must unbox it to exactly the type the static constructor stored
		// under that key.
		return instance.GetValue(key);
	}

	/// <summary>
	/// Runs once, before the first static member access or instance creation. It builds the
	/// instance and then seeds key-value pairs in clusters of nearby keys, not always in ascending
	/// order within a cluster.
	/// </summary>
	static ShapeDefaults()
	{
		instance = new ShapeDefaults();
		instance.SetValue(4, 0);
		instance.SetValue(119, (object)false);
		instance.SetValue(120, (object)false);
		instance.SetValue(121, (object)false);
		instance.SetValue(122, (object)false);
		instance.SetValue(123, (object)false);
		instance.SetValue(124, (object)false);
		instance.SetValue(125, (object)false);
		instance.SetValue(126, (object)false);
		instance.SetValue(127, (object)false);
		instance.SetValue(128, (object)0);
		// Keys 129 and 131 share one converted size, 7.2 points, and keys 130 and 132 share half
		// of it, 3.6 points. The pairs are written as 129, 131, then 130, 132.
		instance.SetValue(129, (object)UnitConverter.PointsToEmu(7.2));
		instance.SetValue(131, (object)UnitConverter.PointsToEmu(7.2));
		instance.SetValue(130, (object)UnitConverter.PointsToEmu(3.6));
		instance.SetValue(132, (object)UnitConverter.PointsToEmu(3.6));
		instance.SetValue(133, (object)OpenMode.Option0);
		instance.SetValue(134, (object)0);
		instance.SetValue(135, (object)GlowStyle.Value0);
		instance.SetValue(136, (object)MenuKind.Option0);
		instance.SetValue(137, (object)TreeMode.Option0);
		instance.SetValue(138, (object)0);
		instance.SetValue(187, (object)true);
		instance.SetValue(188, (object)false);
		instance.SetValue(189, (object)false);
		instance.SetValue(190, (object)false);
		instance.SetValue(191, (object)false);
		// Keys 192 and 193 start as a zero-length string rather than null. The later string.Empty
		// entries, and the "" literal under key 896, hold that same value.
		instance.SetValue(192, (object)string.Empty);
		instance.SetValue(193, (object)string.Empty);
		instance.SetValue(194, (object)NoticeKind.Option1);
		// Both doubles pass through UnitConverter.ToFixed before storage, so readers of keys 195
		// and 196 must cast to ToFixed's result type, not to double. ToFixed(1.0) recurs under
		// many later keys.
		instance.SetValue(195, (object)UnitConverter.ToFixed(36.0));
		instance.SetValue(196, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(197, (object)"Arial");
		instance.SetValue(240, (object)false);
		instance.SetValue(241, (object)false);
		instance.SetValue(242, (object)false);
		instance.SetValue(243, (object)false);
		instance.SetValue(244, (object)false);
		instance.SetValue(245, (object)false);
		instance.SetValue(246, (object)false);
		instance.SetValue(247, (object)false);
		instance.SetValue(248, (object)false);
		instance.SetValue(249, (object)false);
		instance.SetValue(250, (object)false);
		instance.SetValue(251, (object)false);
		instance.SetValue(252, (object)false);
		instance.SetValue(253, (object)false);
		instance.SetValue(254, (object)false);
		instance.SetValue(255, (object)false);
		instance.SetValue(256, (object)0);
		instance.SetValue(257, (object)0);
		instance.SetValue(258, (object)0);
		instance.SetValue(259, (object)0);
		instance.SetValue(261, (object)0);
		instance.SetValue(260, (object)0);
		instance.SetValue(404, (object)0);
		instance.SetValue(402, (object)0);
		instance.SetValue(401, (object)0);
		instance.SetValue(403, (object)0);
		// Color.Empty reports IsEmpty as true and does not compare equal to Color.Black,
		// Color.Transparent or any FromArgb result, so it stays distinct from every real color
		// stored below.
		instance.SetValue(263, (object)Color.Empty);
		instance.SetValue(264, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(265, (object)0);
		instance.SetValue(266, (object)0);
		instance.SetValue(316, (object)false);
		instance.SetValue(317, (object)false);
		instance.SetValue(318, (object)false);
		instance.SetValue(319, (object)false);
		// Null entries such as 325 and 326 fit only keys read as reference or nullable types.
		// Unboxing a null object to a value type with a direct cast throws NullReferenceException.
		instance.SetValue(325, (object)null);
		instance.SetValue(326, (object)null);
		instance.SetValue(327, (object)0);
		instance.SetValue(328, (object)0);
		instance.SetValue(329, (object)0);
		instance.SetValue(330, (object)0);
		instance.SetValue(331, (object)0);
		instance.SetValue(332, (object)0);
		instance.SetValue(333, (object)0);
		instance.SetValue(334, (object)0);
		instance.SetValue(335, (object)0);
		instance.SetValue(336, (object)0);
		instance.SetValue(337, (object)null);
		instance.SetValue(338, (object)null);
		instance.SetValue(339, (object)0);
		instance.SetValue(340, (object)0);
		instance.SetValue(341, (object)null);
		instance.SetValue(342, (object)null);
		instance.SetValue(343, (object)null);
		instance.SetValue(344, (object)PenStyle.Option0);
		instance.SetValue(378, (object)true);
		instance.SetValue(379, (object)true);
		instance.SetValue(380, (object)true);
		instance.SetValue(381, (object)false);
		instance.SetValue(382, (object)false);
		instance.SetValue(383, (object)true);
		instance.SetValue(384, (object)GradientStyle.Value0);
		// Keys 385 and 387 each pair Color.White with a ToFixed(1.0) entry directly after it,
		// under 386 and 388.
		instance.SetValue(385, (object)Color.White);
		instance.SetValue(386, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(387, (object)Color.White);
		instance.SetValue(388, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(395, (object)0);
		instance.SetValue(396, (object)0);
		instance.SetValue(397, (object)0);
		instance.SetValue(398, (object)0);
		instance.SetValue(399, (object)0);
		instance.SetValue(400, (object)0);
		instance.SetValue(405, (object)WrapMode3.Value0);
		instance.SetValue(406, (object)0);
		instance.SetValue(407, null);
		instance.SetValue(408, (object)0);
		instance.SetValue(409, (object)0);
		instance.SetValue(410, (object)0);
		instance.SetValue(411, (object)0);
		instance.SetValue(441, (object)false);
		instance.SetValue(442, (object)false);
		instance.SetValue(443, (object)true);
		instance.SetValue(444, (object)true);
		instance.SetValue(445, (object)true);
		instance.SetValue(446, (object)false);
		instance.SetValue(447, (object)false);
		instance.SetValue(4156, (object)default(Insets));
		instance.SetValue(4158, new Dimensions(100f, 100f));
		instance.SetValue(4157, (object)false);
		instance.SetValue(448, (object)Color.Black);
		instance.SetValue(449, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(450, (object)Color.White);
		instance.SetValue(452, (object)DayPart.Value0);
		instance.SetValue(458, (object)WrapMode3.Value0);
		instance.SetValue(459, (object)9525);
		instance.SetValue(461, (object)ScrollDirection.Value0);
		instance.SetValue(462, (object)ScaleMode2.Value0);
		instance.SetValue(463, null);
		instance.SetValue(464, (object)SearchScope.Value0);
		instance.SetValue(465, (object)SearchScope.Value0);
		instance.SetValue(466, (object)ContentKind.Value0);
		instance.SetValue(467, (object)ButtonKind.Value1);
		instance.SetValue(468, (object)ContentKind.Value0);
		instance.SetValue(469, (object)ButtonKind.Value1);
		instance.SetValue(470, (object)ConnectorStyle.Value2);
		instance.SetValue(471, (object)BorderStyle6.Value0);
		instance.SetValue(507, (object)false);
		instance.SetValue(508, (object)true);
		instance.SetValue(509, (object)true);
		instance.SetValue(510, (object)true);
		instance.SetValue(511, (object)false);
		instance.SetValue(512, (object)TransparencyMode.Value0);
		// The three-argument Color.FromArgb sets alpha to 255, so keys 513 and 514 hold opaque
		// grays of 128 and 203 per channel. They are unnamed colors, so they never compare equal
		// to a named Color even when the ARGB matches.
		instance.SetValue(513, (object)Color.FromArgb(128, 128, 128));
		instance.SetValue(514, (object)Color.FromArgb(203, 203, 203));
		instance.SetValue(516, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(517, (object)25400);
		instance.SetValue(518, (object)25400);
		instance.SetValue(519, (object)0);
		instance.SetValue(520, (object)0);
		instance.SetValue(521, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(522, (object)0);
		instance.SetValue(523, (object)0);
		instance.SetValue(524, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(525, (object)0);
		instance.SetValue(526, (object)0);
		instance.SetValue(527, (object)256);
		instance.SetValue(528, (object)0);
		instance.SetValue(529, (object)0);
		instance.SetValue(574, (object)false);
		instance.SetValue(575, (object)false);
		instance.SetValue(576, (object)TextAnchor2.Value1);
		instance.SetValue(577, (object)0);
		instance.SetValue(578, (object)0);
		// Keys 579 and 582 both get 65536, while keys 586 and 587 get 32768, exactly half of that.
		instance.SetValue(579, (object)65536);
		instance.SetValue(580, (object)0);
		instance.SetValue(581, (object)0);
		instance.SetValue(582, (object)65536);
		instance.SetValue(583, (object)0);
		instance.SetValue(584, (object)0);
		instance.SetValue(585, (object)256);
		instance.SetValue(586, (object)32768);
		instance.SetValue(587, (object)32768);
		instance.SetValue(639, (object)false);
		instance.SetValue(640, (object)0);
		instance.SetValue(641, (object)65536);
		instance.SetValue(642, (object)5);
		instance.SetValue(643, (object)12700);
		instance.SetValue(644, (object)0);
		instance.SetValue(645, (object)457200);
		instance.SetValue(646, (object)PositionMode.Value0);
		instance.SetValue(647, (object)Color.Empty);
		instance.SetValue(648, (object)Color.Empty);
		instance.SetValue(700, (object)false);
		instance.SetValue(701, (object)false);
		instance.SetValue(702, (object)false);
		instance.SetValue(703, (object)true);
		instance.SetValue(704, (object)0);
		instance.SetValue(705, (object)0);
		instance.SetValue(706, (object)100);
		instance.SetValue(707, (object)0);
		instance.SetValue(708, (object)0);
		instance.SetValue(709, (object)0);
		instance.SetValue(710, (object)0);
		instance.SetValue(711, (object)0);
		instance.SetValue(712, (object)0);
		instance.SetValue(713, (object)HorizontalAlign.Value0);
		instance.SetValue(714, (object)30000);
		instance.SetValue(715, (object)1250000);
		// Keys 715 and 716 hold one magnitude with opposite signs, 1250000 and -1250000. Keys 718
		// and 719 do the same with 32768 and -32768.
		instance.SetValue(716, (object)(-1250000));
		instance.SetValue(717, (object)9000000);
		instance.SetValue(718, (object)32768);
		instance.SetValue(719, (object)(-32768));
		instance.SetValue(720, (object)(-8847360));
		instance.SetValue(721, (object)50);
		instance.SetValue(722, (object)20000);
		instance.SetValue(723, (object)50000);
		instance.SetValue(724, (object)0);
		// The triplet 0, 10000, 38000 under keys 724 to 726 repeats under 728 to 730. Key 723 is
		// 50000 and key 727 is its negative.
		instance.SetValue(725, (object)10000);
		instance.SetValue(726, (object)38000);
		instance.SetValue(727, (object)(-50000));
		instance.SetValue(728, (object)0);
		instance.SetValue(729, (object)10000);
		instance.SetValue(730, (object)38000);
		instance.SetValue(763, (object)true);
		instance.SetValue(764, (object)false);
		instance.SetValue(765, (object)true);
		instance.SetValue(766, (object)true);
		instance.SetValue(767, (object)false);
		instance.SetValue(771, (object)VerticalAlign.Value3);
		instance.SetValue(772, (object)AutoFitMode.Value1);
		// Keys 772 to 774 all take AutoFitMode.Value1.
		instance.SetValue(773, (object)AutoFitMode.Value1);
		instance.SetValue(774, (object)AutoFitMode.Value1);
		instance.SetValue(777, (object)WrapSide.Value0);
		instance.SetValue(778, (object)OrientationMode.Value0);
		instance.SetValue(826, (object)false);
		instance.SetValue(827, (object)false);
		instance.SetValue(828, (object)false);
		instance.SetValue(830, (object)false);
		instance.SetValue(832, (object)StrokeCap.Value2);
		instance.SetValue(833, (object)UnitConverter.PointsToEmu(6.0));
		instance.SetValue(834, (object)StrokeJoin.Value0);
		instance.SetValue(835, (object)MarkerStyle.Value3);
		instance.SetValue(836, (object)UnitConverter.PointsToEmu(9.0));
		instance.SetValue(837, (object)0);
		instance.SetValue(889, (object)false);
		instance.SetValue(890, (object)false);
		instance.SetValue(891, (object)true);
		instance.SetValue(892, (object)false);
		instance.SetValue(893, (object)false);
		instance.SetValue(894, (object)false);
		instance.SetValue(895, (object)false);
		instance.SetValue(896, (object)"");
		instance.SetValue(897, (object)string.Empty);
		instance.SetValue(898, (object)string.Empty);
		instance.SetValue(899, null);
		instance.SetValue(900, (object)UnitConverter.PointsToEmu(9.0));
		instance.SetValue(901, (object)0);
		instance.SetValue(902, (object)UnitConverter.PointsToEmu(9.0));
		instance.SetValue(903, (object)0);
		instance.SetValue(909, (object)string.Empty);
		instance.SetValue(910, (object)string.Empty);
		// These four entries are the ones FillKind, LineDash, ArrowKind and ShadowKind unbox.
		// Replacing a member with one of a different enum type would make that accessor's cast
		// throw.
		instance.SetValue(911, (object)FillStyle2.Value0);
		instance.SetValue(913, (object)LineDashStyle.Value0);
		instance.SetValue(912, (object)ArrowStyle.Value2);
		instance.SetValue(914, (object)ShadowStyle.Value2);
		instance.SetValue(915, (object)1000);
		instance.SetValue(916, (object)RenderStyle.Code1);
		instance.SetValue(919, (object)string.Empty);
		// The true under key 944 is what IsVisible returns on the shared instance.
		instance.SetValue(944, (object)true);
		instance.SetValue(945, (object)false);
		instance.SetValue(946, (object)false);
		instance.SetValue(947, (object)false);
		instance.SetValue(948, (object)false);
		instance.SetValue(950, (object)true);
		instance.SetValue(951, (object)false);
		instance.SetValue(952, (object)false);
		instance.SetValue(953, (object)false);
		instance.SetValue(954, (object)false);
		instance.SetValue(955, (object)false);
		instance.SetValue(956, (object)false);
		instance.SetValue(957, (object)false);
		instance.SetValue(958, (object)false);
		instance.SetValue(959, (object)true);
		instance.SetValue(1280, (object)ImageFormat5.Value0);
		instance.SetValue(1281, (object)0);
		instance.SetValue(1284, null);
		instance.SetValue(1285, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(1286, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(1287, (object)12);
		instance.SetValue(1288, null);
		instance.SetValue(1289, (object)UnitConverter.ToFixed(1.0));
		instance.SetValue(1340, (object)false);
		instance.SetValue(1341, (object)false);
		instance.SetValue(1342, (object)false);
		instance.SetValue(1343, (object)false);
		instance.SetValue(4096, (object)BorderStyle4.Value0);
		// This seeds the Value3 that DisplayMode reads and that makes IsDefaultViewMode return
		// false on the shared instance.
		instance.SetValue(4097, (object)ViewMode4.Value3);
		instance.SetValue(4098, (object)ZoomMode.Value0);
		instance.SetValue(4099, (object)false);
		instance.SetValue(4125, (object)0);
		instance.SetValue(4126, (object)0);
		// Keys 4127 and 4128 both start at 21600, while 4125 and 4126 start at 0.
		instance.SetValue(4127, (object)21600);
		instance.SetValue(4128, (object)21600);
		instance.SetValue(4102, null);
		instance.SetValue(4103, (object)string.Empty);
		instance.SetValue(4104, (object)string.Empty);
		instance.SetValue(4110, null);
		instance.SetValue(4111, null);
		instance.SetValue(4112, null);
		instance.SetValue(4113, (object)string.Empty);
		instance.SetValue(4114, (object)string.Empty);
		instance.SetValue(4115, (object)string.Empty);
		instance.SetValue(4116, (object)false);
		instance.SetValue(4117, (object)false);
		instance.SetValue(4118, (object)InputMode.Code0);
		instance.SetValue(4119, (object)0);
		instance.SetValue(4120, (object)string.Empty);
		// Keys 4121 and 4122 both take ViewState.Code255.
		instance.SetValue(4121, (object)ViewState.Code255);
		instance.SetValue(4122, (object)ViewState.Code255);
		instance.SetValue(4123, (object)false);
		instance.SetValue(4124, (object)0);
		// Keys 4129 to 4132 are all boxed doubles, and only 4129 and 4130 have typed accessors in
		// this class.
		instance.SetValue(4129, (object)0.0);
		instance.SetValue(4130, (object)0.0);
		instance.SetValue(4131, (object)0.0);
		instance.SetValue(4132, (object)0.0);
		// Keys 1984 to 1987 are written out of numeric order, 1986 and 1987 first, and each
		// receives an int 0.
		instance.SetValue(1986, (object)0);
		instance.SetValue(1987, (object)0);
		instance.SetValue(1984, (object)0);
		instance.SetValue(1985, (object)0);
		instance.SetValue(1988, (object)StatusCode.Value1);
		instance.SetValue(1989, (object)ErrorCode3.Value1);
		instance.SetValue(4154, 0L);
		// Key 4155 is seeded directly after the long-typed key 4154, with an enum member rather
		// than a number.
		instance.SetValue(4155, (object)TokenKind3.Value5);
		instance.SetValue(1855, (object)false);
		// In this block, null entries under keys 1921 to 1928 interleave with boolean keys 1980 to
		// 1983, of which only 1980 starts true.
		instance.SetValue(1927, null);
		instance.SetValue(1981, (object)false);
		instance.SetValue(1921, null);
		instance.SetValue(1983, (object)false);
		instance.SetValue(1922, null);
		instance.SetValue(1980, (object)true);
		instance.SetValue(1926, null);
		instance.SetValue(1982, (object)false);
		instance.SetValue(1928, null);
		instance.SetValue(1923, null);
		instance.SetValue(1924, null);
		instance.SetValue(1925, null);
		// Keys 824 and 825 both start false and are seeded last, apart from the 826 to 830
		// booleans set earlier.
		instance.SetValue(824, (object)false);
		instance.SetValue(825, (object)false);
	}
}
