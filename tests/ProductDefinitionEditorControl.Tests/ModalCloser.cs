using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ProductDefinitionEditorControl.Tests
{
    /// <summary>
    /// Closes the message boxes and dialogs the code under test opens modally, noting their
    /// captions, so that a test does not wait for a user.
    /// </summary>
    internal sealed class ModalCloser : IDisposable
    {
        private readonly Timer timer = new Timer();
        public readonly List<string> Closed = new List<string>();

        public ModalCloser()
        {
            timer.Interval = 100;
            timer.Tick += delegate
            {
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                }
                foreach (Form form in forms)
                {
                    if (form.Modal)
                    {
                        Closed.Add(form.Text);
                        form.Close();
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
