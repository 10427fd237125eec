/*
 * Call text for sCommon.pDocServService, used by the doctor service favourite screen.
 */
namespace LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite
{
    public static class SQLObject
    {
        public static class sCommon
        {
            public const string pDocServService = "EXEC [sCommon].[pDocServService] @rIsObsolete = @rIsObsolete, @rId = @rId, @rOrgId = @rOrgId";
        }
    }
}
