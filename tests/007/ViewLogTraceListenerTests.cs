using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using ValsaNo.Practices;
using Xunit;

namespace Enterprise.Tests.Part007
{
    [Collection("007 and 008")]
    public class ViewLogTraceListenerTests
    {
        [Fact]
        public void TraceLinesReachTheLogBoxEachFollowedByABlankLine()
        {
            using (var box = new RichTextBox())
            {
                var listener = new ViewLogTraceListener { DisplayControl = box };
                Trace.Listeners.Add(listener);
                try
                {
                    Trace.WriteLine("first");
                    Trace.WriteLine("second");
                }
                finally { Trace.Listeners.Remove(listener); }
                Assert.Equal("first\n\nsecond\n\n", box.Text.Replace("\r\n", "\n"));
            }
        }

        [Fact]
        public void TraceFromAWorkerThreadIsAppendedOnTheThreadOfTheLogBox()
        {
            using (var box = new RichTextBox())
            {
                IntPtr handle = box.Handle;
                int appendedOn = -1;
                box.TextChanged += (s, e) => appendedOn = Thread.CurrentThread.ManagedThreadId;
                var listener = new ViewLogTraceListener { DisplayControl = box };
                Trace.Listeners.Add(listener);
                Exception failed = null;
                try
                {
                    var worker = new Thread(() => { try { Trace.WriteLine("from worker"); } catch (Exception e) { failed = e; } });
                    worker.Start();
                    worker.Join();
                    Application.DoEvents();
                }
                finally { Trace.Listeners.Remove(listener); }
                Assert.Null(failed);
                Assert.Equal("from worker\n\n", box.Text.Replace("\r\n", "\n"));
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, appendedOn);
            }
        }
    }
}
