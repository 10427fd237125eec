/*
 * Holds one parameter result from a general template together with the options that can be chosen
 * for that parameter, each option being an id and title in GeneralTemplateList.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GeneralTemplateResultLis
    {
        public GeneralTemplateResultLis()
        {
            // The option list starts empty so callers can add to it at once, though the public
            // setter can still replace it with null.
            GeneralTemplateList = new List<GeneralTemplateList>();
        }
        public Int64 GeneralTemplateDetailId { get; set; }
        public Int16 ParameterValueTypeId { get; set; }
        public string GeneralTemplateName { get; set; }
        public string ParameterName { get; set; }
        public int Id { get; set; }
        public int ParameterId { get; set; }
        public string ParameterValue { get; set; }
        public string ParaMeterType { get; set; }
        public string Remark { get; set; }
        public List<GeneralTemplateList> GeneralTemplateList { get; set; }
    }

    public class GeneralTemplateList
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

}
