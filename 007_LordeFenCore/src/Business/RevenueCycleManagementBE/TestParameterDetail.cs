/*
 * A range row for one test parameter. It holds gender, age bounds, minimum and maximum, and
 * diagnosis and recommendation remarks for values below and above the range. It also carries
 * normal and borderline flags, a display range, a status and a gender dropdown list. The dropdown
 * uses ASP.NET Core MVC's SelectListItem, so this business type depends on that package.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class TestParameterDetail
    {
        public TestParameterStatus _TestParameterStatus { get; set; }
        public int TestId { get; set; }
        public int OrgId { get; set; }
        public int TestParameterId { get; set; }
        public long Id { get; set; }
        public int GenderId { get; set; }
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
        public string Remark { get; set; }
        public bool IsObsolete { get; set; }
        public string Gender { get; set; }
        public string LessDiagnosisRemark { get; set; }
        public string MoreDiagnosisRemark { get; set; }
        public string LessRecommendationRemark { get; set; }
        public string MoreRecommendationRemark { get; set; }
        public long TestparameterDetailId { get; set; }
        public string TestParameter { get; set; }
        public string ParameterType { get; set; }
        /// <summary>
        /// OrderIndex is nullable, so null tells an unset order apart from an explicit 0.
        /// </summary>
        public int? OrderIndex { get; set; }
        public bool IsNormal { get; set; }
        public bool IsBorderLine { get; set; }
        public string RecommendationRemark { get; set; }
        public string DiagnosisRemark { get; set; }
        public string TestParameterCode { get; set; }
        public string DisplayRange { get; set; }
        /// <summary>
        /// This list is null until assigned and holds the options offered for gender.
        /// </summary>
        public List<SelectListItem> ddlGender { get; set; }
        /// <summary>
        /// A pass-through to _TestParameterStatus, so both names read and write the same stored
        /// value.
        /// </summary>
        public TestParameterStatus TestParameterStatus
        {
            get { return _TestParameterStatus; }
            set
            {
                _TestParameterStatus = value;
            }
        }
        // Result column names that ExaminationSetupDB maps onto Gender, the remarks, GenderId and the parameter.
        public string GenderName { get; set; }
        public string Diagnosis { get; set; }
        public string Recommendation { get; set; }
        public int GenederId { get; set; }
        /// <summary>
        /// C# names are case-sensitive, so TestParameterDetailId and TestparameterDetailId are two
        /// separate properties. A value set on one does not appear on the other.
        /// </summary>
        public long TestParameterDetailId { get; set; }
        public string Title { get; set; }
    }
}
