/*
 * Shows one of two Crystal Reports (user activity or transactions) built over an XML data file, in
 * Russian or English, and lets the user save it in several formats. The constructor sets the
 * thread culture from the language code. The viewer's Load event then drives the work:
 * LoadNeededReport picks the report by type, validates the XML against the XSD, sets the title
 * from the Params dates and calls ShowReport, which points each report table at the XML file and
 * binds the viewer. AddNeededButtons then adds a save menu to the viewer toolbar. CurrentReportObj
 * is shared by loading and by the export handlers, and localThread chooses the culture, templates
 * and resource strings.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using CReportsWebQuik.CRTemplates.ru;
using Microsoft.Win32;
using System.Xml.Schema;

namespace CReportsWebQuik
{
    public partial class MainForm : Form
    {
        #region переменные

        /// <summary>
        /// Path of the XML data file; it feeds validation, the title dates, the table locations in
        /// ShowReport and the XML export copy.
        /// </summary>
        private string XMLPath = "";

        /// <summary>
        /// Path of the XSD schema that CheckValid validates XMLPath against before any report is
        /// shown.
        /// </summary>
        private string XSDPath = "";

        /// <summary>
        /// Relative template folder, appended to Application.StartupPath by the callers of
        /// GetTemplate. The leading "\.." climbs one level above the startup folder.
        /// </summary>
        private const string storagePath = "\\..\\Reports\\CrystalReportsTemplates\\";

        /// <summary>
        /// Folder under which GetString looks for the CRLibrary satellite resource assemblies. It
        /// is empty until the end of the constructor, so GetString must not run before then.
        /// </summary>
        private string DLL_Path = "";

        //тип формы
        private REPORT_TYPE reportType;

        //RU or EN
        public int localThread;

        //переменная отвечающая за текущий отчёт 
        public ReportDocument CurrentReportObj;

        #region component
        /// <summary>
        /// Viewer whose Load event starts report loading. Its child ToolStrip receives the save
        /// menu.
        /// </summary>
        public CrystalReportViewer crystalReportViewer1;
        #endregion
        #endregion

        #region Конструктор
        /// <summary>
        /// Private, so the form can only be built through the constructor that supplies paths,
        /// report type and language.
        /// </summary>
        private MainForm()
        {

        }

        /// <summary>
        /// The local parameter selects the language: 1049 gives Russian (ru-ru culture, ru
        /// templates and strings), and any other value gives English.
        /// </summary>
        public MainForm(string xml_path, string xsd_path, REPORT_TYPE ReportType, int local)
        {
            XMLPath = xml_path;
            XSDPath = xsd_path;

            this.reportType = ReportType;
            this.localThread = local;

            //для корректного вывода dateTimePicker-a
            if (localThread != 1049)
            {
                // Set before InitializeComponent so that the controls the designer creates pick up
                // this culture.
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-gb");
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
            else
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-ru");
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }

            // Builds the viewer and hooks MainForm_Load and crystalReportViewer1_Load. The report
            // itself is loaded later, when the viewer's Load event fires.
            InitializeComponent();

            // Captured after InitializeComponent; GetString builds the resource assembly path from
            // this value.
            DLL_Path = Environment.CurrentDirectory;

        }

        #endregion

        #region настройка report-a
        private void ConfigureCrystalReports()
        {

        }
        #endregion

        #region методы вызываемые для загрузки отчёта

        private void MainForm_Load(object sender, EventArgs e)
        {
            ConfigureCrystalReports();
        }

        private void crystalReportViewer1_Load(object sender, EventArgs e)
        {
            // Any exception from loading or from adding buttons, including a schema that
            // CheckValid cannot load, ends here; the message is shown and the form closes.
            try
            {
                // The report is loaded before the buttons are added, so the export handlers always
                // find CurrentReportObj already set on the normal path.
                LoadNeededReport();
                AddNeededButtons();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Close();
                GC.Collect();
            }
        }

        #region выбор типа отчёта

        private void LoadNeededReport()
        {
            // Unknown and NONE types only show an error. The form stays open with an empty viewer,
            // and CurrentReportObj stays null.
            switch (reportType)
            {
                case REPORT_TYPE.REPORT_TYPE_NONE:
                    MessageBox.Show(GetString("ERROR_REPORT_TYPE"));
                    break;

                case REPORT_TYPE.REPORT_TYPE_USER_ACTIVITY:
                    LoadUser_Activity();
                    break;
                case REPORT_TYPE.REPORT_TYPE_TRANS:
                    LoadTrans();
                    break;
                default:
                    MessageBox.Show(GetString("ERROR_REPORT_TYPE"));
                    break;
            }
        }

        #region обработка распознанной формы

        private void GetErrMessOfInvalid()
        {
            // Shows the message first, then closes the form: a message shown after the main form
            // closed would not be seen.
            MessageBox.Show(GetString("ERROR_INVALID_XML"));
            Close();
        }

        #endregion
        #region загрузка всех типов отчётов

        private void LoadUser_Activity()
        {
            // Picks the compiled report class for the language; ShowReport then loads the .rpt
            // template from disk into this object.
            if (localThread == 1049)
                CurrentReportObj = new CReportsWebQuik.CRTemplates.ru.ReportUserActivity();
            else
                CurrentReportObj = new CReportsWebQuik.CRTemplates.en.ReportUserActivity();
            // The title is built from Params/DayFrom and DayTo only after the XML passes
            // validation; otherwise the form shows an error and closes.
            if (CheckValid(XSDPath, XMLPath) == true)
            {
                Text = GetString("TITLE_RP_US_ACT") + " " + GetString("FROM") + " " + GetDateFromXml("Params", "DayFrom")
                    + " " + GetString("TILL") + " " + GetDateFromXml("Params", "DayTo");
                // The second argument becomes the "Class Name" logon property of each report table
                // in ShowReport.
                ShowReport(Application.StartupPath + GetTemplate("ReportUserActivity.rpt"), "ROOT_USER_ACTIVITY");
            }
            else
                GetErrMessOfInvalid();
        }

        private void LoadTrans()
        {
            // Same flow as LoadUser_Activity, using the transaction classes, template and root
            // tag.
            if (localThread == 1049)
                CurrentReportObj = new CReportsWebQuik.CRTemplates.ru.ReportTrans();
            else
                CurrentReportObj = new CReportsWebQuik.CRTemplates.en.ReportTrans();
            if (CheckValid(XSDPath, XMLPath) == true)
            {
                Text = GetString("TITLE_RP_TRANS") + " " + GetString("FROM") + " " + GetDateFromXml("Params", "DayFrom")
                    + " " + GetString("TILL") + " " + GetDateFromXml("Params", "DayTo");
                ShowReport(Application.StartupPath + GetTemplate("ReportTrans.rpt"), "ROOT_TRANS");
            }
            else
                GetErrMessOfInvalid();
        }

        #endregion
        #endregion
        #endregion


        #region Добавление кнопок на tool-bar
        private void AddNeededButtons()
        {
            //adding new buttons

            // Search '"toolstrip1"' item
            ToolStrip strip = null;
            // Takes the first child control whose type name contains "ToolStrip". If none is
            // found, strip stays null and no save menu is added.
            for (int i = 0; i < crystalReportViewer1.Controls.Count; i++)
            {
                if (crystalReportViewer1.Controls[i].ToString().Contains("ToolStrip"))
                {
                    strip = (ToolStrip)crystalReportViewer1.Controls[i];
                    break;
                }
            }
            if (strip != null)
            {
                // One drop-down button holds all five save formats. Each item's click handler
                // saves from CurrentReportObj, except XML, which copies the source file.
                ToolStripDropDownButton button = new ToolStripDropDownButton(Resource1.floppy2.ToBitmap());

                button.DropDownItems.Add(GetString("WORD"), Resource1.word.ToBitmap(), wordButton_Clicked);

                button.DropDownItems.Add(GetString("EXCEL"), Resource1.excel.ToBitmap(), excelButton_Clicked);

                button.DropDownItems.Add(GetString("PDF"), Resource1.pdf.ToBitmap(), pdfButton_Clicked);

                button.DropDownItems.Add(GetString("XML"), Resource1.xml.ToBitmap(), xmlButton_Clicked);

                button.DropDownItems.Add(GetString("CR"), Resource1.Crystal_Report, CRButton_Clicked);

                // Index 0 places the save menu before the viewer's built-in toolbar buttons.
                strip.Items.Insert(0, button);
            }
        }
        #endregion

        #region Создание обработчика событий для создания кнопок
        private void wordButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A new dialog leaves FileName empty when the user cancels, so the check below
                // skips the export in that case.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "doc";
                sfd.Filter = "Microsoft Word(97-2003) (*.doc)|*.doc";
                sfd.Title = GetString("SAVE_IN_WORD");
                sfd.ShowDialog();
                if (sfd.FileName != "")
                {
                    // Exports the loaded report in Word format to the chosen file; any failure is
                    // shown in full through exc.ToString.
                    CurrentReportObj.ExportToDisk(ExportFormatType.WordForWindows, sfd.FileName);
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        private void excelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "xls";
                sfd.Filter = "Microsoft Excel (*.xls)|*.xls";
                sfd.Title = GetString("SAVE_IN_EXCEL");
                sfd.ShowDialog();
                if (sfd.FileName != "")
                {
                    // Same pattern as the Word export, writing the Excel format.
                    CurrentReportObj.ExportToDisk(ExportFormatType.Excel, sfd.FileName);
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }
        private void pdfButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "pdf";
                sfd.Filter = "PDF (*.pdf)|*.pdf";
                sfd.Title = GetString("SAVE_IN_PDF");
                sfd.ShowDialog();
                if (sfd.FileName != "")
                {
                    // Same pattern as the Word export, writing PDF.
                    CurrentReportObj.ExportToDisk(ExportFormatType.PortableDocFormat, sfd.FileName);
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }


        private void xmlButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "xml";
                sfd.Filter = "XML (*.xml)|*.xml";
                sfd.Title = GetString("SAVE_IN_XML");
                sfd.ShowDialog();
                if (sfd.FileName != "")
                {
                    // Copies the raw input XML rather than exporting from the report object,
                    // overwriting any existing target file.
                    System.IO.File.Copy(XMLPath, sfd.FileName, true);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        private void CRButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "rpt";
                sfd.Filter = "Crystal Reports (*.rpt)|*.rpt";
                sfd.Title = GetString("SAVE_IN_CR");
                sfd.ShowDialog();
                if (sfd.FileName != "")
                {
                    // Same pattern as the Word export, writing a Crystal Reports .rpt file with
                    // the loaded data.
                    CurrentReportObj.ExportToDisk(ExportFormatType.CrystalReport, sfd.FileName);
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        #endregion

        #region показ report-a
        /// <param name="pathToRPT">путь к шаблону отчёта</param>
        /// <param name="rootTag">имя корневого тега</param>
        private void ShowReport(string pathToRPT, string rootTag)
        {
            try
            {
                // Loads the template file into the typed report object created by the caller; the
                // steps below then change its data source.
                CurrentReportObj.Load(pathToRPT);
                ISCDReportClientDocument cliDoc = CurrentReportObj.ReportClientDocument;
                DatabaseController dbController = cliDoc.DatabaseController;
                CrystalDecisions.ReportAppServer.DataDefModel.Database database = dbController.Database;
                CrystalDecisions.ReportAppServer.DataDefModel.Tables tables = database.Tables;

                foreach (ISCRTable table in tables)
                {
                    // A deep clone is edited so that the original table can still identify which
                    // table SetTableLocation replaces.
                    ISCRTable newTable = (ISCRTable)table.Clone(true);
                    CrystalDecisions.ReportAppServer.DataDefModel.ConnectionInfo connectioninfo = newTable.ConnectionInfo;
                    PropertyBag proper = connectioninfo.Attributes;
                    PropertyBag propbag = (PropertyBag)proper["QE_LogonProperties"];
                    // All logon properties are cleared, so the new table keeps only the two
                    // entries added below: the root tag as class name and the XML path.
                    propbag.RemoveAll();
                    propbag.Add("Class Name", rootTag);
                    propbag.Add("File Path ", XMLPath);

                    // Points the report table at the XML file; after the loop, each table in the
                    // template reads from XMLPath.
                    dbController.SetTableLocation(table, newTable);
                }

                // The viewer gets the re-pointed report and refreshes, which pulls the data from
                // the XML.
                crystalReportViewer1.ReportSource = CurrentReportObj;
                crystalReportViewer1.RefreshReport();
            }
            catch (Exception e)
            {
                String msg = "";
                String tit = "";
                // The prompt is built directly in the chosen language here, without GetString, and
                // offers to save the XML that could not be shown.
                if (localThread == 1049)
                {
                    msg = "Функция ShowReport не может отобразить отчет.\n\nПричина : " + e.Message + "\n\nСохранить отчет в файл .xml?";
                    tit = "Внимание!";
                }
                else
                {
                    msg = "The function ShowReport couldn't show the report.\n\nReason : " + e.Message + "\n\nSave to file .xml?";
                    tit = "Attention!";
                }
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                MessageBoxIcon icon = MessageBoxIcon.Exclamation;
                DialogResult result;

                result = MessageBox.Show(msg, tit, buttons, icon);

                switch (result)
                {
                    case DialogResult.Yes:
                        SaveFileDialog sfd = new SaveFileDialog();
                        sfd.DefaultExt = "xml";
                        sfd.Filter = "XML (*.xml)|*.xml";
                        sfd.Title = GetString("SAVE_IN_XML");
                        // SaveFileDialog needs an STA thread, so the dialog runs on a new thread.
                        // Join blocks until it closes, so Close below runs only after any copy.
                        // The dialog asks before an existing file is replaced; the input itself is not
                        // copied onto itself.
                        Thread t = new Thread(() =>
                        {
                            if (sfd.ShowDialog() == DialogResult.OK && sfd.FileName != "")
                                if (System.IO.Path.GetFullPath(sfd.FileName) != System.IO.Path.GetFullPath(XMLPath))
                                {
                                    System.IO.File.Copy(XMLPath, sfd.FileName, true);
                                    GC.Collect();
                                }
                        });
                        t.SetApartmentState(ApartmentState.STA);
                        t.Start();
                        t.Join();
                        break;
                }

                // Runs whether the user answered Yes or No, so a failed report always closes the
                // form.
                Close();
                GC.Collect();
            }
        }
        #endregion

        #region проверка валидности xml-ки
        private bool CheckValid(string xsdPath, string xmlPath)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A null namespace makes the schema's own target namespace apply.
            settings.Schemas.Add(null, xsdPath);
            settings.ValidationType = ValidationType.Schema;
            settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
            settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
            // The handler throws on both warnings and errors, so the first validation problem
            // aborts the read loop and CheckValid returns false.
            settings.ValidationEventHandler += new ValidationEventHandler(settingsValidationEventHandler);
            // Fragment conformance lets the reader accept input that has no single document root.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            XmlReader reader = null;

            try
            {
                reader = System.Xml.XmlReader.Create(xmlPath, settings);
                // The empty body only drives Read over the whole file; validation events are
                // raised as each node is read.
                do
                {
                } while (reader.Read());
                reader.Close();
                GC.Collect();
                // Reached only when every node was read with no validation event and no I/O or
                // parse error.
                return true;
            }
            catch (Exception)
            {
                // The reader is null when Create itself failed, for example when the XML file
                // cannot be opened.
                if (reader != null)
                    reader.Close();
                GC.Collect();
                return false;
            }
        }

        static void settingsValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Each warning or error is shown in a message box and then rethrown, which ends
            // validation at the first problem.
            if (e.Severity == XmlSeverityType.Warning)
            {
                MessageBox.Show("WARNING: " + e.Message);
                throw new Exception(e.Message);
            }
            else if (e.Severity == XmlSeverityType.Error)
            {
                MessageBox.Show("ERROR: " + e.Message);
                throw new Exception(e.Message);
            }
        }

        #endregion

        #region вывод данных атрибута
        /// <param name="node">имя тэга(ноды)</param>
        /// <param name="atribute">имя атрибута</param>
        private string GetDateFromXml(string node, string atribute)
        {
            XmlReaderSettings set = new XmlReaderSettings();
            set.ConformanceLevel = ConformanceLevel.Fragment;
            set.IgnoreWhitespace = true;
            set.IgnoreComments = true;

            // Opens a separate reader on XMLPath for each call, so each title date reads the file
            // again.
            XmlReader reader = XmlReader.Create(XMLPath, set);

            string strRet = null;

            try
            {
                // Moves to the first element with this name; GetAttribute below then reads from
                // that element.
                reader.ReadToFollowing(node);

                // Reorders a value that starts in yyyy-MM-dd form into dd.MM.yyyy: characters 8-9
                // give the day, 5-6 the month and 0-3 the year.
                strRet = reader.GetAttribute(atribute).Substring(8, 2) + "." + reader.GetAttribute(atribute).Substring(5, 2)
                    + "." + reader.GetAttribute(atribute).Substring(0, 4);
            }
            finally
            {
                // The reader is closed even when the attribute read throws; that exception still
                // goes to the caller.
                reader.Close();
            }

            GC.Collect();

            return strRet;
        }
        #endregion

        public string GetString(string strId)
        {
            #region загрузка ресурса мультиязыкового интерфейса

            string tLocal = "";            //переменная - локальный язык

            if (localThread != 1049)
                tLocal = "en";             //если выбран английский
            else
                tLocal = "ru";             //иначе - по умолчанию - русский

            Assembly tresAsm = null;                //сборка
            ResourceManager rm = null;              //ресурсный менеджер

            // Loads the language's satellite assembly from DLL_Path\CRLibrary\en or \ru on each
            // call, so each string lookup repeats the load.
            tresAsm = Assembly.LoadFrom(DLL_Path + "//CRLibrary//" + tLocal + @"//CReportsWebQuik.resources.dll");
            // Base name is "CReportsWebQuik.Strings." plus "en" or "ru", matching the folder
            // chosen above.
            rm = new ResourceManager("CReportsWebQuik.Strings." + tLocal, tresAsm);

            string str = rm.GetString(strId);

            #endregion

            return str;
        }

        private string GetTemplate(string fileName)
        {
            string tPath = "";

            // Example: ReportTrans.rpt with Russian gives
            // "\..\Reports\CrystalReportsTemplates\ru\ReportTrans.rpt", which callers add to
            // Application.StartupPath.
            if (localThread == 1049)
                tPath = storagePath + "ru" + @"\" + fileName;
            else
                tPath = storagePath + "en" + @"\" + fileName;

            return tPath;
        }
    }
}
