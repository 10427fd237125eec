namespace LordeFen.Web.Resources.Resourcefiles
{
    public class DiagnosisResources
    {
    }
}
