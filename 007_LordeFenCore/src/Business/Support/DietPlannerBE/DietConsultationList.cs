/*
 * Wraps a status code and message around a list of consultations. The constructor starts the list
 * empty, so a result with no rows holds an empty list, not null.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DietConsultationList
    {
        public DietConsultationList()
        {
            DietConsultationOut = new List<DietConsultation>();
        }
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<DietConsultation> DietConsultationOut { get; set; }
    }
}
