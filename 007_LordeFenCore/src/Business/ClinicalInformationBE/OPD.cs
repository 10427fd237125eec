using System.Collections.Generic;
using LordeFen.Core.Application.SearchBE;


namespace LordeFen.Core.Business.ClinicalInformationBE
{
	/// <summary>
	/// Business entity for ClinicalInformation/OPD
	/// </summary>
	public class OPD
    {
		/// <summary>
		/// Getter, Setter for PrescriptionData 
		/// </summary>
		public List<Prescription> PrescriptionData { get; set; }

		/// <summary>
		/// Getter, Setter for ExaminationData 
		/// </summary>
		public Examination ExaminationData { get; set; }

		/// <summary>
		/// Getter, Setter for KeyValuePairs 
		/// </summary>
		public Dictionary<string, object> KeyValuePairs { get; set; }

		/// <summary>
		/// Getter, Setter for DiseasePrescription 
		/// </summary>
		public List<DiseasePrescription> DiseasePrescription { get; set; }

		/// <summary>
		/// Getter, Setter for DiseasePrescriptionDetailList 
		/// </summary>
		public List<DiseasePrescription> DiseasePrescriptionDetailList { get; set; }

		/// <summary>
		/// Getter, Setter for DiseaseTestDetailList 
		/// </summary>
		public List<DiseaseTest> DiseaseTestDetailList { get; set; }

		/// <summary>
		/// Search criteria for OPD employee lookup. The date bounds are strings, so their format is
		/// not checked here.
		/// </summary>
		public class OPDEmployeeSearchDetail
        {
            public string Code { get; set; }
            public string EmployeeName { get; set; }
            public int PageIndex { get; set; }
            public string OPDNumber { get; set; }
            public string FromOPDDate { get; set; }
            public string ToOPDDate { get; set; }
            public string ExaminationId { get; set; }
            public int PostingAt { get; set; }
            public bool IsOutSourceAppointment { get; set; }
            public bool IsEmployeeVisited { get; set; }
            public int UnitId { get; set; }
            public int LocationId { get; set; }
            public string SearchText { get; set; }
        }
    } 
}
