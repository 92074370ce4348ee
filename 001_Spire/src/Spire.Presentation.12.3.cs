// Types moved out of Spire.Presentation.12.2.cs that name types absent from the fragment, so the rest of that file compiles.
using System;
using System.Drawing;

internal interface IRenderOptions {
    [System.Runtime.CompilerServices.SpecialName] bool IsEnabled();
    [System.Runtime.CompilerServices.SpecialName] void IsEnabled(bool value);

    [System.Runtime.CompilerServices.SpecialName] AxisKind Axis();
    [System.Runtime.CompilerServices.SpecialName] CrossesCode Crosses();
    [System.Runtime.CompilerServices.SpecialName] double LogBase();
    [System.Runtime.CompilerServices.SpecialName] bool IsLooping();
    [System.Runtime.CompilerServices.SpecialName] bool IsVisible();
    [System.Runtime.CompilerServices.SpecialName] ChartElement Owner();
    [System.Runtime.CompilerServices.SpecialName] Alignment6 RepeatMode();
    [System.Runtime.CompilerServices.SpecialName] double RepeatCount();
    [System.Runtime.CompilerServices.SpecialName] CropMode FadeEase();
    [System.Runtime.CompilerServices.SpecialName] double StartOffset();
    [System.Runtime.CompilerServices.SpecialName] Alignment6 RestartMode();
    [System.Runtime.CompilerServices.SpecialName] void RestartMode(Alignment6 value);
    [System.Runtime.CompilerServices.SpecialName] double EndOffset();
    [System.Runtime.CompilerServices.SpecialName] CropMode MoveEase();
    [System.Runtime.CompilerServices.SpecialName] double MoveDistance();
    [System.Runtime.CompilerServices.SpecialName] void CrossesAt(double value);
    [System.Runtime.CompilerServices.SpecialName] QuadKind FillMode();
    [System.Runtime.CompilerServices.SpecialName] int FrameCount();
    [System.Runtime.CompilerServices.SpecialName] bool IsAutoReverse();
    [System.Runtime.CompilerServices.SpecialName] int LoopLimit();
    [System.Runtime.CompilerServices.SpecialName] ITextSettings TimerTarget();
    [System.Runtime.CompilerServices.SpecialName] bool IsReady();
    [System.Runtime.CompilerServices.SpecialName] void IsReady(bool value);
    [System.Runtime.CompilerServices.SpecialName] bool IsPathDirty();
    [System.Runtime.CompilerServices.SpecialName] void IsPathDirty(bool value);
    [System.Runtime.CompilerServices.SpecialName] bool IsSpeedDirty();
    [System.Runtime.CompilerServices.SpecialName] void IsSpeedDirty(bool value);
    [System.Runtime.CompilerServices.SpecialName] IMotionPathSource PathSource();
}

internal interface IPictureFormat {
	[System.Runtime.CompilerServices.SpecialName] Image Picture();
	[System.Runtime.CompilerServices.SpecialName] void Picture(Image value);

    [System.Runtime.CompilerServices.SpecialName] int Index();
    [System.Runtime.CompilerServices.SpecialName] void Index(int value);

    [System.Runtime.CompilerServices.SpecialName] bool Tile();
    [System.Runtime.CompilerServices.SpecialName] void Tile(bool value);

    [System.Runtime.CompilerServices.SpecialName] double Rotation();
    [System.Runtime.CompilerServices.SpecialName] double OffsetX();
    [System.Runtime.CompilerServices.SpecialName] void OffsetX(double value);
    [System.Runtime.CompilerServices.SpecialName] double Transparency();
    [System.Runtime.CompilerServices.SpecialName] double Brightness();
    [System.Runtime.CompilerServices.SpecialName] void Brightness(double value);
    [System.Runtime.CompilerServices.SpecialName] FillFormat3 Alignment();
    [System.Runtime.CompilerServices.SpecialName] void Alignment(FillFormat3 value);
[System.Runtime.CompilerServices.SpecialName] ImageKind Kind ();
[System.Runtime.CompilerServices.SpecialName] void Kind(ImageKind value); 

[System.Runtime.CompilerServices.SpecialName] FillStyle5 Fill ();
[System.Runtime.CompilerServices.SpecialName] void Fill(FillStyle5 value); 

[System.Runtime.CompilerServices.SpecialName] double Tint ();
[System.Runtime.CompilerServices.SpecialName] void Tint(double value); 

[System.Runtime.CompilerServices.SpecialName] double Hue ();
[System.Runtime.CompilerServices.SpecialName] void Hue(double value); 

[System.Runtime.CompilerServices.SpecialName] double Saturation ();
[System.Runtime.CompilerServices.SpecialName] void Saturation(double value); 

[System.Runtime.CompilerServices.SpecialName] double Contrast ();
[System.Runtime.CompilerServices.SpecialName] void Contrast(double value); 

[System.Runtime.CompilerServices.SpecialName] double Scale ();
[System.Runtime.CompilerServices.SpecialName] void Scale(double value); 
}

