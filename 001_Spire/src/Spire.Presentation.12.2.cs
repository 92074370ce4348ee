using System;
using System.Drawing;

internal enum ShapeKind5 : sbyte { Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7 }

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

internal enum FillMode3 : sbyte { Mode0, Mode1, Mode2, Mode3 }
internal enum LineStyle2 : sbyte { Style0, Style1, Style2 }

internal enum ColorScheme4 : int { Scheme0, Scheme1, Scheme2, Scheme3, Scheme4, Scheme5, Scheme6, Scheme7 }

internal enum ShadowType : int { Shadow0, Shadow1, Shadow2, Shadow3, Shadow4, Shadow5, Shadow6 }
internal enum RotationAngle : int { Rotate0 = 0, Rotate90 = 90, Rotate180 = 180, Rotate270 = 270 }

internal enum ToggleState2 : sbyte { Off, On }

internal enum GradientKind : int { Gradient0, Gradient1, Gradient2, Gradient3 }

internal enum ArrowType2 : int { Arrow1 = 1, Arrow2 }

internal enum AlignmentMode3 : int { Mode0, Mode1 }
internal enum TabStopKind : int { Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7, Kind8, Kind9 }

internal enum BorderStyle2 : int { Style0, Style1, Style2 }

internal enum ChartType2 : int { Type0, Type1, Type2, Type3, Type4, Type5 }

internal enum FontWeight : byte { Weight0, Weight1, Weight2, Weight3, Weight4, Weight5, Weight6, Weight7, Weight8, Weight9, Weight10, Weight11, Weight12, Weight13, Weight14 }

internal enum SignState : sbyte { Negative = -1, Zero, Positive }
internal enum SymbolSet : int { Symbol0, Symbol1, Symbol2, Symbol3, Symbol4, Symbol5, Symbol6, Symbol7, Symbol8, Symbol9, Symbol10, Symbol11, Symbol12, Symbol13, Symbol14, Symbol15, Symbol16, Symbol17, Symbol18, Symbol19, Symbol20, Symbol21, Symbol22, Symbol23, Symbol24, Symbol25, Symbol26, Symbol27, Symbol28, Symbol29, Symbol30, Symbol31, Symbol32, Symbol33, Symbol34, Symbol35, Symbol36, Symbol37, Symbol38, Symbol39, Symbol40, Symbol41, Symbol42, Symbol43, Symbol44, Symbol45, Symbol46, Symbol47, Symbol48, Symbol49, Symbol50, Symbol51, Symbol52, Symbol53, Symbol54, Symbol55, Symbol56, Symbol57, Symbol58, Symbol59, Symbol60, Symbol61, Symbol62, Symbol63, Symbol64, Symbol65, Symbol66, Symbol67, Symbol68, Symbol69, Symbol70, Symbol71, Symbol72 }
internal enum LayerOrder : int { None = -1, Layer0, Layer1, Layer2, Layer3, Layer4, Layer5, Layer6 }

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
internal enum PresetShape : int { Shape0, Shape1, Shape2, Shape3, Shape4, Shape5, Shape6, Shape7, Shape8, Shape9, Shape10, Shape11, Shape12, Shape13, Shape14, Shape15, Shape16, Shape17, Shape18, Shape19, Shape20, Shape21, Shape22, Shape23, Shape24, Shape25, Shape26 }

[System.Reflection.DefaultMember("Item")]
internal interface IItemList2 {
    [System.Runtime.CompilerServices.SpecialName] IAnimationOptions Item(int index);

    int Count { get; }

    int FindIndex(double value);
}

internal enum ParagraphLevel : int { Level0, Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10, Level11, Level12, Level13, Level14, Level15, Level16, Level17, Level18 }

internal enum TextDirection : sbyte { Direction0, Direction1, Direction2, Direction3, Direction4, Direction5, Direction6, Direction7, Direction8, Direction9, Direction10, Direction11, Direction12, Direction13, Direction14 }

internal enum PageOrientation : byte { Orientation0, Orientation1, Orientation2 }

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


internal enum NumberingKind : sbyte { Kind0, Kind1, Kind2, Kind3, Kind4 }

internal enum BulletStyle2 : sbyte { Style0, Style1, Style2, Style3 }
internal enum HeaderFooterKind : int { Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7, Kind8, Kind9, Kind10 }

internal enum ColumnSpan : int { Span1 = 1, Span2 }

internal enum ImageFitMode : int { Mode0, Mode1, Mode2 }
internal interface ITextSettings {
    [System.Runtime.CompilerServices.SpecialName] ContentNode Content();

    [System.Runtime.CompilerServices.SpecialName] string Label();

    [System.Runtime.CompilerServices.SpecialName] TextAlignment Style();
    [System.Runtime.CompilerServices.SpecialName] void SecondaryStyle(TextAlignment value);
}
internal enum ErrorCode2 : int { None = -1, Code0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8, Code9, Code10, Code11, Code12, Code13, Code14, Code15, Code16, Code17, Code18, Code19, Code20, Code21, Code22, Code23, Code24, Code25, Code26, Code27, Code28, Code29, Code30, Code31, Code32, Code33, Code34, Code35, Code36, Code37, Code38, Code39, Code40, Code41, Code42, Code43, Code44, Code45, Code46, Code47, Code48, Code49 }

internal struct ByteBlock {
   internal byte Kind; internal byte Flags; internal byte[] Data; 
}

internal enum CropMode : int { Mode1 = 1, Mode2, Mode3 }



internal enum SaveOption : int { Option0, Option1, Option2, Option3 }
internal enum LockState : int { State0, State1, State2 }
internal enum OutlineLevel : int { Level0, Level1, Level2 }


internal enum PrintRange : sbyte { Range0, Range1, Range2 }

internal enum TransitionKind : int { Kind0, Kind1, Kind2 }

[System.Flags]
internal enum ExtendedFlags : int { Flag0 = 0x1, Flag1 = 0x2, Flag2 = 0x4, Flag3 = 0x8, Flag4 = 0x10, Flag5 = 0x20, Flag6 = 0x40, Flag7 = 0x80, Flag8 = 0x100, Flag9 = 0x200, Flag10 = 0x400, Flag11 = 0x800 }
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
