using System;
using Spire.VBParser;
using System.Windows.Forms;
public partial class CSharpCodeWriter : ICodeVisitor
{
	/// <summary>
	/// Builds C# source text for a delegate creation such as "new KeyEventHandler(Form1_KeyDown)",
	/// to be used where a converted Handles clause is wired up. Only the event name picks the
	/// delegate type; the control or object that raises it plays no part, so a name shared by
	/// different sources maps to a single type.
	/// </summary>
	public static string GetHandlerExpression(string eventName, string handlerName)
	{
		string lpTemp3 = null;
		try
		{
			string tv;
			// Upper-casing makes the match case-insensitive the way VB names are, so "KeyDown",
			// "keydown" and "KEYDOWN" all reach the same case. Each new case label must be written
			// in upper case or it can never match. ToUpperInvariant ignores the current culture, so
			// names upper-case the same way under every culture.
			tv = eventName.ToUpperInvariant();
			switch(tv) {
				case "ONBUILDBEGIN":
					// handlerName is pasted in as written, never checked or escaped; it must
					// already be a valid C# method reference. A null handlerName concatenates as
					// empty, giving "new ...()" rather than an exception.
					lpTemp3 = "new EnvDTE._dispBuildEvents_OnBuildBeginEventHandler(" + handlerName + ")";
					break;
				case "CONTENTSRESIZED":
					lpTemp3 = "new ContentsResizedEventHandler(" + handlerName + ")";
					break;
				case "PROJECTADDED":
					lpTemp3 = "new EnvDTE._dispSolutionEvents_ProjectAddedEventHandler(" + handlerName + ")";
					break;
				case "QUERYCONTINUEDRAG":
					lpTemp3 = "new QueryContinueDragEventHandler(" + handlerName + ")";
					break;
				case "HYPERLINK":
					lpTemp3 = "new Viewer.HyperLinkEventHandler(" + handlerName + ")";
					break;
				case "MEASUREITEM":
					lpTemp3 = "new MeasureItemEventHandler(" + handlerName + ")";
					break;
				case "RENAMED":
					lpTemp3 = "new EnvDTE._dispSolutionEvents_RenamedEventHandler(" + handlerName + ")";
					break;
				case "SEARCH":
					lpTemp3 = "new SearchEventHandler(" + handlerName + ")";
					break;
				case "NAVIGATE":
					lpTemp3 = "new NavigateEventHandler(" + handlerName + ")";
					break;
				case "ITEMDRAG":
					lpTemp3 = "new ItemDragEventHandler(" + handlerName + ")";
					break;
				case "DRILLDOWNSUBREPORT":
					lpTemp3 = "new DrillSubreportEventHandler(" + handlerName + ")";
					break;
				case "AFTERCHECK":
					lpTemp3 = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				case "PRINTPAGE":
					lpTemp3 = "new PrintPageEventHandler(" + handlerName + ")";
					break;
				case "FILEOK":
					// This case writes the unqualified CancelEventHandler, which relies on the
					// generated file being able to resolve it, while VALIDATING and CLOSING write
					// the fully qualified System.ComponentModel name.
					lpTemp3 = "new CancelEventHandler(" + handlerName + ")";
					break;
				case "INPUTLANGUAGECHANGING":
					lpTemp3 = "new InputLanguageChangingEventHandler(" + handlerName + ")";
					break;
				case "AFTERLABELEDIT":
					lpTemp3 = "new LabelEditEventHandler(" + handlerName + ")";
					break;
				case "BEGINPRINT":
					lpTemp3 = "new PrintEventHandler(" + handlerName + ")";
					break;
				case "ONBUILDDONE":
					lpTemp3 = "new EnvDTE._dispBuildEvents_OnBuildDoneEventHandler(" + handlerName + ")";
					break;
				case "DATESELECTED":
					// DATESELECTED and DATECHANGED share DateRangeEventHandler, as DRAGOVER,
					// DRAGDROP and DRAGENTER share DragEventHandler; a shared type is not a
					// mistake in the table.
					lpTemp3 = "new DateRangeEventHandler(" + handlerName + ")";
					break;
				case "BEFORECHECK":
					lpTemp3 = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "REPORTREFRESH":
					lpTemp3 = "new RefreshEventHandler(" + handlerName + ")";
					break;
				case "CONTROLADDED":
					lpTemp3 = "new ControlEventHandler(" + handlerName + ")";
					break;
				case "PROJECTREMOVED":
					lpTemp3 = "new EnvDTE._dispSolutionEvents_ProjectRemovedEventHandler(" + handlerName + ")";
					break;
				case "HELPREQUESTED":
					lpTemp3 = "new HelpEventHandler(" + handlerName + ")";
					break;
				case "DRAWITEM":
					lpTemp3 = "new DrawItemEventHandler(" + handlerName + ")";
					break;
				case "MOUSEMOVE":
					lpTemp3 = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "VIEWZOOM":
					lpTemp3 = "new ZoomEventHandler(" + handlerName + ")";
					break;
				case "DRAGOVER":
					lpTemp3 = "new DragEventHandler(" + handlerName + ")";
					break;
				case "DATECHANGED":
					lpTemp3 = "new DateRangeEventHandler(" + handlerName + ")";
					break;
				case "INPUTLANGUAGECHANGED":
					lpTemp3 = "new InputLanguageChangedEventHandler(" + handlerName + ")";
					break;
				case "DRAGDROP":
					lpTemp3 = "new DragEventHandler(" + handlerName + ")";
					break;
				case "CHANGEUICUES":
					lpTemp3 = "new UICuesEventHandler(" + handlerName + ")";
					break;
				case "AFTERCLOSING":
					lpTemp3 = "new EnvDTE._dispSolutionEvents_AfterClosingEventHandler(" + handlerName + ")";
					break;
				case "DRAGENTER":
					lpTemp3 = "new DragEventHandler(" + handlerName + ")";
					break;
				case "INVALIDATED":
					lpTemp3 = "new InvalidateEventHandler(" + handlerName + ")";
					break;
				case "VALIDATING":
					// Event names outside this list, for instance VB-only names with no entry
					// here, drop through to the general handler below. Generated code will compile
					// there only if the handler method's signature fits System.EventHandler.
					lpTemp3 = "new System.ComponentModel.CancelEventHandler(" + handlerName + ")";
					break;
				case "ONBUILDPROJCONFIGDONE":
					lpTemp3 = "new EnvDTE._dispBuildEvents_OnBuildProjConfigDoneEventHandler(" + handlerName + ")";
					break;
				case "CONTROLREMOVED":
					lpTemp3 = "new ControlEventHandler(" + handlerName + ")";
					break;
				case "COLLECTIONCHANGED":
					lpTemp3 = "new System.ComponentModel.CollectionChangeEventHandler(" + handlerName + ")";
					break;
				case "OPENED":
					lpTemp3 = "new EnvDTE._dispSolutionEvents_OpenedEventHandler(" + handlerName + ")";
					break;
				case "SCROLL":
					lpTemp3 = "new ScrollEventHandler(" + handlerName + ")";
					break;
				case "KEYDOWN":
					lpTemp3 = "new KeyEventHandler(" + handlerName + ")";
					break;
				case "ONBUILDPROJCONFIGBEGIN":
					lpTemp3 = "new EnvDTE._dispBuildEvents_OnBuildProjConfigBeginEventHandler(" + handlerName + ")";
					break;
				case "TOOLCLICK":
					lpTemp3 = "new Toolbar.ToolClickEventHandler(" + handlerName + ")";
					break;
				case "BEFOREEXPAND":
					lpTemp3 = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "KEYUP":
					lpTemp3 = "new KeyEventHandler(" + handlerName + ")";
					break;
				case "LAYOUT":
					lpTemp3 = "new LayoutEventHandler(" + handlerName + ")";
					break;
				case "BEFORECOLLAPSE":
					lpTemp3 = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "SPLITTERMOVING":
					lpTemp3 = "new SplitterEventHandler(" + handlerName + ")";
					break;
				case "LINKCLICKED":
					lpTemp3 = "new LinkClickedEventHandler(" + handlerName + ")";
					break;
				case "AFTERSELECT":
					lpTemp3 = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				case "PANELCLICK":
					lpTemp3 = "new StatusBarPanelClickEventHandler(" + handlerName + ")";
					break;
				case "PROJECTRENAMED":
					lpTemp3 = "new EnvDTE._dispSolutionEvents_ProjectRenamedEventHandler(" + handlerName + ")";
					break;
				case "QUERYPAGESETTINGS":
					lpTemp3 = "new QueryPageSettingsEventHandler(" + handlerName + ")";
					break;
				case "ITEMCHECK":
					lpTemp3 = "new ItemCheckEventHandler(" + handlerName + ")";
					break;
				case "CLICK":
					// CLICK is listed explicitly although it produces the same text as the
					// default; removing it would not change the output.
					lpTemp3 = "new System.EventHandler(" + handlerName + ")";
					break;
				case "CLOSING":
					lpTemp3 = "new System.ComponentModel.CancelEventHandler(" + handlerName + ")";
					break;
				case "GIVEFEEDBACK":
					lpTemp3 = "new GiveFeedbackEventHandler(" + handlerName + ")";
					break;
				case "HANDLEEXCEPTION":
					lpTemp3 = "new ExceptionEventHandler(" + handlerName + ")";
					break;
				case "MOUSEUP":
					lpTemp3 = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "PARSE":
					lpTemp3 = "new ConvertEventHandler(" + handlerName + ")";
					break;
				case "FORMAT":
					lpTemp3 = "new ConvertEventHandler(" + handlerName + ")";
					break;
				case "BEFORELABELEDIT":
					lpTemp3 = "new LabelEditEventHandler(" + handlerName + ")";
					break;
				case "PAINT":
					lpTemp3 = "new PaintEventHandler(" + handlerName + ")";
					break;
				case "KEYPRESS":
					lpTemp3 = "new KeyPressEventHandler(" + handlerName + ")";
					break;
				case "QUERYACCESSIBILITYHELP":
					lpTemp3 = "new QueryAccessibilityHelpEventHandler(" + handlerName + ")";
					break;
				case "AFTEREXPAND":
					lpTemp3 = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				case "MOUSEDOWN":
					lpTemp3 = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "ENDPRINT":
					lpTemp3 = "new PrintEventHandler(" + handlerName + ")";
					break;
				case "SPLITTERMOVED":
					lpTemp3 = "new SplitterEventHandler(" + handlerName + ")";
					break;
				case "MOUSEWHEEL":
					lpTemp3 = "new MouseEventHandler(" + handlerName + ")";
					break;
				case "BEFORESELECT":
					lpTemp3 = "new TreeViewCancelEventHandler(" + handlerName + ")";
					break;
				case "AFTERCOLLAPSE":
					lpTemp3 = "new TreeViewEventHandler(" + handlerName + ")";
					break;
				default:
					// The fallback deliberately gives System.EventHandler for any name not matched
					// above, so adding a new event only needs a new case, not a change here.
					lpTemp3 = "new System.EventHandler(" + handlerName + ")";
					break;
			}
		}
		catch(Exception)
		{
			// Any exception in the lookup, in practice a null eventName, yields the same general
			// System.EventHandler text as an unknown name, so callers always get a non-null string
			// back.
			lpTemp3 = "new System.EventHandler(" + handlerName + ")";
		}
		return lpTemp3;
	}
}
