/*
 * Wraps a list of VisitingDoctorList items with StatusCode and StatusMessage; the constructor
 * starts the list empty, so a new instance never yields a null list.
 */
using System.Collections.Generic;

using LordeFen.Core.Business.FrontOfficeBE;
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
   public class VisitingDoctorOtherDetailList
    {
        public VisitingDoctorOtherDetailList()
        {
            VisitingDoctorOtherDetailListOut = new List<VisitingDoctorList>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public List<VisitingDoctorList> VisitingDoctorOtherDetailListOut { get; set; }
    }
}
