/*
 * Rebuilds a slide's animations. Shapes are registered by id, the context is turned into an
 * AnimationSpec, its timing is appended to the slide timeline, and the timing data and build flag
 * are copied to the slide's PPTX properties. An InvalidOperationException or
 * NotImplementedException from these steps clears the main sequence instead.
 */
using System;using System.Collections.Generic;using Spire.Presentation;using Spire.Presentation.Collections;using Spire.Presentation.Drawing;using Spire.Presentation.Drawing.Animation;
internal class SlideAnimator
{
internal static void ApplyAnimations(ActiveSlide slide,AnimationContext context)
{
try
{
RegisterShapes(slide,context);
var spec=new AnimationSpec();
ElementProcessor.Process(spec,context);
AnimationInitializer.Initialize(spec,context);
var binding=new AnimationBinding(context.Document(),ToSortedByKey(context.ShapesById()));
TimelineAppender.Append(slide.Timeline,spec.Timing(),binding);
if(spec.Timing()!=null)
{
var options=slide.PptxDataProps;
options.TimingData(spec.Timing().TimingData());
options.IsEnabled(spec.Timing().HasBuilds());
}
}
catch(InvalidOperationException)
{
ClearAnimations(slide.Timeline);
}
catch(NotImplementedException)
{
ClearAnimations(slide.Timeline);
}
}
static void ClearAnimations(TimeLine timeline)
{
timeline.MainSequence.Clear();
}
static SortedList<string,IShape> ToSortedByKey(IDictionary<uint,IShape> shapes)
{
var sorted=new SortedList<string,IShape>(shapes.Count);
foreach(var entry in shapes)
{
// Keys become decimal strings ordered by string comparison, so id 10 sorts before id 9.
sorted.Add(entry.Key.ToString(),entry.Value);
}
return sorted;
}
static void RegisterShapes(ActiveSlide slide,AnimationContext context)
{
foreach(Shape shape in slide.Shapes)
{
context.ShapesById()[shape.ShapeId]=shape;
}
}
}
