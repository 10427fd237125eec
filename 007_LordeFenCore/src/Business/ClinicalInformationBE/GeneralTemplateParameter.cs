/*
 * Defines the data for a general template parameter, plus two nested shapes used with it: a list
 * entry with its own normal flag, diagnosis and recommendation, and a range row that bounds a
 * numeric value by gender and age. The outer class mixes definition fields such as value type,
 * unit and normal value with result fields such as ParameterValue, Result and Status. The nested
 * classes are reached as GeneralTemplateParameter.GeneralTemplateParameterList and
 * GeneralTemplateParameter.GeneralTemplateParameterRange, and only the range class depends on
 * ASP.NET Core MVC.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GeneralTemplateParameter
    {
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public long SourceId { get; set; }
        public long GeneralTemplateDetailId { get; set; }
        public int StaticGeneralTemplateParameterId { get; set; }
        public int Id { get; set; }
        public int GeneralTemplateId { get; set; }
        public string GeneralTemplateName { get; set; }
        public int ParameterValueTypeId { get; set; }
        public int ValueSelectableTypeId { get; set; }
        public int RemarkSelectedTypeId { get; set; }
        public int OrderIndex { get; set; }
        public int OrgId { get; set; }
        public int MainTypeId { get; set; }
        public int DepartmentId { get; set; }
        public int SetupId { get; set; }
        public int StoreLocationId { get; set; }
        public int GeneralTemplateParameterId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int StatusId { get; set; }
        public int ListValueTypeId { get; set; }
        public int ParameterId { get; set; }
        /// <summary>
        /// IsAbnormal is an int rather than a bool, so code that reads it has to compare numbers,
        /// and a new object reads 0.
        /// </summary>
        public int IsAbnormal { get; set; }
        /// <summary>
        /// Both dates are nullable, so an open start or end is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? Fromdate { get; set; }
        public DateTime? Todate { get; set; }
        public int CompanyId { get; set; }
        public string Title { get; set; }
        public string NumericFormate { get; set; }
        public string UOM { get; set; }
        public string GeneralTemplate { get; set; }
        public string ParameterValueType { get; set; }
        public string ListValues { get; set; }
        public string NormalValue { get; set; }
        public string Parameter { get; set; }
        public string ValueType { get; set; }
        public string AbnormalValue { get; set; }
        public string ParameterValue { get; set; }
        public string Status { get; set; }
        public string ParmeterName { get; set; }
        public string ParticipantCode { get; set; }
        public string ParticipantName { get; set; }
        public string StatusName { get; set; }
        public string Remark { get; set; }
        public string Result { get; set; }
        public bool IsObsolete { get; set; }
       
        /// <summary>
        /// This is the backing field for IsNotDefault; the explicit false matches the default a
        /// bool gets anyway, so a new object reports false.
        /// </summary>
        private bool _IsNotDefault = false;

        public bool IsNotDefault
        {
            get { return _IsNotDefault; }
            set { _IsNotDefault = value; }
        }
        public class GeneralTemplateParameterList
        {
            public int Id { get; set; }
            public int GeneralTemplateParameterId { get; set; }
            public string GeneralTemplateParameter { get; set; }
            public string Title { get; set; }
            public bool IsObsolete { get; set; }
            public bool IsNormal { get; set; }
            public string Diagnosis { get; set; }
            public string Recommendation { get; set; }
            public int OrgId { get; set; }
            public int CreatedUserId { get; set; }
        }
        public class GeneralTemplateParameterRange
        {
            public int Id { get; set; }
            public string GeneralTemplateParameter { get; set; }
            public int GeneralTemplateParameterId { get; set; }
            /// <summary>
            /// SelectListItem comes from ASP.NET Core MVC and holds the entries of a gender
            /// drop-down; the list is not created here, so it stays null until a caller assigns
            /// one.
            /// </summary>
            public List<SelectListItem> ddlGender { get; set; }
            public string Gender { get; set; }
            public int GenderId { get; set; }
            /// <summary>
            /// The age bounds and the value limits are all nullable, so a range can leave any side
            /// open, and a null is distinct from 0.
            /// </summary>
            public int? AgeFrom { get; set; }
            public int? AgeTo { get; set; }
            public decimal? Minimum { get; set; }
            public decimal? Maximum { get; set; }
            public string Remark { get; set; }
            public bool IsObsolete { get; set; }
            public bool IsNormal { get; set; }
            public string Diagnosis { get; set; }
            public string Recommendation { get; set; }
            public int OrgId { get; set; }
        }



    }
}
