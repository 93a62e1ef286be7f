using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Message boxes are modal under Mono too: this watcher closes every open message box (Mono
    /// lists them in Application.OpenForms) and records its text, so error paths stay testable.
    /// </summary>
    public sealed class MessageBoxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public MessageBoxes()
        {
            timer.Tick += (s, e) => CloseBoxes();
            timer.Start();
        }

        private void CloseBoxes()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.GetType().Name != "MessageBoxForm") continue;
                string text = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text).Where(t => t.Length > 0));
                var field = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                lock (Texts) Texts.Add(field != null ? (string)field.GetValue(f) : text);
                f.DialogResult = Answer;
                f.Close();
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
