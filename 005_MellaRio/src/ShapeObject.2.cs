internal partial class ShapeObject {
    /// <summary>
    /// Pushes the value of the linked source into the control according to its kind (GetState).
    /// Label controls take a separate path that always returns before any value is read. For every
    /// other kind the value is first reduced to one number, which is then applied by the switch
    /// below.
    /// </summary>
    public void UpdateFromLinkedCell() {
        // A null or empty Name returns at once, and so does a Name that SourceInfo().FindRange
        // resolves. Otherwise a lookup is attempted inside a try whose failures are swallowed.
        if (GetState() == RecordKind2.Label) {
            if (Name == null) {
                return;
            }
            if (Name == "") {
                return;
            }
            CellRange5 range;
            range = SourceInfo().FindRange(Name);
            if (range != null) {
                return;
            }
            try {
                int separator;
                // A Name with '!' is split at its last '!' into a sheet part and a name part. The
                // sheet part is parsed into indexes; its name is looked up only when indexes[1]
                // matches the active index and indexes[2] is a valid sheet position.
                separator = Name.LastIndexOf('!');
                if (separator == -1) {
                    range = SourceDetails().GetNames().Find(Name);
                }
                else {
                    string sheetPart;
                    sheetPart = Name.Substring(0, separator);
                    int[] indexes;
                    indexes = ValueConverter.ParseSheetReference(SourceInfo(), sheetPart);
                    if (indexes[1] == SourceInfo().GetActiveIndex() && indexes[2] < SourceInfo().Count && indexes[2] >= 0) {
                        range = SourceInfo().GetSheet(indexes[2]).GetNames().Find(Name.Substring(separator + 1));
                    }
                }
            }
            catch {
            }
            return;
        }
        EvaluationContext value;
        value = ResolveValue();
        // With no resolved value there is nothing to apply, so the control stays unchanged.
        if (value == null) {
            return;
        }
        double number;
        string text;
        CellKind6 kind;
        // The number starts at 0, so value kinds not listed below leave it at 0. A Boolean gives 1
        // or 0. Text2 and Number values are floored, and negatives become 0: 2.7 gives 2, and -3.2
        // floors to -4 and then becomes 0.
        number = 0;
        text = value.GetStringValue();
        kind = value.GetValueKind();
        switch (kind) {
        case CellKind6.Boolean:
            if (value.GetBooleanValue()) {
                number = 1;
            }
            else {
                number = 0;
            }
            break;
        case CellKind6.Text2:
        case CellKind6.Number:
            number = System.Math.Floor(value.GetNumberValue());
            if (number < 0) {
                number = 0;
            }
            break;
        }
        RecordKind2 state;
        state = GetState();
        // An edit box takes the value's string form whatever its kind, and returns before the
        // number-based switch.
        if (state == RecordKind2.EditBox) {
            ((TextBoxShape)this).EnsureProperties().SetText(text);
            return;
        }
        switch (state) {
        case RecordKind2.CheckBox:
            CellKind6 checkKind;
            checkKind = value.GetValueKind();
            // A check box reads the raw value again instead of the floored number. Numbers are
            // rounded up, so 0.2 becomes 1 and is Checked, while -0.5 rounds to zero and is
            // Unchecked. An empty string sets Mixed; any other string leaves the state as it was.
            switch (checkKind) {
            case CellKind6.Boolean:
                bool isChecked;
                isChecked = value.GetBooleanValue();
                ((ChartElementLink)this).SetStateInternal(isChecked ? HAlignment2.Checked : HAlignment2.Unchecked);
                break;
            case CellKind6.Text2:
            case CellKind6.Number:
                number = System.Math.Ceiling(value.GetNumberValue());
                ((ChartElementLink)this).SetStateInternal(number != 0 ? HAlignment2.Checked : HAlignment2.Unchecked);
                break;
            case CellKind6.String:
                bool isMixed;
                isMixed = value.GetStringValue() == "";
                if (isMixed) {
                    ((ChartElementLink)this).SetStateInternal(HAlignment2.Mixed);
                }
                break;
            }
            break;
        case RecordKind2.OptionButton:
            int target;
            FooterNode group;
            int position;
            // Options are 1-based, so the value 3 targets position 2, the third option button. A
            // value of 0 gives -1 and leaves every button unchecked.
            target = (int)(number - 1);
            group = GetOwnerShape();
            position = 0;
            // Inside a group, only option-button members are counted, in the group's item order.
            // Each one is checked or unchecked, so at most one ends up checked.
            if (group != null) {
                System.Collections.ArrayList members;
                members = group.GetItems();
                for (int index = 0; index < members.Count; index++) {
                    if (((ShapeObject)members[index]).GetState() != RecordKind2.OptionButton) {
                        continue;
                    }
                    if (position != target) {
                        ((OptionButtonShape)members[index]).SetChecked(false);
                    }
                    else {
                        ((OptionButtonShape)members[index]).SetChecked(true);
                    }
                    position++;
                }
            }
            else {
                // Without an owning group, the peers are the option buttons in Environment that
                // also have no owner. They are numbered and set the same way.
                for (int index = 0; index < Environment.Count; index++) {
                    if (Environment.GetItem(index).GetState() != RecordKind2.OptionButton) {
                        continue;
                    }
                    if (Environment.GetItem(index).GetOwnerShape() != null) {
                        continue;
                    }
                    if (position != target) {
                        ((OptionButtonShape)Environment.GetItem(index)).SetChecked(false);
                    }
                    else {
                        ((OptionButtonShape)Environment.GetItem(index)).SetChecked(true);
                    }
                    position++;
                }
            }
            break;
        case RecordKind2.Spinner:
            ((PrimitiveNode)this).SetValue((int)number);
            break;
        case RecordKind2.ScrollBar:
            ShapeBounds scrollBar;
            int scrollPosition;
            scrollBar = (ShapeBounds)this;
            scrollPosition = (int)number;
            // The number is clamped into [GetMinimum, GetMaximum]. With a range of 0 to 100, 150
            // becomes 100.
            if (scrollPosition > scrollBar.GetMaximum()) {
                scrollPosition = scrollBar.GetMaximum();
            }
            else if (scrollPosition < scrollBar.GetMinimum()) {
                scrollPosition = scrollBar.GetMinimum();
            }
            ((ShapeBounds)this).SetValue(scrollPosition);
            break;
        case RecordKind2.ListBox:
            FormulaRecord4 list;
            int count;
            int listIndex;
            list = (FormulaRecord4)this;
            count = list.TokenCount();
            // Only the upper end is clamped. With 4 tokens, 9 becomes 3, while a value of 0 gives
            // -1, which is passed on unchanged.
            listIndex = (int)(number - 1);
            if (listIndex >= count) {
                listIndex = count - 1;
            }
            ((FormulaRecord4)this).AssignToken(listIndex);
            break;
        case RecordKind2.ComboBox:
            DropDownShape dropDown;
            int itemCount;
            int selected;
            dropDown = (DropDownShape)this;
            itemCount = dropDown.ItemCount();
            // Same 1-based mapping as the list box: 2 selects index 1, and anything past the end
            // selects the last item.
            selected = (int)(number - 1);
            if (selected >= itemCount) {
                selected = itemCount - 1;
            }
            dropDown.SetSelectedIndexDirect(selected);
            break;
        }
    }
    /// <summary>
    /// Removes the listener stored under this kind. When Fill or its Listeners collection is null,
    /// nothing happens.
    /// </summary>
    internal void Detach(AttributeKind2 kind) {
        if (Fill == null) {
            return;
        }
        if (Fill.Listeners == null) {
            return;
        }
        Fill.Listeners.Remove(kind);
    }
    /// <summary>
    /// Lazily creates the TextLayout held in Chart and reuses it afterwards. All the setters below
    /// go through here, so setting any property creates the layout.
    /// </summary>
    internal TextLayout EnsureProperties() {
        if (Chart == null) {
            Chart = new TextLayout(this);
        }
        return Chart;
    }
    /// <summary>
    /// Unlike EnsureProperties, this never creates the layout and returns null when none exists
    /// yet.
    /// </summary>
    internal TextLayout PeekProperties() {
        return Chart;
    }
    public CellFormat9 GetGeometry() {
        return EnsureProperties().Format();
    }
    public void SetGeometry(CellFormat9 format) {
        EnsureProperties().Format(format);
    }
    /// <summary>
    /// Returns 0 when there is no layout or the layout has no format. Neither case creates the
    /// layout.
    /// </summary>
    internal int GetZOrder() {
        if (Chart == null) {
            return 0;
        }
        if (Chart.GetFormat() == null) {
            return 0;
        }
        return Chart.Indent();
    }
    /// <summary>
    /// Uses Chart directly, so a layout must already exist, for example from an earlier setter or
    /// EnsureProperties call.
    /// </summary>
    internal void SetZOrder(int value) {
        Chart.Indent(value);
    }
    /// <summary>
    /// Returns null rather than creating the layout. Otherwise it reads GetFormat, whereas
    /// GetGeometry reads Format().
    /// </summary>
    internal CellFormat9 FindGeometry() {
        if (Chart == null) {
            return null;
        }
        return EnsureProperties().GetFormat();
    }
    /// <summary>
    /// Reads the layout's Text and returns null instead of creating a layout. This is separate from
    /// the Name field used by GetText and SetText2.
    /// </summary>
    public string GetName() {
        if (Chart == null) {
            return null;
        }
        return EnsureProperties().Text();
    }
    public void SetName(string value) {
        EnsureProperties().Text(value);
    }
    public string GetDescription() {
        if (Chart == null) {
            return null;
        }
        return EnsureProperties().Caption();
    }
    public void SetDescription(string value) {
        EnsureProperties().Caption(value);
    }
    /// <summary>
    /// When the range covers the whole layout text, the format is applied to the shape as a whole
    /// and the segment list is cleared. For the text "Total", (0, 5) takes this path while (1, 2)
    /// formats a single segment. GetName must not be null here.
    /// </summary>
    public void InsertPath(int start, int length, CellFormat9 format) {
        if (start == 0 && length == GetName().Length) {
            SetGeometry(format);
            if (EnsureProperties().Segments() != null) {
                Chart.Segments().Clear();
            }
        }
        else {
            CellRange2 segment;
            segment = EnsureProperties().GetSegment(start, length);
            segment.ApplyFormat(format);
        }
    }
    public CellRange2 GetPath(int start, int length) {
        return EnsureProperties().GetSegment(start, length);
    }
    public System.Collections.ArrayList GetPathList() {
        return EnsureProperties().Segments();
    }
    public AlignKind GetAnchor() {
        return EnsureProperties().Foreground();
    }
    public void SetAnchor(AlignKind value) {
        EnsureProperties().Foreground(value);
    }
    public AlignKind GetExtent() {
        return EnsureProperties().Background();
    }
    public void SetExtent(AlignKind value) {
        EnsureProperties().Background(value);
    }
    public bool IsVisible3() {
        return EnsureProperties().Visible;
    }
    public void SetVisible(bool value) {
        EnsureProperties().Visible = value;
    }
    public Alignment4 GetLineStyle() {
        return EnsureProperties().VerticalAlignment();
    }
    public void SetLineStyle(Alignment4 value) {
        EnsureProperties().VerticalAlignment(value);
    }
    public FillStyle GetFillStyle() {
        return EnsureProperties().LeftLine();
    }
    public void SetFillStyle(FillStyle value) {
        EnsureProperties().LeftLine(value);
    }
    public FillStyle GetShadow() {
        return EnsureProperties().TopLine();
    }
    public void SetShadow(FillStyle value) {
        EnsureProperties().TopLine(value);
    }
    /// <summary>
    /// These two read and write the Name field, which the linked-cell lookup uses, and not the
    /// layout text.
    /// </summary>
    internal string GetText() {
        return Name;
    }
    internal void SetText2(string value) {
        Name = value;
    }
    public NodeInfo GetFormat() {
        // Lazily creates the NodeInfo on first access and reuses it afterwards.
        if (Format == null) {
            Format = new NodeInfo(this);
        }
        return Format;
    }
    /// <summary>
    /// Returns a box as {x, y, width, height} for a rotation angle. A negative angle gets 360 added
    /// once, so -90 becomes 270.
    /// </summary>
    internal int[] ComputeCornerPoints(double angle) {
        int[] points;
        points = new int[4];
        if (angle < 0) {
            angle += 360;
        }
        int difference;
        difference = System.Math.Abs(GetWidth() - GetHeight());
        bool rotated;
        // Angles from 45 up to 135 and from 225 up to 315 count as sideways. In that case width
        // and height swap and the origin shifts by half their difference, keeping the centre. With
        // width 100, height 40 and angle 90, the difference is 60, so x gains 30, y loses 30, and
        // the result is 40 wide and 100 high.
        rotated = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
        if (!rotated) {
            points[0] = get_FooterMargin();
            points[1] = get_HeaderMargin();
            points[2] = GetWidth();
            points[3] = GetHeight();
        }
        else if (GetWidth() <= GetHeight()) {
            // Integer division drops odd remainders, so a difference of 61 shifts the origin by
            // 30.
            points[0] = get_FooterMargin() - difference / 2;
            points[1] = get_HeaderMargin() + difference / 2;
            points[2] = GetHeight();
            points[3] = GetWidth();
        }
        else {
            points[0] = get_FooterMargin() + difference / 2;
            points[1] = get_HeaderMargin() - difference / 2;
            points[2] = GetHeight();
            points[3] = GetWidth();
        }
        return points;
    }
    /// <summary>
    /// Uses the same rule with the equal-sides case placed in the other branch. Equal sides give a
    /// difference of 0, so this method returns the same four values as ComputeCornerPoints for
    /// every input.
    /// </summary>
    internal int[] ComputeEdgePoints(double angle) {
        int[] points;
        points = new int[4];
        if (angle < 0) {
            angle += 360;
        }
        int difference;
        difference = System.Math.Abs(GetWidth() - GetHeight());
        bool rotated;
        rotated = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
        if (!rotated) {
            points[0] = get_FooterMargin();
            points[1] = get_HeaderMargin();
            points[2] = GetWidth();
            points[3] = GetHeight();
        }
        else if (GetWidth() >= GetHeight()) {
            points[0] = get_FooterMargin() + difference / 2;
            points[1] = get_HeaderMargin() - difference / 2;
            points[2] = GetHeight();
            points[3] = GetWidth();
        }
        else {
            points[0] = get_FooterMargin() - difference / 2;
            points[1] = get_HeaderMargin() + difference / 2;
            points[2] = GetHeight();
            points[3] = GetWidth();
        }
        return points;
    }
}
