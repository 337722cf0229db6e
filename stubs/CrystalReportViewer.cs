// Stand-in for the Crystal Reports viewer: a toolbar over a read-only text area that shows the report's text.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private TextBox reportText = new TextBox();

        public CrystalReportViewer()
        {
            reportText.Multiline = true;
            reportText.ReadOnly = true;
            reportText.WordWrap = false;
            reportText.TabStop = false;
            reportText.ScrollBars = ScrollBars.Both;
            reportText.Font = new Font(FontFamily.GenericMonospace, 9);
            reportText.Dock = DockStyle.Fill;
            Controls.Add(reportText);
            Controls.Add(new ToolStrip());
        }

        // Load is raised once the form's message loop runs, so that its handler may close the form.
        protected override void OnLoad(System.EventArgs e)
        {
            BeginInvoke(new MethodInvoker(() => base.OnLoad(e)));
        }

        public int ActiveViewIndex { get; set; }

        public object ReportSource { get; set; }

        public void RefreshReport()
        {
            reportText.Text = ((ReportDocument)ReportSource).ToText();
        }
    }
}
