namespace LordeFen.Web.Resources.Resourcefiles
{
    public class ExamReportCriteria
    {
    }
}
