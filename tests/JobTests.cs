/*
 * Drives the report program end to end through Session. Start takes the XML data file, its XSD
 * schema, the report type and a language id, and returns the session with the messages shown, the
 * culture chosen and whether the main form appeared. Checks on the live form run in the WhenShown
 * callback. SaveAs queues the answers to file dialogs in order, and a null answer cancels one.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CReportsWebQuik.Tests
{
    // Run from bin/, as the program is: the sample data lies in ../Reports.
    public class JobTests
    {
        /// <summary>
        /// Resolved against the working directory, so the data is not found when the tests run from
        /// anywhere else.
        /// </summary>
        const string ActivityXml = "../Reports/UserActivity.xml", ActivityXsd = "../Reports/UserActivity.xsd";
        const string TransXml = "../Reports/Trans.xml", TransXsd = "../Reports/Trans.xsd";

        [Fact]
        public void StartOpensTheMainFormWithTheViewerFillingIt()
        {
            Session session = new Session();
            // Viewer bounds equal to the client rectangle mean the viewer fills the form's whole
            // client area.
            session.WhenShown = form => Assert.Equal(form.ClientRectangle, form.crystalReportViewer1.Bounds);
            Assert.True(session.Start(ActivityXml, ActivityXsd, "REPORT_TYPE_USER_ACTIVITY", "1033").Shown);
        }

        [Fact]
        public void UserActivityReportShowsThePeriodAndTheRows()
        {
            Session session = new Session();
            session.WhenShown = form =>
            {
                Assert.Equal("User activity report from 01.12.2026 till 14.12.2026", form.Text);
                string text = Session.ReportText(form);
                Assert.StartsWith("User", text);
                // Exactly three lines must hold one of the three markers, so a missing row or a
                // repeated one changes the count.
                Assert.Equal(3, text.Split('\n').Count(line => line.Contains("T09:58:12") || line.Contains("Logout") || line.Contains("petrova")));
            };
            // The type is given as the number 1, REPORT_TYPE_USER_ACTIVITY's value, so numeric ids
            // are accepted as well as names.
            Assert.Empty(session.Start(ActivityXml, ActivityXsd, "1", "1033").Messages);
            Assert.True(session.Shown);
        }

        [Fact]
        public void TransactionsReportShowsThePeriodAndTheRowsInRussian()
        {
            Session session = new Session();
            session.WhenShown = form =>
            {
                Assert.Equal("Отчёт о сделках с 01.12.2026 по 14.12.2026", form.Text);
                string text = Session.ReportText(form);
                Assert.StartsWith("Пользователь", text);
                Assert.Contains("GAZP", text);
                Assert.Contains("281.45", text);
            };
            Assert.Empty(session.Start(TransXml, TransXsd, "REPORT_TYPE_TRANS", "1049").Messages);
            Assert.True(session.Shown);
        }

        [Fact]
        public void LanguageIdSetsTheCultureAndTheTexts()
        {
            // 7 is no value of REPORT_TYPE, so the only message is the unknown-type one, in the
            // language the id picks: 1049 gives Russian and ru-RU, while 1050 falls back to
            // English and en-GB.
            Session session = new Session().Start(ActivityXml, ActivityXsd, "7", "1049");
            Assert.Equal(new[] { "Неизвестный тип отчёта." }, session.Messages);
            Assert.Equal("ru-RU", session.Culture);
            session = new Session().Start(ActivityXml, ActivityXsd, "7", "1050");
            Assert.Equal(new[] { "Unknown report type." }, session.Messages);
            Assert.Equal("en-GB", session.Culture);
        }

        [Fact]
        public void InvalidInputShowsTheValidatorsMessageThenClosesTheWindow()
        {
            Session session = new Session().Start(TransXml, ActivityXsd, "REPORT_TYPE_USER_ACTIVITY", "1033");
            // One report's XML checked against the other's schema gives one validator line tagged
            // with its severity, then the summary, and no form.
            Assert.Equal(2, session.Messages.Count);
            Assert.StartsWith("ERROR: ", session.Messages[0]);
            Assert.Equal("The XML file does not match its schema.", session.Messages[1]);
            Assert.False(session.Shown);

            // a root of a namespace that the schema doesn't know gives only a warning: rejected too
            string warned = Path.GetTempFileName();
            // Putting the root element in a namespace the schema lacks makes the validator report
            // a warning instead of an error.
            File.WriteAllText(warned, File.ReadAllText(ActivityXml).Replace("<ROOT_USER_ACTIVITY", "<ROOT_USER_ACTIVITY xmlns=\"urn:other\""));
            session = new Session().Start(warned, ActivityXsd, "REPORT_TYPE_USER_ACTIVITY", "1033");
            Assert.StartsWith("WARNING: ", session.Messages[0]);
            Assert.Equal("The XML file does not match its schema.", session.Messages.Last());
        }

        [Fact]
        public void UnknownReportTypeLeavesTheWindowOpenAndEmpty()
        {
            Session session = new Session();
            session.WhenShown = form =>
            {
                Assert.Equal("", Session.ReportText(form));
                Assert.Equal("CReportsWebQuik", form.Text);
            };
            // REPORT_TYPE_NONE is an enum value but names no report, so the form opens with an
            // empty viewer and its default title.
            Assert.Equal(new[] { "Unknown report type." }, session.Start(TransXml, TransXsd, "REPORT_TYPE_NONE", "1033").Messages);
            Assert.True(session.Shown);
        }

        [Fact]
        public void SaveMenuWritesTheReportOrCopiesTheInput()
        {
            // A fresh folder keeps the file list check free of leftovers, and the r.xml created
            // here shows that saving replaces an existing file.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string[] names = { "r.doc", "r.xls", "r.pdf", "r.xml", "r.rpt" };
            File.WriteAllText(Path.Combine(dir, "r.xml"), "old");
            Session session = new Session();
            foreach (string name in names)
                session.SaveAs.Enqueue(Path.Combine(dir, name));
            session.SaveAs.Enqueue(null);
            string report = null;
            session.WhenShown = form =>
            {
                ToolStripDropDownButton menu = (ToolStripDropDownButton)Session.Toolbar(form).Items[0];
                Assert.Equal(new[] { "Word", "Excel", "PDF", "XML", "Crystal Reports" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                foreach (ToolStripItem item in menu.DropDownItems)
                    item.PerformClick();
                menu.DropDownItems[0].PerformClick(); // cancelled
                report = Session.ReportText(form);
            };
            session.Start(TransXml, TransXsd, "REPORT_TYPE_TRANS", "1033");
            // The sixth answer, null, serves the extra click and adds no file, so only the five
            // names are found.
            Assert.Equal(names.OrderBy(n => n), Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            // The four report formats hold the viewer's text, while the XML item copies the input
            // data file over the earlier content.
            foreach (string name in new[] { "r.doc", "r.xls", "r.pdf", "r.rpt" })
                Assert.Equal(report, File.ReadAllText(Path.Combine(dir, name)));
            Assert.Equal(File.ReadAllText(TransXml), File.ReadAllText(Path.Combine(dir, "r.xml")));
            Assert.Contains("SBER", report);
        }

        [Fact]
        public void ReportThatCannotBeShownOffersToSaveTheData()
        {
            string template = "../Reports/CrystalReportsTemplates/en/ReportUserActivity.rpt";
            string saved = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            string existing = Path.GetTempFileName();
            // Without the English template the report cannot load, which leads to the offer to
            // save the data.
            File.Move(template, template + ".away");
            try
            {
                Session session = new Session();
                session.SaveAs.Enqueue(saved);
                session.Start(ActivityXml, ActivityXsd, "REPORT_TYPE_USER_ACTIVITY", "1033");
                Assert.StartsWith("The function ShowReport couldn't show the report.", session.Messages.Single());
                Assert.False(session.Shown);
                Assert.Equal(File.ReadAllText(ActivityXml), File.ReadAllText(saved));

                // a file that exists is replaced once the dialog's question is answered Yes
                session = new Session();
                session.SaveAs.Enqueue(existing);
                session.Start(ActivityXml, ActivityXsd, "REPORT_TYPE_USER_ACTIVITY", "1033");
                // The second message is that replace question, after which the file holds the
                // input XML.
                Assert.Equal(2, session.Messages.Count);
                Assert.Equal(File.ReadAllText(ActivityXml), File.ReadAllText(existing));
            }
            finally
            {
                // This runs even when an assertion throws, so the template is back in place for
                // the other tests that load it.
                File.Move(template + ".away", template);
            }
        }
    }
}
