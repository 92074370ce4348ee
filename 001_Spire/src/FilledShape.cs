/*
 * A sealed ShapeStyleBase2 of kind DefaultShapeKind.ᜁ that adds insets and a fill kind; the
 * parameterless constructor uses insets of 50 on every side and FillKind2.ᜂ.
 */
using System;

using Collections = Spire.Presentation.Collections;

internal sealed class FilledShape : ShapeStyleBase2
{
    #region 字段
    private Insets2 insets;
    private FillKind2 fillKind;
    #endregion

    #region 构造函数
    public FilledShape()
        : base(DefaultShapeKind.ᜁ)
    {
        this.SetInsets(new Insets2(50, 50, 50, 50));
        this.SetFillKind(FillKind2.ᜂ);
    }

    public FilledShape(Insets2 insets, FillKind2 fillKind)
        : base(DefaultShapeKind.ᜁ)
    {
        this.SetInsets(insets);
        this.SetFillKind(fillKind);
    }
    #endregion

    #region 属性
    public Insets2 GetInsets
    {
        get
        {
            return insets;
        }
    }

    /// <summary>
    /// Both constructors go through here, so insets are never null once an instance exists.
    /// </summary>
    public void SetInsets(Insets2 value)
    {
        if (value == null)
            throw new ArgumentNullException(Collections.TextLineFormatCollection.b("氀洂渄渆漈洊椌笎㇐㻒ⓔ㳖㫘与", 15));
        this.insets = value;
    }

    public FillKind2 GetFillKind
    {
        get
        {
            return fillKind;
        }
    }

    public void SetFillKind(FillKind2 value)
    {
        this.fillKind = value;
    }

    public override sprὪ Clone()
    {
        // The clone gets the insets' ᜁ() result and the same fill kind, then is passed to ᜀ before
        // it is returned.
        FilledShape RetVal = new FilledShape(GetInsets.ᜁ(), GetFillKind);
        ᜀ(RetVal);
        return RetVal;
    }
    #endregion
}
