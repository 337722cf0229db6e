// Stand-in for the Crystal Reports engine. A template here is a text file, one line a table:
// "RowElement|Attribute=Caption|...". The report is plain text: for each table its captions and one
// line per row element of the XML file that the table's logon properties name. ExportToDisk writes
// that text for every format; it makes no real .doc, .xls, .pdf or .rpt file.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        public ISCDReportClientDocument ReportClientDocument { get; private set; }

        public void Load(string filename)
        {
            ReportClientDocument = new ClientDocument();
            foreach (string line in File.ReadAllLines(filename))
                if (line.Trim() != "")
                    ReportClientDocument.DatabaseController.Database.Tables.Add(new Table(line.Trim().Split('|')));
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllText(fileName, ToText());
        }

        internal string ToText()
        {
            StringBuilder text = new StringBuilder();
            foreach (Table table in ReportClientDocument.DatabaseController.Database.Tables)
            {
                PropertyBag logon = (PropertyBag)table.ConnectionInfo.Attributes["QE_LogonProperties"];
                XmlDocument data = new XmlDocument();
                data.Load((string)logon["File Path "]);
                text.AppendLine(Line(table.Captions));
                foreach (XmlElement row in data.SelectNodes("/" + logon["Class Name"] + "/" + table.Name))
                    text.AppendLine(Line(table.Columns.Select(row.GetAttribute)));
                text.AppendLine();
            }
            return text.ToString();
        }

        private static string Line(System.Collections.Generic.IEnumerable<string> cells)
        {
            return string.Concat(cells.Select(cell => cell.PadRight(20)));
        }
    }
}

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        WordForWindows,
        Excel,
        PortableDocFormat,
        CrystalReport
    }
}
