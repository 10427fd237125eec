using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public enum PageId { ExaminationDashboard = (int)ClinicalInformationScreenId.Examination.MISExaminationDashboard }

    // The vendor category of the organisation's own providers; its id is not in this repository (placeholder below 0).
    public enum EnumVendorCategory { Self = -1 }
}
