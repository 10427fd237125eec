/*
 * Defines the request and response for organisation-wide diagnosis counts. The request narrows the
 * data by setup group, organisational units, location and employee type group. Each response row
 * holds one integer count per listed condition.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class DiagnosisCountAllIn
    {
        public int OrgId { get; set; }

        public int SetupGroupId { get; set; }
        /// <summary>
        /// These unit filters are strings, while SetupGroupId and EmployeeTypeGroupId are ints, so
        /// the two kinds are sent differently.
        /// </summary>
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string GradeId { get; set; }
        public string FunctionId { get; set; }
        public string StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        /// <summary>
        /// IsCurrent is an int rather than a bool, so it is sent as a number.
        /// </summary>
        public int IsCurrent { get; set; }
    }

    public class DiagnosisCountAllOut
    {

        public int Overweight { get; set; }

        public int Diabetic { get; set; }

        public int Prediabetic { get; set; }

        public int Hypertension { get; set; }

        public int Prehypertension { get; set; }

        public int HighSGPT { get; set; }

        public int Hypertriglyceridemia { get; set; }

        public int Hypercholesterolemia { get; set; }

        public int Elevated_LDL { get; set; }

        public int Obese { get; set; }

        public int MorbidObesity { get; set; }

        public int HighPSA { get; set; }

        public int HighSerumCreatinine { get; set; }

        public int LowTSH { get; set; }

        public int HighTSH { get; set; }

        public int VitaminB12deficiency { get; set; }
        public int VitaminD3deficiency { get; set; }

        public int VitaminD3ToxicityRisk { get; set; }

    }

    public class DiagnosisCountAllList
    {
        /// <summary>
        /// Creating an empty list here means a new result is not null on construction, so rows can
        /// be added, or an empty array serialised, without a null check.
        /// </summary>
        public DiagnosisCountAllList()
        {
            DiagnosisCountAllOut = new List<DiagnosisCountAllOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<DiagnosisCountAllOut> DiagnosisCountAllOut { get; set; }
    }
}
