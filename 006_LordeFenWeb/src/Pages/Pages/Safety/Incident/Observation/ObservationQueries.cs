using System;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.Observation
{
    /// <summary>
    /// Texts of the observation dropdowns: the observation types end with the main type id the caller appends,
    /// the departments follow as a second result set.
    /// </summary>
    public static class querymanager
    {
        public static readonly Lazy<string> ObservationTypeQuery = new Lazy<string>(() =>
            "SELECT Id AS Value, Title AS Text FROM sSafety.tObservationTypeMaster WHERE IsObsolete = 0 AND ObservationMainTypeId = ");

        public static readonly Lazy<string> DepartmentQuery = new Lazy<string>(() =>
            "; SELECT Id AS Value, Title AS Text FROM sCommon.tOrganizationDepartmentMaster WHERE OrgId = @rOrgId AND IsObsolete = @rIsObsolete ORDER BY Title");
    }

    public class IdPair<TId, TEncodedId>
    {
        public IdPair(TId id, TEncodedId encodedId)
        {
            Id = id;
            EncodedId = encodedId;
        }

        public TId Id { get; }

        public TEncodedId EncodedId { get; }
    }
}
