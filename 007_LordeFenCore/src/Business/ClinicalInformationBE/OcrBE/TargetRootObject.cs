/*
 * Like AddTestParameter, but the similar value is one string and each list parameter pairs a
 * single similar name with a single standard name rather than a list.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class OrignalRequestParam
    {
        public string list_params_similar_name { get; set; }

        public string list_params_std_name { get; set; }

    }

    public class TargetRootObject
    {
        public string new_std_value { get; set; }

        public string new_similar_value { get; set; }

        public List<OrignalRequestParam> new_list_params { get; set; }
    }
}
