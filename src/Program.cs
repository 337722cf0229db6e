using System;
using System.Windows.Forms;

namespace CReportsWebQuik
{
    static class Program
    {
        /// <summary>
        /// Аргументы: путь к xml, путь к xsd, тип отчёта (имя или число), код языка (1049 - русский).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new MainForm(args[0], args[1], (REPORT_TYPE)Enum.Parse(typeof(REPORT_TYPE), args[2]), int.Parse(args[3])));
        }
    }
}
