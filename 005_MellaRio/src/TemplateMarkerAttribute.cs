/*
 * Tags the marker classes; it is allowed on classes only and holds no data.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
internal sealed class TemplateMarkerAttribute : Attribute
{
}
