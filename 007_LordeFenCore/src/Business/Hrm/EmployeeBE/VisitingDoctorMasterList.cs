/*
 * Wraps visiting-doctor results with StatusCode and StatusMessage. The constructor creates both an
 * empty list and a single VisitingDoctor instance, so neither property is null on a new object.
 */
using LordeFen.Core.Business.FrontOfficeBE;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class VisitingDoctorMasterList
    {
        public VisitingDoctorMasterList()
        {
            VisitingDoctorMasterListOut = new List<VisitingDoctor>();
            VisitingDoctor = new VisitingDoctor();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public VisitingDoctor VisitingDoctor { get; set; }

        public List<VisitingDoctor> VisitingDoctorMasterListOut { get; set; }

    }
}
