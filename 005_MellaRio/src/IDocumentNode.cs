/*
 * Declares a disposable node contract that exposes its state through paired Get and Set methods
 * instead of properties. The state covers boolean flags, several enum-typed style and layout
 * settings, an integer priority, and title and name strings. Parent and owner have getters only,
 * so callers can read those links through this interface but cannot reassign them.
 */
using System;

internal interface IDocumentNode : IDisposable
{
	bool GetLocked();

	void SetLocked(bool value);

	bool GetVisible();

	void SetVisible(bool value);

	bool GetReadOnly();

	void SetReadOnly(bool value);

	bool GetSaved();

	void SetSaved(bool value);

	bool GetDirty();

	void SetDirty(bool value);

	bool GetTemporary();

	void SetTemporary(bool value);

	LabelAlignment GetStyle();

	void SetStyle(LabelAlignment value);

	ProgressStage2 GetFill();

	void SetFill(ProgressStage2 value);

	int GetPriority();

	void SetPriority(int value);

	TextAlignmentMode GetDirection();

	void SetDirection(TextAlignmentMode value);

	TextAlignmentMode GetOrientation();

	void SetOrientation(TextAlignmentMode value);

	string GetTitle();

	void SetTitle(string value);

	bool GetExpanded();

	void SetExpanded(bool value);

	bool GetSelected();

	void SetSelected(bool value);

	string GetName();

	void SetName(string value);

	IViewStyle GetParent();

	ITextStyleCollection GetOwner();
}