internal interface IAnimationOptions {
    [System.Runtime.CompilerServices.SpecialName] bool IsEnabled();

    [System.Runtime.CompilerServices.SpecialName] bool IsActive();
    [System.Runtime.CompilerServices.SpecialName] void IsActive(bool value);

    [System.Runtime.CompilerServices.SpecialName] bool IsReadOnly();
    [System.Runtime.CompilerServices.SpecialName] void IsReadOnly(bool value);

    [System.Runtime.CompilerServices.SpecialName] bool IsCollapsed();
    [System.Runtime.CompilerServices.SpecialName] void IsCollapsed(bool value);

    [System.Runtime.CompilerServices.SpecialName] bool IsExpanded();


    [System.Runtime.CompilerServices.SpecialName] BrushOwner Brush();
    [System.Runtime.CompilerServices.SpecialName] ChartElement EffectsReference();
    [System.Runtime.CompilerServices.SpecialName] Hyperlink2 SequencerReference();
    [System.Runtime.CompilerServices.SpecialName] double Duration();
    [System.Runtime.CompilerServices.SpecialName] object Value();
    [System.Runtime.CompilerServices.SpecialName] void Data(object value);

    [System.Runtime.CompilerServices.SpecialName] string Label();

    [System.Runtime.CompilerServices.SpecialName] bool HasValue();

[System.Runtime.CompilerServices.SpecialName] double Offset ();
[System.Runtime.CompilerServices.SpecialName] object Payload ();
[System.Runtime.CompilerServices.SpecialName] void Value(object value); 
[System.Runtime.CompilerServices.SpecialName] string Title ();

[System.Runtime.CompilerServices.SpecialName] bool IsVisible ();
[System.Runtime.CompilerServices.SpecialName] void IsVisible(bool value);
 

[System.Runtime.CompilerServices.SpecialName] double Speed ();
[System.Runtime.CompilerServices.SpecialName] string Tag ();

[System.Runtime.CompilerServices.SpecialName] bool IsLocked ();
[System.Runtime.CompilerServices.SpecialName] void IsLocked(bool value);

[System.Runtime.CompilerServices.SpecialName] int Index ();
[System.Runtime.CompilerServices.SpecialName] void Index(int value);


[System.Runtime.CompilerServices.SpecialName] bool IsDefaultIndex ();
[System.Runtime.CompilerServices.SpecialName] bool IsPending ();
[System.Runtime.CompilerServices.SpecialName] void IsPending(bool value); 
 
}

internal interface ITextSettings {
    [System.Runtime.CompilerServices.SpecialName] ContentNode Content();

    [System.Runtime.CompilerServices.SpecialName] string Label();

    [System.Runtime.CompilerServices.SpecialName] TextAlignment Style();
    [System.Runtime.CompilerServices.SpecialName] void SecondaryStyle(TextAlignment value);
}

internal class AnimationEffectsHost : XmlPart {
	private static readonly string elementName;
	private static readonly ElementConstructorRegistry registry;

	static AnimationEffectsHost()
	{
		elementName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 11);
		registry = new ElementConstructorRegistry(elementName, typeof(ElementNode));
		registry.RegisterDefault(WipeEffect.WipeLabel, typeof(WipeEffect));
	}

public AnimationEffectsHost() : base(null) 
{
	
} 
[System.Runtime.CompilerServices.SpecialName]
internal WipeEffect LoadEffects()
{
    return (WipeEffect)base.GetChild(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 14), elementName);
}

[System.Runtime.CompilerServices.SpecialName]
protected override ElementConstructorRegistry  Registry()
{
 return registry; 
}

}

[System.Reflection.DefaultMember("Item")]
internal interface IItemList2 {
    [System.Runtime.CompilerServices.SpecialName] IAnimationOptions Item(int index);

    int Count { get; }

    int FindIndex(double value);
}
