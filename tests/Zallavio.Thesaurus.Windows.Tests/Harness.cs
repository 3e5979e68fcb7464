using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zallavio.Thesaurus.Windows;

// One UI test at a time: the component's licence form is shown once per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zallavio.Thesaurus.Windows.Tests
{
    static class Harness
    {
        /// <summary>The messages of the licence forms the harness has dismissed.</summary>
        internal static readonly List<string> LicenceMessages = new List<string>();

        /// <summary>
        /// Builds a Thesaurus without a licence. When its constructor shows the modal
        /// TrialWelcomeForm, a timer running in that form's message loop closes it with Continue.
        /// </summary>
        internal static Thesaurus NewThesaurus()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is TrialWelcomeForm w)
                    {
                        LicenceMessages.Add(w.daysLeftLabel.Text);
                        w.Close();
                        break;
                    }
                }
            };
            timer.Start();
            try { return new Thesaurus(); }
            finally { timer.Dispose(); }
        }

        /// <summary>Lets the next Thesaurus show its licence form again.</summary>
        internal static void ResetLicenceMessage()
        {
            typeof(Thesaurus).Assembly.GetType("Zallavio.Thesaurus.Windows.KLicenseProvider")
                .GetField("haveShownTrialMessage", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, false);
        }

        internal static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > 20000)
                    throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>A shown form holding a text box with the text, its caret at caret.</summary>
        internal static TextBox NewTextBox(string text, int caret)
        {
            var form = new Form();
            var box = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = text };
            form.Controls.Add(box);
            form.Show();
            Application.DoEvents();
            box.Select(caret, 0);
            return box;
        }
    }
}
