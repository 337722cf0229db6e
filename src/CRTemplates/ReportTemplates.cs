using CrystalDecisions.CrystalReports.Engine;

// Классы шаблонов отчётов; сами шаблоны (.rpt) загружаются из Reports\CrystalReportsTemplates\<en|ru>.
namespace CReportsWebQuik.CRTemplates.en
{
    public class ReportUserActivity : ReportDocument { }

    public class ReportTrans : ReportDocument { }
}

namespace CReportsWebQuik.CRTemplates.ru
{
    public class ReportUserActivity : ReportDocument { }

    public class ReportTrans : ReportDocument { }
}
