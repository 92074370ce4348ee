// IDocumentProperty: written from its one implementer, DocumentPropertyStore (this fragment holds no definition of
// it): the document's built-in properties, its count of custom properties and a custom property by name.
using System;

internal interface IDocumentProperty
{
    string Application { get; set; }
    string Company { get; set; }
    string Manager { get; set; }
    string Format { get; set; }
    bool SharedDoc { get; set; }
    string Template { get; set; }
    TimeSpan TotalEditingTime { get; set; }
    string Title { get; set; }
    string Subject { get; set; }
    string Author { get; set; }
    string Keywords { get; set; }
    string Comments { get; set; }
    string Category { get; set; }
    DateTime CreatedTime { get; set; }
    DateTime LastSavedTime { get; set; }
    DateTime LastPrinted { get; set; }
    string LastSavedBy { get; set; }
    int RevisionNumber { get; set; }
    string ContentStatus { get; set; }
    string ContentType { get; set; }
    int Count { get; }
    string HyperlinkBase { get; set; }
    object this[string name] { get; set; }
}
