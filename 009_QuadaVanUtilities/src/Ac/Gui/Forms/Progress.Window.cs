using System.Windows.Forms;

namespace Ac.Gui.Forms
{
    /// <summary>
    /// The progress window itself: a caption, a status line and a bar that counts steps (ProgressInit / ProgressNext)
    /// or runs as a marquee. One window for the whole application; Hide closes it.
    /// </summary>
    public static partial class Progress
    {
        /// <summary>
        /// One static form for the whole application. Every member works on it.
        /// </summary>
        private static Form _form;
        private static Label _labelStatus;
        private static ProgressBar _progressBar;

        public static void Show(string caption, bool topMost)
        {
            // Close disposes a form shown with Show, so a closed window is rebuilt here rather
            // than reused.
            if (_form == null || _form.IsDisposed)
            {
                _form = new Form
                {
                    FormBorderStyle = FormBorderStyle.FixedDialog,
                    StartPosition = FormStartPosition.CenterScreen,
                    ControlBox = false,
                    ShowInTaskbar = false,
                    Width = 400,
                    Height = 110
                };
                _labelStatus = new Label { Dock = DockStyle.Top, Height = 24 };
                _progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 24, Style = ProgressBarStyle.Marquee };
                // Added before the label. With both docked to the top, the control added last
                // takes the top edge, so the status line sits above the bar.
                _form.Controls.Add(_progressBar);
                _form.Controls.Add(_labelStatus);
            }
            _form.Text = caption;
            _form.TopMost = topMost;
            _form.Show();
            // Lets the window paint while the caller keeps the UI thread busy. It also runs any
            // other queued messages.
            Application.DoEvents();
        }

        public static void SetStatus(string text)
        {
            // Does nothing before Show or after Hide.
            if (_form == null || _form.IsDisposed)
                return;
            _labelStatus.Text = text;
            Application.DoEvents();
        }

        /// <summary>
        /// Counts the given number of steps from zero.
        /// </summary>
        public static void ProgressInit(int count)
        {
            if (_form == null || _form.IsDisposed)
                return;
            _progressBar.Style = ProgressBarStyle.Continuous;
            _progressBar.Minimum = 0;
            // A count of 0 or less still gives a valid range of 0..1.
            _progressBar.Maximum = System.Math.Max(count, 1);
            _progressBar.Value = 0;
            Application.DoEvents();
        }

        public static void ProgressNext()
        {
            if (_form == null || _form.IsDisposed)
                return;
            // Setting Value above Maximum throws, so extra steps leave the bar full.
            if (_progressBar.Value < _progressBar.Maximum)
                _progressBar.Value++;
            Application.DoEvents();
        }

        /// <summary>
        /// Work of unknown length: the bar runs as a marquee.
        /// </summary>
        public static void ProgressMargue()
        {
            if (_form == null || _form.IsDisposed)
                return;
            _progressBar.Style = ProgressBarStyle.Marquee;
            Application.DoEvents();
        }

        public static void Hide()
        {
            if (_form != null && !_form.IsDisposed)
                _form.Close();
            // Set to null so the next Show builds a new window.
            _form = null;
        }
    }
}
