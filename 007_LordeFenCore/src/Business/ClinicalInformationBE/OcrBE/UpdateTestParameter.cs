/*
 * Shapes for updating an OCR parameter mapping. Property names are in snake_case, so default name
 * matching binds them to JSON keys with the same spelling. UpdateTestParameter and RootObject
 * share the id and value fields but differ in their list items: UpdateListParam takes a list of
 * similar names, while UpdateRequestParam takes one.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class UpdateTestParameter
    {
        public int id { get; set; }
        public string new_std_value { get; set; }
        public string new_similar_value { get; set; }
        public List<UpdateListParam> new_list_params { get; set; }
    }

    public class UpdateListParam
    {
        public int list_params_id { get; set; }
        public string list_params_std_name { get; set; }
        public List<string> list_params_similar_name { get; set; }
    }

    public class UpdateRequestParam
    {
        public int list_params_id { get; set; }
        public string list_params_similar_name { get; set; }
        public string list_params_std_name { get; set; }
    }

    public class RootObject
    {
        public int id { get; set; }
        public string new_std_value { get; set; }
        public string new_similar_value { get; set; }
        public List<UpdateRequestParam> new_list_params { get; set; }
    }
}
