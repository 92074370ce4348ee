/*
 * Appends fixed XML sections under the root element of this.document and scans that root's
 * children to drop some of them and to set flags. Each Build method adds one top-level element
 * under the root, then nested child elements and attributes, through AddQualifiedElement,
 * AddAttribute and AddQualifiedAttribute, with CreatorName and asfy as the qualifier arguments.
 * RemoveMatchingElements tests each root child with ApplyNodeStyles, IsKnownElement and
 * ParseChildren; IsKnownElement relies on IsKnownName and on a name set reached through
 * asft.Workbook. The same method sets isRowsCleared, asge and asgg from an attribute of other root
 * children. HasAttributedChild is a separate predicate over one node's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
	/// <summary>
	/// Adds one element under the root and two sibling children under it. Each AddAttribute call
	/// passes the same literal expression as both of its string arguments.
	/// </summary>
	private void BuildDocumentLayout()
	{
		XmlElement xmlElement = this.AddQualifiedElement(this.document.DocumentElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¢¤¡¬", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¢¤¡¬", 13), this.CreatorName);
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¡­§¡¨¨£ª", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¡­§¡¨¨£ª", 13));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¨¥¬¡¡£§¬¦", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¨¥¬¡¡£§¬¦", 13));
		// Unlike the plain AddAttribute calls, this one passes asfy and a separate value literal,
		// so its name and value come from different strings.
		this.AddQualifiedAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¤¡¥¦§±¡«¬§¥»£¤¡¬ª¨§¬ª", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«ª¡¦¨©¨¬¢¥¬ª«±£¤¡¬ª¨§¬ª", 13), this.asfy, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«º£¤ª­¨¤¦«¡«¬§¥", 13));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«£¤¤¨§¬¦«¦©ª¡¤¤", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«£¤¤¨§¬¦«¦©ª¡¤¤", 13));
		// xmlElement2 and xmlElement3 are both children of xmlElement, not of each other.
		XmlElement xmlElement2 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¢¥¦¤ª«¡«¬§¥", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¢¥¦¤ª«¡«¬§¥", 13), this.CreatorName);
		this.AddAttribute(xmlElement2, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¬©«££¡¬¥", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¬©«££¡¬¥", 13));
		XmlElement xmlElement3 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¨¥¬¡¦©¡ª¡«¬§¥", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«¨¥¬¡¦©¡ª¡«¬§¥", 13), this.CreatorName);
		this.AddAttribute(xmlElement3, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«ª§ª¡¬ª¡«¬§¥", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«ª§ª¡¬ª¡«¬§¥", 13));
		this.AddQualifiedAttribute(xmlElement3, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«§¡¤¤¨§¬¦", 13), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«§¡¤¤¨§¬¦", 13), this.asfy, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¦×£¥«§«¯¦¡±¦©", 13));
	}
	/// <summary>
	/// Same pattern as BuildDocumentLayout: one root child with attributes, one child with a single
	/// attribute, and xmlElement3, which collects a list of entries.
	/// </summary>
	private void BuildRowElements()
	{
		XmlElement xmlElement = this.AddQualifiedElement(this.document.DocumentElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤", 4), this.CreatorName);
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤©ª©­¨¤¥¡¨¨£ª", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤©ª©­¨¤¥¡¨¨£ª", 4));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¨¥¬¡¡£§¬¦", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¨¥¬¡¡£§¬¦", 4));
		this.AddQualifiedAttribute(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¤¡¥¦§±¡«¬§¥»£¤¡¬ª¨§¬ª", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤ª¡¦¨©¨¬¢¥¬ª«±£¤¡¬ª¨§¬ª", 4), this.asfy, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤º£¤ª­¨¤¦«¡«¬§¥", 4));
		this.AddQualifiedAttribute(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤£¤¤¨§¬¦«¦©ª¡¤¤", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤£¤¤¨§¬¦«¦©ª¡¤¤", 4), this.asfy, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤£¤¤¨§¬¦«¦©ª¡¤¤", 4));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤§«¡¢¨¬¬¨¬¨¥«", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤§«¡¢¨¬¬¨¬¨¥«", 4));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¢£­­¡¤¡ªª¨§¬¢«¡¬¨²¡ª¨§¬", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¢£­­¡¤¡ªª¨§¬¢«¡¬¨²¡ª¨§¬", 4));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		XmlElement xmlElement2 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¢¥¦¤ª«¡«¬§¥", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¢¥¦¤ª«¡«¬§¥", 4), this.CreatorName);
		this.AddAttribute(xmlElement2, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¢¥¦¤ª«¡«¬§¥¬©«££¡¬¥", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¢¥¦¤ª«¡«¬§¥¬©«££¡¬¥", 4));
		XmlElement xmlElement3 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥", 4), RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥", 4), this.CreatorName);
		// Each AppendTextElement call adds a new child, so the entries end up in xmlElement3 in
		// the order of these calls.
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¬¨§¦¤«¬¡±¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¦ª¡©«£¥ª§¡¨«¨§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨±£¡ª¡«£¥ª§µ¨¥§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨±£µ¨¡§£¢¦ª»¡§¥¨«®­¨§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨±£µ¨¡§£¡ª¡«£¥ª§µ¨¥§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨±£ª¡¦¨¥§¢©ª§µ¨¥§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨±£ª¡¦¨¥§¢©ª§¦¨©À¦¨±¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨±¡ª¡¦¡©«£¥ª§¡¨«¨§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("££¢¦¤©¢¨«¦*©ª©­¨¤¡±¤¡©¡ª¡«¬§¥¤¥¤¡¨±¦¤¡¨²¡©¯¥¬©¤¡¥¬©¨¥§¦", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("", 4));
		this.AppendTextElement(xmlElement3, RecordTableEnumerator.b("", 4));
	}
	/// <summary>
	/// Adds one root child with three children, xmlElement2, xmlElement3 and xmlElement4. All three
	/// are direct children of xmlElement.
	/// </summary>
	private void BuildColumnElements()
	{
		XmlElement xmlElement = this.AddQualifiedElement(this.document.DocumentElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥", 14), this.CreatorName);
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥£¡¨¨¢©«¦¡¥¦", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥£¡¨¨¢©«¦¡¥¦", 14));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¡¸¡«¥£ª£¢»ª¥¦©«§¡»£¨«", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¡¸¡«¥£ª£¢»ª¥¦©«§¡»£¨«", 14));
		this.AddQualifiedAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¨«¥¨¥¤©ª¨£«¥¯", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¨«¥¨¥¤©ª¨£«¥¯", 14), this.asfy, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¨«¥¨¥¤©ª¨£«¥¯¨¥¬¨£¡ª¡«¬§¥", 14));
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¤¡¬ª¡¤¡¢¢¨§¤", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¤¡¬ª¡¤¡¢¢¨§¤", 14));
		XmlElement xmlElement2 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥", 14), this.CreatorName);
		this.AddAttribute(xmlElement2, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¨«¥¤©ª¬£¡¬¡¬¨£ª", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¨«¥¤©ª¬£¡¬¡¬¨£ª", 14));
		XmlElement xmlElement3 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦", 14), this.CreatorName);
		this.AddAttribute(xmlElement3, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª¢¥¦¡¢«¨¤", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª¢¥¦¡¢«¨¤", 14));
		this.AddQualifiedAttribute(xmlElement3, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), this.asfy, RecordTableEnumerator.b("", 14));
		this.AddAttribute(xmlElement3, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª¡¦¨©¨¬¢¥¬ª«¡¬", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª¡¦¨©¨¬¢¥¬ª«¡¬", 14));
		this.AddAttribute(xmlElement3, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		this.AddQualifiedAttribute(xmlElement3, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª¡¬¡³©¨¢", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª¡¬¡³©¨¢", 14), this.asfy, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥¢¥¦¤ª«¡«¬§¥¤«ª¢¨¤¡ª¦ª§¡¤¤¨§¬¦", 14));
		// This element takes asfy as its fourth argument and its attribute takes CreatorName. That
		// is the reverse of the other elements in this method, which use CreatorName for elements
		// and asfy for qualified attributes.
		XmlElement xmlElement4 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥§¡¤¤¨§¬¦«¦©ª¡¤¤", 14), RecordTableEnumerator.b("£¦¤¦«¤¥¦ª¡¥¡¥§¡¤¤¨§¬¦«¦©ª¡¤¤", 14), this.asfy);
		this.AddQualifiedAttribute(xmlElement4, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), this.CreatorName, RecordTableEnumerator.b("", 14));
		this.AddAttribute(xmlElement4, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
	}
	/// <summary>
	/// Creates a new qualified child under A_0 in the CreatorName qualifier and sets one attribute
	/// on it to A_1. Repeated calls on the same parent add siblings rather than replacing the
	/// earlier one.
	/// </summary>
	private void AppendTextElement(XmlElement A_0, string A_1)
	{
		XmlElement xmlElement = this.AddQualifiedElement(A_0, RecordTableEnumerator.b("£¨¥»¡¢¢¡¤¡ªª¨§¬", 0), RecordTableEnumerator.b("£¨¥»¡¢¢¡¤¡ªª¨§¬", 0), this.CreatorName);
		this.AddAttribute(xmlElement, RecordTableEnumerator.b("£¨¥»¡¢¢¡¤¡ªª¨§¬¬©­¦", 0), A_1);
	}
	/// <summary>
	/// Here elements get asfy and qualified attributes get CreatorName, the reverse of the document
	/// and row builders.
	/// </summary>
	private void BuildFooterElements()
	{
		XmlElement xmlElement = this.AddQualifiedElement(this.document.DocumentElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«", 11), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«", 11), this.asfy);
		this.AddQualifiedAttribute(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¦«¡·£¤¦£¡¨¨¢©«¦¡¥¦", 11), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¦«¡·£¤¦£¡¨¨¢©«¦¡¥¦", 11), this.CreatorName, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¨¥¬¡´¡«¬§¡¢²ª¥¦©«§¡»£¨«", 11));
		// The nested element goes under xmlElement, one level below the root, and repeats its
		// parent's qualified attribute pattern.
		XmlElement xmlElement2 = this.AddQualifiedElement(xmlElement, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª", 11), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª", 11), this.asfy);
		this.AddQualifiedAttribute(xmlElement2, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª¦«¡·£¤¦£¡¨¨¢©«¦¡¥¦", 11), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª¦«¡·£¤¦£¡¨¨¢©«¦¡¥¦", 11), this.CreatorName, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª¨¥¬¡´¡«¬§¡¢²ª¥¦©«§¡»£¨«", 11));
		this.AddAttribute(xmlElement2, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª¤¡¬ª¡¤¡¢¢¨§¤", 11), RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«¥¤¡£¬¦¢¡£¨ª¤¡¬ª¡¤¡¢¢¨§¤", 11));
	}
	/// <summary>
	/// Only direct children of the root are examined, one level deep. Matching elements are
	/// removed, while elements that set flags are left in place.
	/// </summary>
	private void RemoveMatchingElements()
	{
		XmlElement xmlElement = null;
		string a = null;
		// Elements to remove are gathered here first and detached only after the scan.
		ArrayList arrayList = new ArrayList();
		XmlNodeList childNodes = this.document.DocumentElement.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			xmlElement = (childNodes[i] as XmlElement);
			// The three predicates are tried in order as an else-if chain. The first that returns
			// true queues the element, so each element is queued at most once and later predicates
			// run only when earlier ones return false.
			if (xmlElement.LocalName == RecordTableEnumerator.b("", 5))
			{
				if (this.ApplyNodeStyles(xmlElement))
				{
					arrayList.Add(xmlElement);
				}
				else if (this.IsKnownElement(xmlElement))
				{
					arrayList.Add(xmlElement);
				}
				else if (this.ParseChildren(xmlElement))
				{
					arrayList.Add(xmlElement);
				}
			}
			else if (xmlElement.LocalName == RecordTableEnumerator.b("£¨¥»¡¢¢¡¤¡ªª¨§¬", 5))
			{
				// The attribute value chooses which flag is set. Any value that matches none of
				// the three literals changes nothing.
				a = XmlHelper2.bayy(xmlElement, RecordTableEnumerator.b("£¨¥»¡¢¢¡¤¡ªª¨§¬", 5)).Value;
				if (a == RecordTableEnumerator.b("£¨¥»¡¦ª¨¬ª", 5))
				{
					// These flags are only ever set to true here and never cleared, so one match
					// anywhere among the root children is enough to keep the flag set.
					this.isRowsCleared = true;
				}
				else if (a == RecordTableEnumerator.b("£¨¥»¡¥§¦", 5))
				{
					this.asge = true;
				}
				else if (a == RecordTableEnumerator.b("£¨¥²²", 5))
				{
					this.asgg = true;
				}
			}
		}
		// ChildNodes is a live list, so removing nodes inside the first loop would shift the
		// indices and skip the node after each removed one. Deferring removal avoids that.
		for (int j = 0; j < arrayList.Count; j++)
		{
			XmlNode xmlNode = (XmlNode)arrayList[j];
			this.document.DocumentElement.RemoveChild(xmlNode);
		}
	}
	/// <summary>
	/// Returns true if either of two tests passes. The first looks at a named child element's
	/// attribute and checks it with IsKnownName. The second looks at an attribute on A_0 itself and
	/// checks it against the workbook's name set. If neither is present, or neither value matches,
	/// it returns false.
	/// </summary>
	private bool IsKnownElement(XmlNode A_0)
	{
		string a;
		XmlElement xmlElement = CodeTranslator.FindChildElement(A_0, RecordTableEnumerator.b("£¦¤¦ª¨¬ª¤¢¡««¨«", 10));
		if (xmlElement != null)
		{
			a = CodeTranslator.GetAttributeValue(xmlElement, RecordTableEnumerator.b("£¦¤¡¬ª¡¤¡¢¢¨§¤«£«¯¦«¡¥¤¡­ª¬", 10));
			if (this.IsKnownName(a))
			{
				return true;
			}
		}
		// Reached when the child element is missing or its value is not known. This check is
		// independent of the first.
		XmlAttribute xmlAttribute = XmlHelper2.bayy(A_0 as XmlElement, RecordTableEnumerator.b("£¦¤¡¬ª¡¤¡¢¢¨§¤«£«¯¦¿£¤¡¬¡", 10));
		if (xmlAttribute != null)
		{
			// The raw attribute value goes through CodeTranslator.anhb before the membership test,
			// so the set is checked against the transformed value, not the raw one.
			string value = CodeTranslator.anhb(xmlAttribute.Value);
			if (this.asft.Workbook.lnd.aypm.Contains(value))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns whether A_0 is one of a fixed set of nine names. A null input returns false before
	/// the table is touched.
	/// </summary>
	private bool IsKnownName(string A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		// The lookup table is built on the first call, stored in the static LookupTables.bcyb, and
		// reused by every later call.
		if (LookupTables.bcyb == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add(RecordTableEnumerator.b("«¨¬«¡", 9), 0);
			dictionary.Add(RecordTableEnumerator.b("¡£«¢", 9), 1);
			dictionary.Add(RecordTableEnumerator.b("¨©®", 9), 2);
			dictionary.Add(RecordTableEnumerator.b("¥¨§¡", 9), 3);
			dictionary.Add(RecordTableEnumerator.b("¬¨", 9), 4);
			dictionary.Add(RecordTableEnumerator.b("¨§", 9), 5);
			dictionary.Add(RecordTableEnumerator.b("¥¬", 9), 6);
			dictionary.Add(RecordTableEnumerator.b("©¦ª¡", 9), 7);
			dictionary.Add(RecordTableEnumerator.b("¦¬", 9), 8);
			LookupTables.bcyb = dictionary;
		}
		int num;
		// Only whether the key exists matters; the mapped integers are not read. The default
		// string comparer is ordinal and case-sensitive, so names that differ only in case do not
		// match.
		if (LookupTables.bcyb.TryGetValue(A_0, out num))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns true on the first child element whose local name matches and whose named attribute
	/// equals the expected literal. Children that are not elements, have another name or lack the
	/// attribute are skipped. No children gives false.
	/// </summary>
	private bool HasAttributedChild(XmlNode A_0)
	{
		XmlNodeList childNodes = A_0.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlNode xmlNode = childNodes[i];
			if (!(xmlNode is XmlElement))
			{
				continue;
			}
			if (xmlNode.LocalName != RecordTableEnumerator.b("¨¥¬¡", 18))
			{
				continue;
			}
			// Elements with no attributes at all are skipped before the named lookup.
			if (((XmlElement)xmlNode).Attributes.Count <= 0)
			{
				continue;
			}
			XmlAttribute xmlAttribute = XmlHelper2.bayy((XmlElement)xmlNode, RecordTableEnumerator.b("¨¥¬¡", 18));
			if (xmlAttribute != null && xmlAttribute.Value == RecordTableEnumerator.b("", 18))
			{
				return true;
			}
		}
		return false;
	}
}
