internal partial class sprᮤ {
    /// <summary>
    /// Each argument is evaluated in order: the reference, then the row shift, then the column
    /// shift, then the optional height and width. A bfq result from an argument is returned at
    /// once, so later arguments are not evaluated. Two argument counts are accepted: three, four or
    /// five arguments; any other count, or a null list, throws xm instead of returning a value.
    /// </summary>
    private object mrr(wu A_0, abp A_1) {
        int key = 15;
        if (A_0.ᜃ() == null || A_0.ᜃ().Count < 3 || A_0.ᜃ().Count > 5) {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + A_1.ᝀ());
        }
        wu referenceArgument = (wu)A_0.ᜃ()[0];
        object reference = ឫ(referenceArgument, A_1);
        if (reference is bfq) {
            return reference;
        }
        A_0.ᜁ("");
        wu rowsArgument = (wu)A_0.ᜃ()[1];
        object rowsValue = ឫ(rowsArgument, A_1);
        if (rowsValue is bfq) {
            return rowsValue;
        }
        wu columnsArgument = (wu)A_0.ᜃ()[2];
        object columnsValue = ឫ(columnsArgument, A_1);
        // The column value is evaluated before this check, so its side effects happen even when
        // the reference is not a sprᵘ area. In that case the result is null, not a bfq.
        if (!(reference is sprᵘ)) {
            A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return null;
        }
        sprᵘ area = (sprᵘ)reference;
        aqb bounds = area.ᜃ;
        int rows;
        // An empty row argument shifts by zero. A double or a parsed string is truncated toward
        // zero by the int cast, so 2.9 gives 2 and -1.5 gives -1. A DateTime goes through bpr.ᜀ
        // with the mrd.ᜧ().mem() setting. Any other type gives bfq.ᜈ.
        if (rowsValue == null) {
            rows = 0;
        }
        else {
            switch (System.Type.GetTypeCode(rowsValue.GetType())) {
            case System.TypeCode.Double:
                rows = (int)hs.ᜃ(rowsValue);
                break;
            case System.TypeCode.DateTime:
                rows = (int)bpr.ᜀ((System.DateTime)rowsValue, mrd.ᜧ().mem());
                break;
            case System.TypeCode.String:
                string rowsText = (string)rowsValue;
                if (!bxj.ᜈ(rowsText)) {
                    A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    return bfq.ᜈ;
                }
                try {
                    // double.Parse uses the current culture. A string that fails to parse is
                    // turned into bfq.ᜈ by the catch below.
                    rows = (int)double.Parse(rowsText);
                }
                catch {
                    A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    return bfq.ᜈ;
                }
                break;
            default:
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return bfq.ᜈ;
            }
        }
        int columns;
        if (columnsValue == null) {
            columns = 0;
        }
        else {
            // For columns, a bfq is checked here rather than right after evaluation, so it goes
            // through the A_0.ᜁ call first.
            if (columnsValue is bfq) {
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return columnsValue;
            }
            switch (System.Type.GetTypeCode(columnsValue.GetType())) {
            case System.TypeCode.Double:
                columns = (int)hs.ᜃ(columnsValue);
                break;
            case System.TypeCode.DateTime:
                columns = (int)bpr.ᜀ((System.DateTime)columnsValue, mrd.ᜧ().mem());
                break;
            case System.TypeCode.String:
                string columnsText = (string)columnsValue;
                if (!bxj.ᜇ(columnsText)) {
                    A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    return bfq.ᜈ;
                }
                try {
                    columns = (int)double.Parse(columnsText);
                }
                catch {
                    A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    return bfq.ᜈ;
                }
                break;
            default:
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return bfq.ᜈ;
            }
        }
        // The shift moves both edges by the same amount. nxq and ᜁ are the first and last rows,
        // and ᜂ and ᜃ are the first and last columns. For example, rows 2..4 shifted by 3 become
        // 5..7.
        bounds.nxq = bounds.nxq + rows;
        bounds.ᜁ = bounds.ᜁ + rows;
        bounds.ᜃ = bounds.ᜃ + columns;
        bounds.ᜂ = bounds.ᜂ + columns;
        // The height is converted by bbj.ᜁ, and a non-double result is returned unchanged. A zero
        // height gives bfq.ᜆ. A positive height keeps the first row: 5..7 with height 2 becomes
        // 5..6. A negative height moves only the first row: 5..7 with height -2 gives nxq = 5 +
        // (-1) = 4, so the range is 4..7.
        if (A_0.ᜃ().Count > 3) {
            wu heightArgument = (wu)A_0.ᜃ()[3];
            object heightValue = bbj.ᜁ(ឫ(heightArgument, A_1), mrd.ᜧ().mem());
            if (!(heightValue is double)) {
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return heightValue;
            }
            int height = (int)hs.ᜃ(heightValue);
            if (height == 0) {
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return bfq.ᜆ;
            }
            if (height > 0) {
                bounds.ᜁ = bounds.nxq + height - 1;
            }
            else {
                bounds.nxq = bounds.nxq + (height + 1);
            }
        }
        // The width follows the same rules as the height, applied to the columns ᜂ (first) and ᜃ
        // (last).
        if (A_0.ᜃ().Count > 4) {
            wu widthArgument = (wu)A_0.ᜃ()[4];
            object widthValue = bbj.ᜁ(ឫ(widthArgument, A_1), mrd.ᜧ().mem());
            if (!(widthValue is double)) {
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return widthValue;
            }
            int width = (int)hs.ᜃ(widthValue);
            if (width == 0) {
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return bfq.ᜆ;
            }
            if (width > 0) {
                bounds.ᜃ = bounds.ᜂ + width - 1;
            }
            else {
                bounds.ᜂ = bounds.ᜂ + (width + 1);
            }
        }
        // The limits are checked before the edges are put in order. A shift that moves any edge
        // outside columns 0..255 or rows 0..65535 gives bfq.ᜆ, even if the area would still be
        // valid after swapping.
        if (bounds.ᜂ < 0 || bounds.ᜂ > 255 || bounds.ᜃ < 0 || bounds.ᜃ > 255 || bounds.nxq < 0 || bounds.nxq > 65535 || bounds.ᜁ < 0 || bounds.ᜁ > 65535) {
            A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            return bfq.ᜆ;
        }
        // A negative height or width can leave the first edge after the last, so each pair is
        // swapped to keep first <= last.
        if (bounds.nxq > bounds.ᜁ) {
            int firstRow = bounds.nxq;
            bounds.nxq = bounds.ᜁ;
            bounds.ᜁ = firstRow;
        }
        if (bounds.ᜂ > bounds.ᜃ) {
            int firstColumn = bounds.ᜂ;
            bounds.ᜂ = bounds.ᜃ;
            bounds.ᜃ = firstColumn;
        }
        // In these cases the shifted area itself is returned instead of cell contents. This
        // happens when A_0.ᜅ() is null and A_1 is null. It also happens when A_0.ᜅ() is of kind
        // sprᫀ.ᜃ and its name matches one of the four strings. The last case is when A_0.ᜅ().ᜁ()
        // starts with 17. When A_0.ᜅ() is null but A_1 is not, execution falls through to the
        // lookup below.
        if (A_0.ᜅ() == null) {
            if (A_1 == null) {
                area.ᜃ = bounds;
                return area;
            }
        }
        else if (A_0.ᜅ().ᜄ() == sprᫀ.ᜃ) {
            string name = A_0.ᜅ().ᜀ();
            if (name != null && (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                area.ᜃ = bounds;
                return area;
            }
        }
        else if (A_0.ᜅ().ᜁ() != null && A_0.ᜅ().ᜁ()[0] == 17) {
            area.ᜃ = bounds;
            return area;
        }
        object result;
        // A single cell is looked up through ᜀ, with the row cast through ushort. A larger area is
        // looked up through ᜃ with all four edges. Both lookups use the sheet that mrd.omn().ᜊ
        // finds for area.ᜁ.
        if (bounds.nxq == bounds.ᜁ && bounds.ᜂ == bounds.ᜃ) {
            if (A_0.ᜅ() != null && A_0.ᜅ().ᜁ() != null && A_0.ᜁ().Length > 0 && A_0.ᜅ().ᜁ()[0] == 17) {
                A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                area.ᜃ = bounds;
                return area;
            }
            result = ᜀ(A_0, mrd.omn().ᜊ(area.ᜁ), A_1, (int)(ushort)bounds.nxq, bounds.ᜂ);
        }
        else {
            result = ᜃ(A_0, mrd.omn().ᜊ(area.ᜁ), A_1, bounds.nxq, bounds.ᜁ, bounds.ᜂ, bounds.ᜃ);
        }
        A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        return result;
    }
    /// <summary>
    /// The arguments are scanned left to right, and the first true bool or nonzero double returns
    /// true at once. Arguments after that point are never evaluated, so an error in them is not
    /// reported. Null arguments are skipped. A bfq argument is returned immediately. A string
    /// argument gives bfq.ᜈ. The call accepts 1 to 30 arguments and throws xm otherwise.
    /// </summary>
    private object mrs(wu A_0, abp A_1) {
        int x = 5;
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30) {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", x) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", x) + A_1.ᝀ());
        }
        // This flag stays true until some bool or double is seen. If none is seen, the result is
        // bfq.ᜈ, for example when every argument is null. If at least one false or zero value was
        // seen, the result is false.
        bool noLogicalValue = true;
        int index = 0;
        while (index < A_0.ᜃ().Count) {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            index++;
            if (value == null) {
                continue;
            }
            if (value is bfq) {
                return value;
            }
            switch (System.Type.GetTypeCode(value.GetType())) {
            case System.TypeCode.Boolean:
                if ((bool)value) {
                    return true;
                }
                noLogicalValue = false;
                break;
            case System.TypeCode.Double:
                // Math.Abs(x) >= double.Epsilon holds for every nonzero finite double, so only 0,
                // -0 and NaN count as false.
                if (System.Math.Abs((double)value) >= double.Epsilon) {
                    return true;
                }
                noLogicalValue = false;
                break;
            case System.TypeCode.String:
                return bfq.ᜈ;
            default:
                // Arrays are searched up to two levels deep, and only bool items inside them
                // count. Numbers, strings and bfq values inside arrays are ignored, so an array
                // holding only numbers leaves the flag unchanged. Other value types are also
                // ignored.
                if (value is System.Array) {
                    System.Array items = (System.Array)value;
                    int itemIndex = 0;
                    while (itemIndex < items.Length) {
                        object item = items.GetValue(itemIndex);
                        itemIndex++;
                        if (item is System.Array) {
                            System.Array innerItems = (System.Array)item;
                            int innerIndex = 0;
                            while (innerIndex < innerItems.Length) {
                                object innerItem = innerItems.GetValue(innerIndex);
                                innerIndex++;
                                if (innerItem is bool) {
                                    if ((bool)innerItem) {
                                        return true;
                                    }
                                    noLogicalValue = false;
                                }
                            }
                        }
                        else if (item is bool) {
                            if ((bool)item) {
                                return true;
                            }
                            noLogicalValue = false;
                        }
                    }
                }
                break;
            }
        }
        if (noLogicalValue) {
            return bfq.ᜈ;
        }
        return false;
    }
}
