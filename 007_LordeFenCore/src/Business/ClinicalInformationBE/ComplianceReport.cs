/*
 * Adds organisation, store location and user ids plus an AjaxPostModel to the members inherited
 * from DataTableSearchModel, with no logic of its own.
 */
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class ComplianceReport : DataTableSearchModel
    {
        public int OrgId { get; set; }

        public int StoreLocationId { get; set; }

        public long CreatedUserId { get; set; }

        public long UpdatedUserId { set; get; }

        public DataTableAjaxPostModel AjaxPostModel { get; set; }
    }
}
