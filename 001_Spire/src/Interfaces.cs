/*
 * Declares internal interfaces that hold contracts only, with no implementations. Most of them
 * expose state through paired Get and Set methods rather than C# properties, and several use
 * System.Drawing's Image, Font and Color types. IValueHolder and IItemList refer to each other: a
 * holder returns its child list and its parent holder, and the list's indexer and Add return
 * holders, so values can form a tree.
 */
using System.Collections;
using System.Drawing;

internal interface IResolver {
    /// <summary>
    /// The id is a 16-bit short, so a value above 32767 needs an explicit cast, which wraps it to a
    /// negative id.
    /// </summary>
    ObjectRecord2 Resolve(short id);
    Region2 GetRegion();
    void Reset();
}

/// <summary>
/// The getters and setters are not numbered as pairs. There are nine GetMeasure methods but only
/// seven SetMeasure methods, and SetMeasure1 sits beside GetMeasure3, so match each setter to its
/// getter by the implementation, not by the suffix.
/// </summary>
internal interface IControlStyle {
    Image GetImage();
    void SetImage(Image image);
    int GetIndex();
    void SetIndex(int index);
    bool GetFlag();
    void SetFlag(bool flag);
    double GetMeasure1();
    double GetMeasure2();
    double GetMeasure3();
    void SetMeasure1(double value);
    double GetMeasure4();
    void SetMeasure2(double value);
    NineCode GetCode();
    void SetCode(NineCode code);
    ImageFormat GetImageFormat();
    void SetImageFormat(ImageFormat format);
    TripleKind GetTripleKind();
    void SetTripleKind(TripleKind kind);
    double GetMeasure5();
    void SetMeasure3(double value);
    double GetMeasure6();
    void SetMeasure4(double value);
    double GetMeasure7();
    void SetMeasure5(double value);
    double GetMeasure8();
    void SetMeasure6(double value);
    double GetMeasure9();
    void SetMeasure7(double value);
}

internal interface IReadWriteHandler {
    void Attach(BindingTarget target);
    void Detach(BindingTarget target);
}

internal interface IRowSource {
    RenderContext3 GetContext();
    [ToggleAttribute(true)]
    void Release();
}

internal interface IFontSettings {
    bool GetEnabled();
    void SetEnabled(bool enabled);
    Font GetFont();
    void SetFont(Font font);
    int GetSize();
    void SetSize(int size);
}

internal interface IItemProvider {
    ItemEntry GetItem(int index);
    int GetCount();
    ItemSource GetSource();
    ItemContext GetContext();
}

/// <summary>
/// There are two flag getters but only one SetFlag method.
/// </summary>
internal interface IValueHolder {
    object GetValue();
    void SetValue(object value);
    bool GetHasValue();
    string GetText();
    void SetText(string text);
    bool GetFlag1();
    bool GetFlag2();
    void SetFlag(bool flag);
    IItemList GetItems();
    IValueHolder GetParent();
}

internal interface IIndexLookup {
    /// <summary>
    /// GetItems returns an untyped ArrayList, so callers must cast its elements.
    /// </summary>
    int Find(int key);
    ArrayList GetItems(int key);
}

internal interface IFontStyle {
    Font GetFont();
    void SetFont(Font font);
    Color GetColor();
    void SetColor(Color color);
    string GetName();
    void SetName(string name);
    bool GetFlag1();
    void SetFlag1(bool flag);
    int GetValue1();
    int GetValue2();
    bool GetFlag2();
    void SetFlag2(bool flag);
    bool GetFlag3();
    void SetFlag3(bool flag);
}

internal interface IItemList {
    IValueHolder this[int index] {
        get;
    }
    int Count {
        get;
    }
    IValueHolder Add(object item);
    /// <summary>
    /// Because of params, AddRange can also be called with no arguments.
    /// </summary>
    void AddRange(params object[] items);
    void Clear();
    void RemoveAt(int i);
}

internal interface IKeyResolver {
    ShapeKind Resolve(object key, IList items);
}

internal interface IEntryInfo {
    int GetIndex();
    void SetIndex(int index);
    string GetName();
    void SetName(string name);
    /// <summary>
    /// The alignment and its default alignment can only be read; this interface has no setter for
    /// either.
    /// </summary>
    TextAlignment GetAlignment();
    TextAlignment GetDefaultAlignment();
}
