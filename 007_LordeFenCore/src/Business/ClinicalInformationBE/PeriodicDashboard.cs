using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Filters for the periodic dashboard, inheriting the paging fields from DataTableSearchModel.
    /// PageIndex sits alongside the inherited paging.
    /// </summary>
    public class PeriodicDashboard : DataTableSearchModel
    {
        /// <summary>
        /// Getter, Setter for StatusId value
        /// </summary>
        public int StatusId { get; set; }

        /// <summary>
        /// Getter, Setter for RoundId value
        /// </summary>
        public int RoundId { get; set; }

        /// <summary>
        /// Getter, Setter for Typ value
        /// </summary>
        public int Typ { get; set; }

        /// <summary>
        /// Getter, Setter for LocationId value
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or setter for pageindex value
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Gets or setter for Subtype value
        /// </summary>
        public int SubTypeId { get; set; }

        /// <summary>
        /// Gets or setter for setupgroup value
        /// </summary>
        public int SetupGroupId { get; set; }

        /// <summary>
        /// Gets or setter for OrgId value
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// DisplayRecord, CountOverTotalRecord and ROWNUMBER carry paging counts back with each
        /// row. CountOverTotalRecord is a long, matching ROWNUMBER.
        /// </summary>
        public int DisplayRecord { get; set; }

        public long CountOverTotalRecord { get; set; }

        public long ROWNUMBER { get; set; }

        /// <summary>
        /// Raw DataTables request, kept so that sort and search settings reach the query.
        /// </summary>
        public DataTableAjaxPostModel AjaxPostModel { get; set; }
    }
}
