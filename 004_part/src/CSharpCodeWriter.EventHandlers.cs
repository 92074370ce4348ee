/*
 * Builds the C# source text that wraps a handler method name in a delegate construction suited to
 * a VB event, so the writer can emit event subscriptions in its C# output. GetHandlerExpression
 * upper-cases the event name, picks a delegate type name through one switch, and concatenates "new
 * <DelegateType>(" + handlerName + ")". Names with no case of their own, and any exception raised
 * on the way, fall back to System.EventHandler. The method keeps no state and only returns a
 * string, so it may be called in any order and from any visitor step.
 */
using System;
using Spire.VBParser;
using System.Windows.Forms;
public partial class CSharpCodeWriter : ICodeVisitor
{
	/// <summary>
	/// Returns generated code, not a delegate: for ("MouseMove", "Form1_MouseMove") the upper-cased
	/// key MOUSEMOVE selects "new MouseEventHandler(Form1_MouseMove)". handlerName is pasted in
	/// verbatim and never checked, and a null handlerName concatenates as empty text, giving for
	/// example "new System.EventHandler()". The result is never null, because every switch branch
	/// and the catch assign it.
	/// </summary>
	public static string GetHandlerExpression(string eventName, string handlerName)
	{
		// The null start value never reaches the caller; it only satisfies definite assignment
		// before the try.
		string expression = null;
		// If eventName is null, ToUpperInvariant throws a NullReferenceException, which the catch
		// below turns into the System.EventHandler fallback instead of failing the caller.
		try
		{
			// Upper-casing makes the match case-insensitive the way VB names are, so "KeyDown",
			// "keydown" and "KEYDOWN" all reach the same case. Each new case label must be written
			// in upper case or it can never match. ToUpperInvariant ignores the current culture, so
			// names upper-case the same way under every culture.
			switch(eventName.ToUpperInvariant()) {
				// Delegate type names are emitted as plain text, so they must resolve in the
				// generated C# file; qualified names such as the EnvDTE ones resolve anywhere,
				// while bare names depend on the using directives of the emitted code, not on
				// those of this file.
				case "ONBUILDBEGIN":
					expression = "new EnvDTE._dispBuildEvents_OnBuildBeginEventHandler(" + handlerName + ")";
					break;
				case "CONTENTSRESIZED":
					expression = "new ContentsResizedEventHandler(" + handlerName + ")";
					break;
				case "PROJECTADDED":
					expression = "new EnvDTE._dispSolutionEvents_ProjectAddedEventHandler(" + handlerName + ")";
					break;
				// C# rejects duplicate case labels at compile time, so an event name can appear
				// only once in this switch; check for an existing label before adding a new one.
				case "QUERYCONTINUEDRAG":
					expression = "new QueryContinueDragEventHandler(" + handlerName + ")";
					break;
				case "HYPERLINK":
					expression = "new Viewer.HyperLinkEventHandler(" + handlerName + ")";
					break;
				case "MEASUREITEM":
					expression = "new MeasureItemEventHandler(" + handlerName + ")";
					break;
				case "RENAMED":
					expression = "new EnvDTE._dispSolutionEvents_RenamedEventHandler(" + handlerName + ")";
					break;
				case "SEARCH":
					expression = "new SearchEventHandler(" + handlerName + ")";
					break;
				case "NAVIGATE":
					expression = "new NavigateEventHandler(" + handlerName + ")";
					break;
				case "ITEMDRAG":
					expression = "new ItemDragEventHandler(" + handlerName + ")";
					break;
				case "DRILLDOWNSUBREPORT":
					expression = "new DrillSubreportEventHandler(" + handlerName + ")";
					break;
				// Several event names share one delegate type because their events pass the same
				// argument type; here AfterCheck, AfterSelect, AfterExpand and AfterCollapse all
				// map to TreeViewEventHandler.
				case "AFTERCHECK":
					expression = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				case "PRINTPAGE":
					expression = "new PrintPageEventHandler(" + handlerName + ")";
					break;
				case "FILEOK":
					expression = "new CancelEventHandler(" + handlerName + ")";
					break;
				case "INPUTLANGUAGECHANGING":
					expression = "new InputLanguageChangingEventHandler(" + handlerName + ")";
					break;
				case "AFTERLABELEDIT":
					expression = "new LabelEditEventHandler(" + handlerName + ")";
					break;
				case "BEGINPRINT":
					expression = "new PrintEventHandler(" + handlerName + ")";
					break;
				case "ONBUILDDONE":
					expression = "new EnvDTE._dispBuildEvents_OnBuildDoneEventHandler(" + handlerName + ")";
					break;
				case "DATESELECTED":
					expression = "new DateRangeEventHandler(" + handlerName + ")";
					break;
				// The Before* tree events, namely BeforeCheck, BeforeExpand, BeforeCollapse and
				// BeforeSelect, map to TreeViewCancelEventHandler, the variant whose arguments
				// carry a cancel flag.
				case "BEFORECHECK":
					expression = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "REPORTREFRESH":
					expression = "new RefreshEventHandler(" + handlerName + ")";
					break;
				case "CONTROLADDED":
					expression = "new ControlEventHandler(" + handlerName + ")";
					break;
				case "PROJECTREMOVED":
					expression = "new EnvDTE._dispSolutionEvents_ProjectRemovedEventHandler(" + handlerName + ")";
					break;
				case "HELPREQUESTED":
					expression = "new HelpEventHandler(" + handlerName + ")";
					break;
				case "DRAWITEM":
					expression = "new DrawItemEventHandler(" + handlerName + ")";
					break;
				case "MOUSEMOVE":
					expression = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "VIEWZOOM":
					expression = "new ZoomEventHandler(" + handlerName + ")";
					break;
				// DragOver, DragDrop and DragEnter all produce DragEventHandler, while
				// QueryContinueDrag and GiveFeedback each get their own type.
				case "DRAGOVER":
					expression = "new DragEventHandler(" + handlerName + ")";
					break;
				// DateChanged and DateSelected both produce DateRangeEventHandler.
				case "DATECHANGED":
					expression = "new DateRangeEventHandler(" + handlerName + ")";
					break;
				case "INPUTLANGUAGECHANGED":
					expression = "new InputLanguageChangedEventHandler(" + handlerName + ")";
					break;
				case "DRAGDROP":
					expression = "new DragEventHandler(" + handlerName + ")";
					break;
				case "CHANGEUICUES":
					expression = "new UICuesEventHandler(" + handlerName + ")";
					break;
				case "AFTERCLOSING":
					expression = "new EnvDTE._dispSolutionEvents_AfterClosingEventHandler(" + handlerName + ")";
					break;
				case "DRAGENTER":
					expression = "new DragEventHandler(" + handlerName + ")";
					break;
				case "INVALIDATED":
					expression = "new InvalidateEventHandler(" + handlerName + ")";
					break;
				case "VALIDATING":
					expression = "new System.ComponentModel.CancelEventHandler(" + handlerName + ")";
					break;
				case "ONBUILDPROJCONFIGDONE":
					expression = "new EnvDTE._dispBuildEvents_OnBuildProjConfigDoneEventHandler(" + handlerName + ")";
					break;
				case "CONTROLREMOVED":
					expression = "new ControlEventHandler(" + handlerName + ")";
					break;
				case "COLLECTIONCHANGED":
					expression = "new System.ComponentModel.CollectionChangeEventHandler(" + handlerName + ")";
					break;
				case "OPENED":
					expression = "new EnvDTE._dispSolutionEvents_OpenedEventHandler(" + handlerName + ")";
					break;
				case "SCROLL":
					expression = "new ScrollEventHandler(" + handlerName + ")";
					break;
				case "KEYDOWN":
					expression = "new KeyEventHandler(" + handlerName + ")";
					break;
				case "ONBUILDPROJCONFIGBEGIN":
					expression = "new EnvDTE._dispBuildEvents_OnBuildProjConfigBeginEventHandler(" + handlerName + ")";
					break;
				case "TOOLCLICK":
					expression = "new Toolbar.ToolClickEventHandler(" + handlerName + ")";
					break;
				case "BEFOREEXPAND":
					expression = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "KEYUP":
					expression = "new KeyEventHandler(" + handlerName + ")";
					break;
				case "LAYOUT":
					expression = "new LayoutEventHandler(" + handlerName + ")";
					break;
				case "BEFORECOLLAPSE":
					expression = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "SPLITTERMOVING":
					expression = "new SplitterEventHandler(" + handlerName + ")";
					break;
				case "LINKCLICKED":
					expression = "new LinkClickedEventHandler(" + handlerName + ")";
					break;
				case "AFTERSELECT":
					expression = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				case "PANELCLICK":
					expression = "new StatusBarPanelClickEventHandler(" + handlerName + ")";
					break;
				case "PROJECTRENAMED":
					expression = "new EnvDTE._dispSolutionEvents_ProjectRenamedEventHandler(" + handlerName + ")";
					break;
				case "QUERYPAGESETTINGS":
					expression = "new QueryPageSettingsEventHandler(" + handlerName + ")";
					break;
				case "ITEMCHECK":
					expression = "new ItemCheckEventHandler(" + handlerName + ")";
					break;
				// CLICK yields the same text as the default branch; the explicit label makes that
				// mapping visible, and removing it would not change the output.
				case "CLICK":
					expression = "new System.EventHandler(" + handlerName + ")";
					break;
				case "CLOSING":
					expression = "new System.ComponentModel.CancelEventHandler(" + handlerName + ")";
					break;
				case "GIVEFEEDBACK":
					expression = "new GiveFeedbackEventHandler(" + handlerName + ")";
					break;
				case "HANDLEEXCEPTION":
					expression = "new ExceptionEventHandler(" + handlerName + ")";
					break;
				case "MOUSEUP":
					expression = "new MouseEventHandler(" + handlerName + ")";
					break;
				// Parse and Format both produce ConvertEventHandler, so either name gives the same
				// text.
				case "PARSE":
					expression = "new ConvertEventHandler(" + handlerName + ")";
					break;
				case "FORMAT":
					expression = "new ConvertEventHandler(" + handlerName + ")";
					break;
				case "BEFORELABELEDIT":
					expression = "new LabelEditEventHandler(" + handlerName + ")";
					break;
				case "PAINT":
					expression = "new PaintEventHandler(" + handlerName + ")";
					break;
				case "KEYPRESS":
					expression = "new KeyPressEventHandler(" + handlerName + ")";
					break;
				case "QUERYACCESSIBILITYHELP":
					expression = "new QueryAccessibilityHelpEventHandler(" + handlerName + ")";
					break;
				case "AFTEREXPAND":
					expression = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				case "MOUSEDOWN":
					expression = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "ENDPRINT":
					expression = "new PrintEventHandler(" + handlerName + ")";
					break;
				case "SPLITTERMOVED":
					expression = "new SplitterEventHandler(" + handlerName + ")";
					break;
				// MouseWheel shares MouseEventHandler with MouseMove, MouseUp and MouseDown.
				case "MOUSEWHEEL":
					expression = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "BEFORESELECT":
					expression = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "AFTERCOLLAPSE":
					expression = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				// Any name without its own label, for example "Load" upper-cased to LOAD, gets
				// System.EventHandler, so only handlers with that delegate's signature compile
				// against the emitted code for such events.
				default:
					expression = "new System.EventHandler(" + handlerName + ")";
					break;
			}
		}
		catch(Exception)
		{
			// Same text as the default branch, so a failed lookup and an unknown name cannot be
			// told apart in the output.
			expression = "new System.EventHandler(" + handlerName + ")";
		}
		// Holds exactly one of the strings built above, each ending in the handler name followed
		// by a closing parenthesis.
		return expression;
	}
}
