namespace LordeFen.Core.Business.FrontOfficeBE
{
    public partial class AppointmentScheduling
    {
        /// <summary>
        /// The visit purposes (appointment types) of an organisation, as the front office lists them.
        /// </summary>
        public static readonly string GetVisitPurposeDropdown = @"SELECT Id, Name FROM [dbo].[AppointmentTypeList] (NOLOCK) WHERE IsObsolete=0 and OrgId=@rOrgId order by Name";
    }
}
