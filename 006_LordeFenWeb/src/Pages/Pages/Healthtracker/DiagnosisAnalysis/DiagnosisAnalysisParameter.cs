/*
 * Defines the diagnosis analysis filter object, and IndexModel helpers that turn a posted value
 * into it or hand it to the detail search.
 */
using Newtonsoft.Json;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    /// <summary>
    /// The filters the diagnosis analysis reports post as JSON.
    /// </summary>
    public class DiagnosisAnalysisParameter
    {
        public int? SectorId { get; set; }
        public string IsActive { get; set; } = string.Empty;
        public bool HealthLocation { get; set; }
        public string SearchTerm { get; set; } = string.Empty;
        public bool OPDSetup { get; set; }
        public int ExaminationTypeId { get; set; }
        public int TypeId { get; set; }
        public int RoundId { get; set; }
        public int RoundGroupId { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// Starts as an empty array, so a JSON body that omits it still yields a usable list.
        /// </summary>
        public int[] TargetGroupId { get; set; } = new int[0];
        public int LocTypeId { get; set; }
        public bool BusinessWise { get; set; }
    }

    public partial class IndexModel
    {
        /// <summary>
        /// Converts the value to text before deserializing it. If the JSON deserializes to null, a
        /// new parameter object with its defaults is returned instead.
        /// </summary>
        private static DiagnosisAnalysisParameter GetParameterLocalObject(object str) =>
            JsonConvert.DeserializeObject<DiagnosisAnalysisParameter>(Convert.ToString(str)) ?? new DiagnosisAnalysisParameter();

        private static DiagnosisAnalysisParameter GetDeserializeObjectDiagnosisAnalysis(object str) => GetParameterLocalObject(str);

        /// <summary>
        /// Passes the text form of the value straight to OnPostGetDxDetails and returns its
        /// DataSet.
        /// </summary>
        private Task<DataSet> DiagnosisAnalysisSearch(object str) => OnPostGetDxDetails(Convert.ToString(str));
    }
}
