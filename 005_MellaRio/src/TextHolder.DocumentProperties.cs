/*
 * Adds sixteen internal string fields to TextHolder, such as Title, Author and Version, with no
 * logic, so each field stays null until assigned.
 */
using System;

partial class TextHolder
{
    internal string Title;
    internal string Subtitle;
    internal string Author;
    internal string Comment;
    internal string Description;
    internal string Keyword;
    internal string Category;
    internal string Company;
    internal string Manager;
    internal string Subject;
    internal string Language;
    internal string Format;
    internal string Version;
    internal string Revision;
    internal string Status;
    internal string Origin;
}
