using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace AlmeNia.Tests
{
    /// <summary>
    /// Runs the program's code answering each message box it shows (MessageBox.Show is modal) from
    /// a timer, so that a test neither hangs on one nor misses it.
    /// </summary>
    internal static class TestDialogs
    {
        /// <summary>
        /// Runs the action giving the answer to each message box; returns the texts shown
        /// </summary>
        internal static List<string> answering(Action action, DialogResult answer = DialogResult.OK)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms)
                    {
                        if (box.Modal && box.DialogResult == DialogResult.None)
                        {
                            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            texts.Add(text != null ? (string)text.GetValue(box) : box.Text);
                            box.DialogResult = answer;
                            break;
                        }
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
