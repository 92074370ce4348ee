internal partial class FormulaEvaluator3 {
	/// <summary>
	/// Evaluates both child operands, then applies CompareValues with the code held in A_0.Data[0].
	/// If either operand is an array, it compares element by element and returns a jagged array;
	/// otherwise it compares once. The left operand is tested first, so if both are arrays the left
	/// one sets the shape and the whole right value is the second argument of each comparison.
	/// </summary>
	private object EvaluateArray2(RecordNode A_0, Cell4 A_1) {
		RecordNode a;
		a = (RecordNode)A_0.Children[0];
		RecordNode b;
		b = (RecordNode)A_0.Children[1];
		object c;
		object d;
		OperandKind2 @do;
		@do = a.Kind;
		// Only Reference, Function and ReferenceOpPtg operands are evaluated; any other kind
		// yields null, which CompareValues handles as an empty operand.
		switch (@do) {
		case OperandKind2.Reference:
		{
			c = ReadCellValue(a, A_1);
			break;
		}
		case OperandKind2.Function:
		{
			c = EvaluateFunction(a, A_1);
			break;
		}
		case OperandKind2.ReferenceOpPtg:
		{
			c = aasy(a, A_1);
			break;
		}
		default:
		{
			c = null;
			break;
		}
		}
		OperandKind2 dv;
		dv = b.Kind;
		switch (dv) {
		case OperandKind2.Reference:
		{
			d = ReadCellValue(b, A_1);
			break;
		}
		case OperandKind2.Function:
		{
			d = EvaluateFunction(b, A_1);
			break;
		}
		case OperandKind2.ReferenceOpPtg:
		{
			d = aasy(b, A_1);
			break;
		}
		default:
		{
			d = null;
			break;
		}
		}
		// The left array is cast to object[][], and every result row takes the width of the first
		// row. Example: rows {1, 2} and null give a 2×2 result whose second row holds two copies
		// of CompareValues(null, d, code).
		if (c is System.Array) {
			object[][] e;
			e = (object[][])c;
			object[][] g;
			g = new object[e.Length][];
			int i;
			i = e[0].Length;
			int l;
			for (l = 0;l < e.Length;l++) {
				object[] n;
				n = e[l];
				g[l] = new object[i];
				if (n != null) {
					int s;
					for (s = 0;s < n.Length;s++) {
						object t;
						t = n[s];
						g[l][s] = CompareValues(t, d, A_0.Data[0]);
					}
				}
				else {
					// A null row is compared as empty once, and that single result fills all i
					// cells of the row.
					object o;
					o = CompareValues(null, d, A_0.Data[0]);
					int r;
					for (r = 0;r < i;r++) {
						g[l][r] = o;
					}
				}
			}
			return g;
		}
		// With a scalar left side, each element of each inner array becomes the second argument
		// and c stays first; each result row keeps its own inner array's length, so rows can
		// differ in length here.
		if (d is System.Array) {
			System.Array w;
			w = (System.Array)d;
			object[][] x;
			x = new object[w.Length][];
			int y;
			for (y = 0;y < w.Length;y++) {
				System.Array @as;
				@as = (System.Array)w.GetValue(y);
				x[y] = new object[@as.Length];
				int by;
				for (by = 0;by < @as.Length;by++) {
					object cr;
					cr = @as.GetValue(by);
					x[y][by] = CompareValues(c, cr, A_0.Data[0]);
				}
			}
			return x;
		}
		// This applies only on the scalar path: when the cell's uay().agqk().lqd() chain is true,
		// strings that are blank after trimming become 0d. Example: "  " against 5 then compares
		// 0d with 5.
		if (A_1 != null) {
			if (A_1.uay().agqk().lqd()) {
				if (c != null) {
					if (c is string) {
						if (((string)c).Trim() == "") {
							c = 0d;
						}
					}
				}
				if (d != null) {
					if (d is string) {
						if (((string)d).Trim() == "") {
							d = 0d;
						}
					}
				}
			}
		}
		return CompareValues(c, d, A_0.Data[0]);
	}

	/// <summary>
	/// Returns an ErrorValue operand unchanged, checking the left one first. It then handles a null
	/// on either side by code and type, and passes two non-null values to CellValueComparer. Codes
	/// outside 9–14 return null in every branch.
	/// </summary>
	private object CompareValues(object A_0, object A_1, byte A_2) {
		if (A_0 is ErrorValue) {
			return A_0;
		}
		if (A_1 is ErrorValue) {
			return A_1;
		}
		if (A_0 == null) {
			// Both operands empty: codes 10, 11 and 12 give true, and 9, 13 and 14 give false.
			if (A_1 == null) {
				switch (A_2) {
				case 9:
				{
					return false;
				}
				case 10:
				case 11:
				case 12:
				{
					return true;
				}
				case 13:
				case 14:
				{
					return false;
				}
				default:
				{
					return null;
				}
				}
			}
			// Left empty, right present: the result depends on the right value's TypeCode.
			// Doubles, and DateTimes turned into numbers by DateConverter.avgo, are compared with
			// 0, so the empty side acts as zero. Strings matter only for codes 11 and 14 (equal to
			// "" or not), and other types take each code's default. Example: code 10 with -3.0
			// gives false, and code 12 with -3.0 gives true.
			switch (A_2) {
			case 9:
			{
				switch (System.Type.GetTypeCode(A_1.GetType())) {
				case System.TypeCode.Boolean:
				{
					return (bool)A_1;
				}
				case System.TypeCode.Double:
				{
					return !((double)A_1 <= 0);
				}
				case System.TypeCode.DateTime:
				{
					return !(DateConverter.avgo((System.DateTime)A_1, ApplicationContext.afok().zqz()) <= 0);
				}
				default:
				{
					return true;
				}
				}
			}
			case 10:
			{
				switch (System.Type.GetTypeCode(A_1.GetType())) {
				case System.TypeCode.Double:
				{
					return (double)A_1 >= 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_1, ApplicationContext.afok().zqz()) >= 0;
				}
				default:
				{
					return true;
				}
				}
			}
			case 11:
			{
				switch (System.Type.GetTypeCode(A_1.GetType())) {
				case System.TypeCode.Boolean:
				{
					return !(bool)A_1;
				}
				case System.TypeCode.Double:
				{
					return (double)A_1 == 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_1, ApplicationContext.afok().zqz()) == 0;
				}
				case System.TypeCode.String:
				{
					return (string)A_1 == "";
				}
				default:
				{
					return false;
				}
				}
			}
			case 12:
			{
				switch (System.Type.GetTypeCode(A_1.GetType())) {
				case System.TypeCode.Boolean:
				{
					return !(bool)A_1;
				}
				case System.TypeCode.Double:
				{
					return (double)A_1 <= 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_1, ApplicationContext.afok().zqz()) <= 0;
				}
				default:
				{
					return false;
				}
				}
			}
			case 13:
			{
				switch (System.Type.GetTypeCode(A_1.GetType())) {
				case System.TypeCode.Double:
				{
					return (double)A_1 < 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_1, ApplicationContext.afok().zqz()) < 0;
				}
				default:
				{
					return false;
				}
				}
			}
			case 14:
			{
				switch (System.Type.GetTypeCode(A_1.GetType())) {
				case System.TypeCode.Boolean:
				{
					return (bool)A_1;
				}
				case System.TypeCode.Double:
				{
					return (double)A_1 != 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_1, ApplicationContext.afok().zqz()) != 0;
				}
				case System.TypeCode.String:
				{
					return !((string)A_1 == "");
				}
				default:
				{
					return true;
				}
				}
			}
			}
			return null;
		}
		// Right empty, left present: the same zero-based rules apply with the empty value on the
		// other side, so the sense of each test flips. Example: code 9 with -1.0 gives true, and
		// code 13 with 2.0 gives true; for code 12 only numbers and dates are tested, and any
		// other type gives true.
		if (A_1 == null) {
			switch (A_2) {
			case 9:
			{
				switch (System.Type.GetTypeCode(A_0.GetType())) {
				case System.TypeCode.Double:
				{
					return (double)A_0 < 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_0, ApplicationContext.afok().zqz()) < 0;
				}
				default:
				{
					return false;
				}
				}
			}
			case 10:
			{
				switch (System.Type.GetTypeCode(A_0.GetType())) {
				case System.TypeCode.Boolean:
				{
					return !(bool)A_0;
				}
				case System.TypeCode.Double:
				{
					return (double)A_0 <= 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_0, ApplicationContext.afok().zqz()) <= 0;
				}
				default:
				{
					return false;
				}
				}
			}
			case 11:
			{
				switch (System.Type.GetTypeCode(A_0.GetType())) {
				case System.TypeCode.Boolean:
				{
					return !(bool)A_0;
				}
				case System.TypeCode.Double:
				{
					return (double)A_0 == 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_0, ApplicationContext.afok().zqz()) == 0;
				}
				case System.TypeCode.String:
				{
					return (string)A_0 == "";
				}
				default:
				{
					return false;
				}
				}
			}
			case 12:
			{
				switch (System.Type.GetTypeCode(A_0.GetType())) {
				case System.TypeCode.Double:
				{
					return (double)A_0 >= 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_0, ApplicationContext.afok().zqz()) >= 0;
				}
				default:
				{
					return true;
				}
				}
			}
			case 13:
			{
				switch (System.Type.GetTypeCode(A_0.GetType())) {
				case System.TypeCode.Boolean:
				{
					return (bool)A_0;
				}
				case System.TypeCode.Double:
				{
					return (double)A_0 > 0;
				}
				case System.TypeCode.DateTime:
				{
					return DateConverter.avgo((System.DateTime)A_0, ApplicationContext.afok().zqz()) > 0;
				}
				default:
				{
					return true;
				}
				}
			}
			case 14:
			{
				switch (System.Type.GetTypeCode(A_0.GetType())) {
				case System.TypeCode.Boolean:
				{
					return (bool)A_0;
				}
				case System.TypeCode.Double:
				{
					return !((double)A_0 == 0);
				}
				case System.TypeCode.DateTime:
				{
					return !(DateConverter.avgo((System.DateTime)A_0, ApplicationContext.afok().zqz()) == 0);
				}
				case System.TypeCode.String:
				{
					return !((string)A_0 == "");
				}
				default:
				{
					return true;
				}
				}
			}
			}
			return null;
		}
		// All six codes make the same call with the same arguments. A_2 is not passed, so the
		// result is whatever the comparer returns for the two values, the empty string and the
		// context value from zqz().
		switch (A_2) {
		case 9:
		{
			return CellValueComparer.CompareValuesWithCulture(A_0, A_1, "", ApplicationContext.afok().zqz());
		}
		case 10:
		{
			return CellValueComparer.CompareValuesWithCulture(A_0, A_1, "", ApplicationContext.afok().zqz());
		}
		case 11:
		{
			return CellValueComparer.CompareValuesWithCulture(A_0, A_1, "", ApplicationContext.afok().zqz());
		}
		case 12:
		{
			return CellValueComparer.CompareValuesWithCulture(A_0, A_1, "", ApplicationContext.afok().zqz());
		}
		case 13:
		{
			return CellValueComparer.CompareValuesWithCulture(A_0, A_1, "", ApplicationContext.afok().zqz());
		}
		case 14:
		{
			return CellValueComparer.CompareValuesWithCulture(A_0, A_1, "", ApplicationContext.afok().zqz());
		}
		}
		return null;
	}

	/// <summary>
	/// Converts the first operand with ValueConverter.amjs and returns it unchanged if it is not a
	/// double, for example an error. The number is then turned into a DateTime by
	/// DateConverter.avgo. The second operand goes through the same check, is cast to int (2.9
	/// becomes 2 and -1.5 becomes -1), and is passed with the date to AddMonthsEndOfMonth.
	/// </summary>
	private object EvaluateDateOffset(RecordNode A_0, Cell4 A_1) {
		System.DateTime a;
		a = new System.DateTime(1900, 1, 1);
		object b;
		b = ValueConverter.amjs(EvaluateOperand((RecordNode)A_0.Children[0], A_1), ApplicationContext.afok().zqz());
		if (!(b is double)) {
			return b;
		}
		a = DateConverter.avgo((double)b, ApplicationContext.afok().zqz());
		object d;
		d = ValueConverter.amjs(EvaluateOperand((RecordNode)A_0.Children[1], A_1), ApplicationContext.afok().zqz());
		if (!(d is double)) {
			return d;
		}
		int c;
		c = (int)ValueConverter3.ToDouble(d);
		return DayCountFraction.AddMonthsEndOfMonth(a, c);
	}

	/// <summary>
	/// Evaluates both operands the same way as EvaluateArray2. If both are present, a cell with
	/// HasStyleFlag set, or the code 97 in Data[0], sends them to
	/// NestedArrayZalnenor.CombineNestedValues; otherwise WorksheetMath.CompareEqual decides.
	/// </summary>
	private object EvaluateCondition(RecordNode A_0, Cell4 A_1) {
		RecordNode a;
		a = (RecordNode)A_0.Children[0];
		RecordNode b;
		b = (RecordNode)A_0.Children[1];
		object c;
		c = null;
		object d;
		d = null;
		OperandKind2 e;
		e = a.Kind;
		switch (e) {
		case OperandKind2.Reference:
		{
			c = ReadCellValue(a, A_1);
			break;
		}
		case OperandKind2.Function:
		{
			c = EvaluateFunction(a, A_1);
			break;
		}
		case OperandKind2.ReferenceOpPtg:
		{
			c = aasy(a, A_1);
			break;
		}
		default:
		{
			c = null;
			break;
		}
		}
		OperandKind2 g;
		g = b.Kind;
		switch (g) {
		case OperandKind2.Reference:
		{
			d = ReadCellValue(b, A_1);
			break;
		}
		case OperandKind2.Function:
		{
			d = EvaluateFunction(b, A_1);
			break;
		}
		case OperandKind2.ReferenceOpPtg:
		{
			d = aasy(b, A_1);
			break;
		}
		default:
		{
			d = null;
			break;
		}
		}
		if (c != null) {
			if (d != null) {
				// The cell flag is tested before Data[0], so when the flag is set the code is
				// never looked at.
				if (A_1.HasStyleFlag()) {
					return NestedArrayZalnenor.CombineNestedValues(ApplicationContext, c, d);
				}
				if (A_0.Data[0] == 97) {
					return NestedArrayZalnenor.CombineNestedValues(ApplicationContext, c, d);
				}
				else {
					return WorksheetMath.CompareEqual(ApplicationContext, c, d);
				}
			}
			else {
				// Only one operand is present: an ErrorValue on that side is returned, and
				// anything else gives false. When both are empty, the method returns true.
				if (c is ErrorValue) {
					return c;
				}
				return false;
			}
		}
		if (d != null) {
			if (d is ErrorValue) {
				return d;
			}
			return false;
		}
		return true;
	}
}
