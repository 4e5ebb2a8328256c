/*
 * Gathers Trace output in a shared buffer from the first ShowTrace call on and mirrors it into at
 * most one open window. ShowTrace has to run before a WinTrace is built, since the constructor
 * copies the listener's buffer, and a closing window clears the static reference so that the next
 * call builds a new one.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;

namespace LiDaSt
{
    /// <summary>
    /// Shows what the program writes to Trace from the time the window is first shown.
    /// </summary>
    public partial class WinTrace : Window
    {
        static WinTrace _window = null;
        static TraceText _listener = null;

        public WinTrace()
        {
            InitializeComponent();
            TB_TRACE.Text = _listener.Text.ToString();
            Closed += (sender, e) => _window = null;
        }

        /// <summary>
        /// Opens the trace window, or brings it to the front.
        /// </summary>
        public static void ShowTrace()
        {
            // The listener is added once and not removed here, so text written while no window is
            // open is kept for the next window.
            if (_listener == null)
            {
                _listener = new TraceText();
                Trace.Listeners.Add(_listener);
            }
            if (_window == null)
            {
                _window = new WinTrace();
                _window.Show();
            }
            else
                _window.Activate();
        }

        public static void CloseTrace()
        {
            if (_window != null) _window.Close();
        }

        class TraceText : TraceListener
        {
            public StringBuilder Text { get; } = new StringBuilder();

            public override void Write(string message)
            {
                Text.Append(message);
                // The local copy keeps the lambda on this window even if the field is cleared.
                // BeginInvoke lets Write run on any thread while the text box is changed on the
                // window's own thread.
                var w = _window;
                if (w != null)
                    w.Dispatcher.BeginInvoke(new Action(() => { w.TB_TRACE.AppendText(message); w.TB_TRACE.ScrollToEnd(); }));
            }

            public override void WriteLine(string message)
            {
                Write(message + Environment.NewLine);
            }
        }
    }
}
