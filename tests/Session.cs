using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CReportsWebQuik.Tests
{
    /// <summary>
    /// Starts the program through its entry point, as a user does, and plays the user: every message
    /// box is recorded and answered (Yes where it asks, else OK), every save dialog gets the next name
    /// of SaveAs (null cancels it). Once the main form is ready (its save menu is on the toolbar),
    /// WhenShown runs on it and the form is closed. Culture is the program thread's when it ends.
    /// </summary>
    class Session
    {
        public List<string> Messages = new List<string>();
        public Queue<string> SaveAs = new Queue<string>();
        public Action<MainForm> WhenShown = form => { };
        public bool Shown;
        public string Culture;
        private Exception failure;

        public Session Start(params string[] args)
        {
            bool running = true;
            HashSet<Form> answered = new HashSet<Form>();
            Thread user = new Thread(() =>
            {
                DateTime deadline = DateTime.Now.AddSeconds(60);
                while (running)
                {
                    Thread.Sleep(200);
                    Form[] forms;
                    try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                    catch (InvalidOperationException) { continue; }
                    foreach (Form form in forms.Where(f => f.IsHandleCreated && f.Visible && Ready(f) && answered.Add(f)))
                        form.BeginInvoke(new MethodInvoker(() => Answer(form)));
                    if (DateTime.Now > deadline)
                        foreach (Form form in forms)
                            form.BeginInvoke(new MethodInvoker(() => { Messages.Add("TIMEOUT"); form.Close(); }));
                }
            });
            user.IsBackground = true;
            user.Start();
            // each start on a thread of its own, as each start of the program is a process of its own
            Thread program = new Thread(() =>
            {
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
                Culture = Thread.CurrentThread.CurrentCulture.Name;
            });
            program.SetApartmentState(ApartmentState.STA);
            program.IsBackground = true;
            program.Start();
            bool ended = program.Join(TimeSpan.FromSeconds(90));
            running = false;
            user.Join();
            Assert.True(ended, "the program did not end");
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            return this;
        }

        private void Answer(Form form)
        {
            MainForm main = form as MainForm;
            if (main != null)
            {
                Shown = true;
                try { WhenShown(main); }
                catch (Exception e) { failure = e; }
                main.Close();
                return;
            }
            // Mono's message box keeps its text in msgbox_text; a save dialog has none
            Button[] buttons = Controls(form).OfType<Button>().ToArray();
            System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (text != null)
            {
                Messages.Add((string)text.GetValue(form));
                (buttons.FirstOrDefault(b => b.Text == "Yes") ?? buttons.First(b => b.Text == "OK")).PerformClick();
                return;
            }
            string name = SaveAs.Dequeue();
            if (name == null)
            {
                buttons.First(b => b.Text == "Cancel").PerformClick();
                return;
            }
            Controls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
            buttons.First(b => b.Text == "Save").PerformClick();
        }

        // the main form is ready once its save menu is on the toolbar
        private static bool Ready(Form form)
        {
            return !(form is MainForm) || Toolbar((MainForm)form).Items.Count > 0;
        }

        public static ToolStrip Toolbar(MainForm form)
        {
            return form.crystalReportViewer1.Controls.OfType<ToolStrip>().Single();
        }

        public static string ReportText(MainForm form)
        {
            return form.crystalReportViewer1.Controls.OfType<TextBox>().Single().Text;
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }
    }
}
