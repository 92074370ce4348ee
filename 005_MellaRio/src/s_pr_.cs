internal partial class sprᶃ {
    /// <summary>
    /// Writes the validation collection as a single wrapper element with one child element per
    /// validation, produced by WriteDataValidation. A null writer throws. A null or empty
    /// collection returns before WriteStartElement, so no empty wrapper element is ever written and
    /// the start and end calls stay paired.
    /// </summary>
    private void WriteDataValidations(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("لআຟ슬\uF81B쯽ᯁӇLỉ읏潑袓축㜗顙\uF088\uF5CA姼쮮ᮺұJ忈丒이暖곘钚", 18));
        // A missing collection is not an error here, unlike a missing writer. The method simply
        // produces no output.
        if (A_1 == null)
            return;
        if (A_1.Count == 0)
            return;
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗKệ재淙衖춇㜎頻\uF099\uF5FE姌쮃ᮺҶH怃丙핍旚궔鲂\udc77", 18));
        // The count is read once and used both as the attribute value and as the loop bound, so
        // the attribute always equals the number of child elements. For example, a collection of 3
        // validations gives the attribute 3 and three children.
        int num = A_1.Count;
        this.WriteIntAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗKệ재淙衖춇㜎頻\uF099\uF5FE姌쮃ᮺҶH怃丙핍旚궔鲂\udc77", 18), num, 0);
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗKệ재淙衖춇㜎頻\uF099\uF5FE姌쮃ᮺҶH怃丙핍旚궔鲂\udc77", 18), A_1.IsPromptBoxVisible, false);
        // The vertical and horizontal prompt positions are written only as a pair and only when
        // the position is fixed. When it is not fixed, neither attribute is written.
        if (A_1.IsPromptBoxPositionFixed)
        {
            this.WriteIntAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗKệ재淙衖춇㜎頻\uF099\uF5FE姌쮃ᮺҶH怃丙핍旚궔鲂\udc77", 18), A_1.PromptBoxVPosition, 0);
            this.WriteIntAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗKệ재淙衖춇㜎頻\uF099\uF5FE姌쮃ᮺҶH怃丙핍旚궔鲂\udc77", 18), A_1.PromptBoxHPosition, 0);
        }
        // All attributes of the wrapper must be written before this loop. XmlWriter throws
        // InvalidOperationException if an attribute is written after child content has started.
        // Children follow collection index order, from 0 to num - 1.
        for (int i = 0; i < num; ++i)
            this.WriteDataValidation(A_0, A_1[i]);
        // Closing here, after the loop, keeps every validation element nested inside the wrapper.
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes one validation element. First come all its attributes: three enum values, four flags,
    /// four texts and the joined range list. Then come up to two formula child elements. This order
    /// is required because XmlWriter rejects attributes once child elements exist.
    /// </summary>
    private void WriteDataValidation(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsValidation A_1) {
        // Unlike WriteDataValidations, this method treats a null validation as an error instead of
        // skipping it.
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2));
        if (A_1 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2));
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2));
        MellaRio.CellDataType allowType = A_1.AllowType;
        // default(CellDataType) is the enum member with value zero. When AllowType equals it, no
        // attribute is written and FormatCellDataType is not called. So only non-default values
        // can reach that method's throwing branch.
        if (allowType != default(MellaRio.CellDataType))
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), this.FormatCellDataType(allowType));
        MellaRio.AlertStyleType alertStyle = A_1.AlertStyle;
        // The alert style uses the same rule: the zero value of AlertStyleType writes nothing, and
        // any other value goes through FormatAlertStyle.
        if (alertStyle != default(MellaRio.AlertStyleType))
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), this.FormatAlertStyle(alertStyle));
        MellaRio.ValidationComparisonOperator compareOperator = A_1.CompareOperator;
        // The comparison operator follows the same zero-value rule, with FormatComparisonOperator
        // supplying the text.
        if (compareOperator != default(MellaRio.ValidationComparisonOperator))
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), this.FormatComparisonOperator(compareOperator));
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.IgnoreBlank, false);
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.IsSuppressDropDownArrow, false);
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.ShowInput, false);
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.ShowError, false);
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.ErrorTitle, string.Empty);
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.ErrorMessage, string.Empty);
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.InputTitle, string.Empty);
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.InputMessage, string.Empty);
        // Every entry in DVRanges is concatenated into one attribute value, with the separator
        // placed between entries. For example, two ranges become one string holding both, with the
        // separator in between.
        string val3 = string.Join(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), A_1.DVRanges);
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), val3, (string)null);
        // Both formulas come from the same call with the shared formulaUtil field; the two calls
        // differ only in the boolean flag. The result of the true call is written as the first
        // child element and the result of the false call as the second.
        string firstSecondFormula = A_1.GetFirstSecondFormula(this.formulaUtil, true);
        string firstSecondFormula1 = A_1.GetFirstSecondFormula(this.formulaUtil, false);
        // A null or empty formula produces no child element. A validation with neither formula
        // therefore consists of attributes only.
        if (firstSecondFormula != null && firstSecondFormula != string.Empty)
        {
            // Each NUL character becomes a comma, so "a\0b\0c" is written as "a,b,c". NUL is not a
            // legal XML character, and an XmlWriter that checks characters throws
            // ArgumentException when asked to write it.
            firstSecondFormula = firstSecondFormula.Replace('\0', ',');
            A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), firstSecondFormula);
        }
        if (firstSecondFormula1 != null && firstSecondFormula1 != string.Empty)
        {
            // The second formula gets the same NUL-to-comma replacement before it is written, for
            // the same reason.
            firstSecondFormula1 = firstSecondFormula1.Replace('\0', ',');
            A_0.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("़وຏ슳\uF85A쯬ᯀӗK앫─ᲇ㞒ᑗ", 2), firstSecondFormula1);
        }
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Maps each of the eight listed CellDataType members to a fixed string. Any other value, such
    /// as an integer cast to the enum that matches no member, falls through the switch to the
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string FormatCellDataType(MellaRio.CellDataType A_0) {
        switch (A_0)
        {
            case MellaRio.CellDataType.Any:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc", 17);
            case MellaRio.CellDataType.Integer:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fb솦첿䏇愆졅坄\ue88b꺠揢쒣禤湻ॻ\uf57a峀\u312e\uf482\udc71䨅", 17);
            case MellaRio.CellDataType.Decimal:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc솂쳺䏪愾졞坆斪븭枤\udb32╪", 17);
            case MellaRio.CellDataType.User:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc속쳥丄慭줙", 17);
            case MellaRio.CellDataType.Date:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc솂쳹丆慮즃坛\uab20귓枽\ud848᷍", 17);
            case MellaRio.CellDataType.Time:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc솎쳥凿慰", 17);
            case MellaRio.CellDataType.TextLength:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc슛쳡丙憋환坦쫎", 17);
            case MellaRio.CellDataType.Formula:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc솞쳠倁慪죌坠막벓琶㜧≈\u9fa8攫", 17);
        }
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Κฟ拏\ud9fc솑쳪個慮져均먳鲋", 17));
    }
    /// <summary>
    /// Maps the three listed alert styles to fixed strings. Any other value falls through to
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string FormatAlertStyle(MellaRio.AlertStyleType A_0) {
        switch (A_0)
        {
            case MellaRio.AlertStyleType.Stop:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ὦ푫嚚쟼", 9);
            case MellaRio.AlertStyleType.Warning:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ὦ푫嚖쟗\ue713윳", 9);
            case MellaRio.AlertStyleType.Info:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ὦ푫嚚쟾\ue713윳", 9);
        }
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ὦ푫嚕쟷뉞웏。\uf78e斔箸", 9));
    }
    /// <summary>
    /// Maps each of the eight listed comparison operators to a fixed string. Any value outside them
    /// falls through to ArgumentOutOfRangeException.
    /// </summary>
    private string FormatComparisonOperator(MellaRio.ValidationComparisonOperator A_0) {
        switch (A_0)
        {
            case MellaRio.ValidationComparisonOperator.Between:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՉ࿯ཝཛྷྫྷྪྵ", 4);
            case MellaRio.ValidationComparisonOperator.NotBetween:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՌ࿲཮ཛྷྥྷྸྲྱྷྦྦ྾", 4);
            case MellaRio.ValidationComparisonOperator.Equal:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՔ࿿ཱྵྫྷྪ", 4);
            case MellaRio.ValidationComparisonOperator.NotEqual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՈ࿿ཟཊྵྥྼྙྕྕ", 4);
            case MellaRio.ValidationComparisonOperator.Greater:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՉ࿯ཝཝྍཚྥྩྭྫྼ", 4);
            case MellaRio.ValidationComparisonOperator.Less:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՃ࿯", 4);
            case MellaRio.ValidationComparisonOperator.GreaterOrEqual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՌ࿳ཝཚྈཟྷྥྩྭྥྩྼྭྫྷྦཟྷྥྩྼྞྥྩྱྣྷྦྦ྾", 4);
            case MellaRio.ValidationComparisonOperator.LessOrEqual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՃ࿭ཝཝཤྜྷྱྥྩྭྥྼྥྩྦ྾", 4);
        }
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έҽՉ࿞ཕཚྴྷྩྷྴྭྩྭྥྸྥྷྼྫྷྦྦཔྭྫྷྲྷྴྷྴྰྙ", 4));
    }
    /// <summary>
    /// Writes one auto-filter wrapper element carrying the filter range address. Inside it, one
    /// column element is written for each filter that is actually filtered. As with validations, a
    /// null writer throws, while a null or empty filter set writes nothing.
    /// </summary>
    public void WriteAutoFilters(System.Xml.XmlWriter A_0, MellaRio.Core.IAutoFilters A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("기뚤맇ㅍ䐛᳗Ὓﰓ㲷", 13));
        if (A_1 == null)
            return;
        if (A_1.Count == 0)
            return;
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("기뚤맇ㅍ䐛᳗Ὓﰓ㲷", 13));
        // The range address attribute is written even if none of the filters turns out to be
        // filtered. In that case the wrapper is emitted with no children.
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("기뚤맇ㅍ䐛᳗Ὓﰓ㲷", 13), (A_1.Range as MellaRio.Core.Spreadsheet.XlsRange).RangeAddressLocal);
        int num = 0;
        int length = A_1.Count;
        while (num < length)
        {
            // Each item is cast to the concrete XlsAutoFilter because WriteFilterColumn reads
            // members of that type. An item of any other implementation makes this cast throw
            // InvalidCastException.
            MellaRio.Core.Spreadsheet.XlsAutoFilter xlsAutoFilter = (MellaRio.Core.Spreadsheet.XlsAutoFilter)A_1[num];
            // Unfiltered columns are skipped. Because of this, each written child is identified by
            // its own column index attribute, not by its position among the children.
            if (xlsAutoFilter.IsFiltered)
                this.WriteFilterColumn(A_0, xlsAutoFilter);
            ++num;
        }
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes one filter column element whose body is exactly one of three forms: a top-10 filter,
    /// a simple pair of values, or custom conditions. The top-10 check comes first, so it wins even
    /// if a simple flag is also set.
    /// </summary>
    private void WriteFilterColumn(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsAutoFilter A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("หป㶼ḿ\uf3f0㳕☩㵆塒", 19));
        if (A_1 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("หป㶼ḿ\uf3f0㳕☩㵆塒", 19));
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("หป㶼ḿ\uf3f0㳕☩㵆塒", 19));
        // Index is shifted down by one before writing, so Index 1 is written as 0 and Index 3 as
        // 2. The value -1 is passed as the last argument.
        this.WriteIntAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("หป㶼ḿ\uf3f0㳕☩㵆塒", 19), A_1.Index - 1, -1);
        if (A_1.IsTop10Items)
            this.WriteTop10Filter(A_0, A_1);
        else if (A_1.IsSimple1 || A_1.IsSimple2)
        {
            // Both values start as null, so a condition that is absent yields no value element. If
            // both conditions are absent, WriteOperandPair writes nothing inside the column
            // element.
            string empty = null;
            string empty1 = null;
            if (A_1.HasFirstCondition)
                empty = A_1.FirstCondition.String;
            if (A_1.HasSecondCondition)
                empty1 = A_1.SecondCondition.String;
            this.WriteOperandPair(A_0, empty, empty1);
        }
        else
            this.WriteCustomFilters(A_0, A_1);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Wraps up to two values in one element. The wrapper is opened and closed under the same test,
    /// so it exists only when at least one value is non-null. For example, ("x", null) gives a
    /// wrapper with one value element, and (null, null) gives no output.
    /// </summary>
    private void WriteOperandPair(System.Xml.XmlWriter A_0, string A_1, string A_2) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee05ឪ萎؈\udae3싀륦꺨긪䌬", 19));
        if (A_1 != null || A_2 != null)
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee05ឪ萎؈\udae3싀륦꺨긪䌬", 19));
        // The first value is written before the second, which keeps the order of the filter's
        // conditions.
        if (A_1 != null)
            this.WriteValueElement(A_0, A_1);
        if (A_2 != null)
            this.WriteValueElement(A_0, A_2);
        if (A_1 != null || A_2 != null)
            A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes a single empty element whose only content is the value as an attribute. Its one
    /// caller, WriteOperandPair, passes only non-null strings.
    /// </summary>
    private void WriteValueElement(System.Xml.XmlWriter A_0, string A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf06b差㊯\uf0c1夼犹\udd40", 11));
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf06b差㊯\uf0c1夼犰\udd55썎촿߯掄萊\u0fda䤿", 11));
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uf06b差㊯\uf0c1夼犰\udd55썎촿߯掄萊\u0fda䤿", 11), A_1);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes the top-10 element as four attributes: whether top or bottom items are shown, whether
    /// the count is a percentage, the item count, and the numeric value taken from the first
    /// condition.
    /// </summary>
    private void WriteTop10Filter(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsAutoFilter A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩脒ᓠ믍ᑚ\uf383\ue1f5\ufba9鷑遣뎿ꆰ", 1));
        if (A_1 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩鶝令㎃襈ᥚ Ɒ䑦訋荭\uefad懡骯\ue7b4Ꟍ䄵伆", 1));
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩鶝令㎃襈ᥚ Ɒ䑦訋荭\uefad懡骯\ue7b4Ꟍ䄵伆", 1));
        // Unlike the other flags in this class, this one passes true as the last argument.
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩鶝令㎃襈ᥚ Ɒ䑦訋荭\uefad懡骯\ue7b4Ꟍ䄵伆", 1), A_1.ShowTopItem, true);
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩鶝令㎃襈ᥚ Ɒ䑦訋荭\uefad懡骯\ue7b4Ꟍ䄵伆", 1), A_1.IsTop10Percent, false);
        this.WriteIntAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩鶝令㎃襈ᥚ Ɒ䑦訋荭\uefad懡骯\ue7b4Ꟍ䄵伆", 1), A_1.Top10Items, -1);
        // The numeric value is read from FirstCondition.Double, with -1 passed as the last
        // argument.
        this.WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uee1a\ud803꟩簌踎玗㘩鶝令㎃襈ᥚ Ɒ䑦訋荭\uefad懡骯\ue7b4Ꟍ䄵伆", 1), A_1.FirstCondition.Double, -1d);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes a custom-filter element holding the And flag, followed by one child per present
    /// condition, the first before the second. A filter with no conditions yields the element with
    /// just the flag attribute.
    /// </summary>
    private void WriteCustomFilters(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsAutoFilter A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ueed2ᣔ聖\u06fe", 1));
        if (A_1 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ueed2ᣔ聖\u06f7֓𝜕\ue5a9ჭ笛아㉞塘핬㞒", 1));
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ueed2ᣔ聖\u06f7֓𝜕\ue5a9ჭ笛아㉞塘핬㞒", 1));
        this.WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ueed2ᣔ聖\u06f7֓𝜕\ue5a9ჭ笛아㉞塘핬㞒", 1), A_1.IsAnd, false);
        if (A_1.HasFirstCondition)
            this.WriteCustomFilter(A_0, A_1.FirstCondition);
        if (A_1.HasSecondCondition)
            this.WriteCustomFilter(A_0, A_1.SecondCondition);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes one condition as an element with two attributes. The operator text comes from
    /// FilterConditionToOperator and the value text from GetFilterConditionValue, both instance
    /// members of this class.
    /// </summary>
    private void WriteCustomFilter(System.Xml.XmlWriter A_0, MellaRio.Core.IAutoFilterCondition A_1) {
        if (A_0 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ࡼ\uefbf櫆ᾊ\uf660微\ud8cb碚鮘줣㐩ᨧꍩ㡫჻솹迶ࠁ峈\ufc4e", 15));
        if (A_1 == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ࡼ\uefbf櫆ᾊ\uf660微\ud8cb碚鮘줣㐩ᨧꍩ㡫჻솹迶ࠁ峈\ufc4e", 15));
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ࡼ\uefbf櫆ᾊ\uf660微\ud8cb碚鮘줣㐩ᨧꍩ㡫჻솹迶ࠁ峈\ufc4e", 15));
        string val = this.FilterConditionToOperator(A_1.ConditionOperator);
        // The same expression supplies both the attribute name and the last argument here.
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ࡼ\uefbf櫆ᾊ\uf660微\ud8cb碚鮘줣㐩ᨧꍩ㡫჻솹迶ࠁ峈\ufc4e", 15), val, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ࡼ\uefbf櫆ᾊ\uf660微\ud8cb碚鮘줣㐩ᨧꍩ㡫჻솹迶ࠁ峈\ufc4e", 15));
        string str = this.GetFilterConditionValue(A_1);
        // The condition value is passed with string.Empty as the last argument, matching the text
        // attributes of the validations.
        this.WriteStringAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ࡼ\uefbf櫆ᾊ\uf660微\ud8cb碚鮘줣㐩ᨧꍩ㡫჻솹迶ࠁ峈\ufc4e", 15), str, string.Empty);
        A_0.WriteEndElement();
    }
}
