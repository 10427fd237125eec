using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    // Report, audit and form ids the examination detail reports name; they are not in the repository,
    // so each carries a negative placeholder.
    public enum ReportFormIdEnum { DiseaseDetail = -1, PastHistoryDetail = -2 }
    public enum AuditCaptionEnum { View = -1 }
    public enum PrimaryProfileTypeEnum { Patient = -1 }
    public enum FormCodeEnum { ExaminationClinicalHome = -1 }

    public partial class IndexModel
    {
        /// <summary>
        /// The report's parameters from the chosen criteria: the report id and the user's organisation and
        /// store location, then each criterion of the request as @r&lt;Name&gt;Id (an id of zero or below
        /// is sent as 0) or, for text and dates, @r&lt;Name&gt;.
        /// </summary>
        public List<ReportParameter> GetParameters(dynamic criteria)
        {
            var parameters = new List<ReportParameter>
            {
                new ReportParameter { Name = "@rReportId", Value = (int)criteria.Report, Type = System.Data.DbType.String },
                new ReportParameter { Name = "@rOrgId", Value = SecuritySession.UserProfile.OrgId, Type = System.Data.DbType.String },
                new ReportParameter { Name = "@rStoreLocationId", Value = SecuritySession.UserProfile.StoreLocationId, Type = System.Data.DbType.String }
            };
            foreach (JProperty item in ((JObject)criteria).Properties())
            {
                if (item.Name == "Report" || item.Name == "ViewMode")
                    continue;
                if (item.Value.Type == JTokenType.Integer)
                    parameters.Add(new ReportParameter { Name = "@r" + item.Name + "Id", Value = Math.Max((long)item.Value, 0), Type = System.Data.DbType.String });
                else
                    parameters.Add(new ReportParameter { Name = "@r" + item.Name, Value = item.Value.Type == JTokenType.Null ? "" : item.Value.ToString(), Type = System.Data.DbType.String });
            }
            return parameters;
        }
    }
}
