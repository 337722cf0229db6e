/*
 * Lists the report kinds the program can be asked to build.
 */
namespace CReportsWebQuik
{
    //тип отчёта
    public enum REPORT_TYPE
    {
        REPORT_TYPE_NONE,
        REPORT_TYPE_USER_ACTIVITY,
        REPORT_TYPE_TRANS
    }
}
