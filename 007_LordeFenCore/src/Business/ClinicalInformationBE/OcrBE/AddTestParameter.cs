/*
 * Input shape for a new standard test value with its similar names, plus groups that pair one
 * standard list parameter name with many similar names; it has no logic.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class AddTestParameter
    {
        public string new_std_value { get; set; }

        public List<string> new_similar_value { get; set; }

        public List<NewListParam> new_list_params { get; set; }
    }

    public class NewListParam
    {
        public string list_params_std_name { get; set; }
        
        public List<string> list_params_similar_name { get; set; }
    }
    
}
