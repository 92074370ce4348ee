// IShape2: written from its one implementer (this fragment holds no definition of it). The state of a chart element's
// shape as ShapeState keeps it (AutoShape hands its fill format out as one): its hidden, selected, flipped, rotated,
// locked, grouped, enabled and visible flags, its drawing order, fill and stroke modes, text and caption. The members
// whose types the fragment lacks (GetHost: IBorderFormat, Alignment: LabelAnchor, GetPlacement: ShapePlacement,
// GetFormat: IStyleCollection, out of the build) are not declared.
internal interface IShape2
{
    bool GetIsHidden();
    void SetIsHidden(bool value);
    bool GetIsSelected();
    void SetIsSelected(bool value);
    bool GetIsFlipped();
    void SetIsFlipped(bool value);
    bool GetIsRotated();
    void SetIsRotated(bool value);
    bool GetIsLocked();
    void SetIsLocked(bool value);
    bool GetIsGrouped();
    void SetIsGrouped(bool value);
    int Order { get; }
    TextAlignment2 GetFillMode();
    TextAlignment2 GetStrokeMode();
    string GetText();
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
    bool GetIsVisible();
    void SetIsVisible(bool value);
    string Caption { get; }
}
