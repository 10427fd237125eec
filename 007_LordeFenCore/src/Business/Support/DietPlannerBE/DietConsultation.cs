/*
 * Models a diet consultation as a three-level tree. The consultation holds day entries, and each
 * day holds meal entries that name a source by type and id. Each level repeats OrgId,
 * StoreLocationId and UserId, and carries a RowIdentify value alongside its Id. The constructors
 * of the upper two levels start their child lists empty.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DietConsultation
    {
        public DietConsultation()
        {
            // Starting empty lets day entries be added right after construction. A setter may
            // still assign null.
            DietConsultationDayWise = new List<DietConsultationDayWise>();
        }

        public int RowIdentify { get; set; }
        public int Id { get; set; }
        public string Number { get; set; }
        public string DocPath { get; set; }
        public string DocHtml { get; set; }
        public long EmployeeId { get; set; }
        public DateTime ConsultationDate { get; set; }
        public int PlannerTypeId { get; set; }
        public string DietPlanDetails { get; set; }
        public string DietPlanRemark { get; set; }
        public int ApplyDietPlanId { get; set; }
        public long DietConnectProgramId { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long UserId { get; set; }        
        public string UserName { get; set; }
        public string DoctorName { get; set; }
        public long DoctorId { get; set; }
        public List<DietConsultationDayWise> DietConsultationDayWise { get; set; }
    }

    public class DietConsultationDayWise
    {
        public DietConsultationDayWise()
        {
            // As in the parent, the meal list starts empty so entries can be appended at once.
            DietConsultationMealWiseDetail = new List<DietConsultationMealWiseDetail>();
        }
        public int RowIdentify { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Points the day entry back to its consultation's Id.
        /// </summary>
        public int ConsultationId { get; set; }
        public int DayId { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long UserId { get; set; }
        public List<DietConsultationMealWiseDetail> DietConsultationMealWiseDetail { get; set; }
    }

    public class DietConsultationMealWiseDetail
    {
        public int RowIdentify { get; set; }
        public int Id { get; set; }
        public int DetailId { get; set; }
        public int SourceTypeId { get; set; }
        public int SourceId { get; set; }
        public int MealId { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long UserId { get; set; }
    }
}
