/*
 * Trace listener that appends each message to a RichTextBox, which must be assigned to
 * DisplayControl before any message is traced.
 */
using System;
using System.Windows.Forms;

namespace ValsaNo.Practices
{
    public sealed class ViewLogTraceListener : System.Diagnostics.TraceListener
    {
        private RichTextBox _displayControl;
        public RichTextBox DisplayControl
        {
            get { return _displayControl; }
            set { _displayControl = value; }
        }
        public ViewLogTraceListener()
            : base()
        {
        }
        public override void Write(string message)
        {
            // A call from another thread is posted to the control's thread, where Write runs again
            // and appends. Each message is followed by two line breaks, which leaves a blank line
            // between entries.
            if (DisplayControl.InvokeRequired && DisplayControl.IsHandleCreated)
            {
                DisplayControl.BeginInvoke(new Action<string>(Write), message);
                return;
            }
            DisplayControl.AppendText(string.Format("{0}{1}{1}", message, Environment.NewLine));
        }

        public override void WriteLine(string message)
        {
            this.Write(message);
        }
    }
}
