using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Gerenciador.Tests
{
    /// <summary>
    /// Answers the modal dialogs (MessageBox, ShowDialog) that a job opens while a test runs it on
    /// the current thread, so no dialog waits for a person. Each dialog seen is recorded as
    /// "type|title|message".
    /// </summary>
    internal sealed class ModalDialogs : IDisposable
    {
        private readonly Timer m_Timer = new Timer { Interval = 50 };
        private readonly Func<Form, string, DialogResult> m_Answer;

        public List<string> Seen { get; } = new List<string>();

        public ModalDialogs(DialogResult answer) : this((f, text) => answer) { }

        public ModalDialogs(Func<Form, string, DialogResult> answer)
        {
            m_Answer = answer;
            m_Timer.Tick += Tick;
            m_Timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || f.IsDisposed)
                    continue;
                FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                string text = fi != null ? (string)fi.GetValue(f) : "";
                Seen.Add(f.GetType().Name + "|" + f.Text + "|" + text);
                f.DialogResult = m_Answer(f, text);
            }
        }

        public void Dispose()
        {
            m_Timer.Stop();
            m_Timer.Dispose();
        }
    }
}
