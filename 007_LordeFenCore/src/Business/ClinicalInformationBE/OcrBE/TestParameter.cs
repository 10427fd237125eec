/*
 * A standard test parameter with its id and value, the alternative names tied to it, and id-tagged
 * pairs of similar and standard list parameter names; both lists stay null until assigned.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class TestParameter
    {
        public int std_id { get; set; }

        public string std_value { get; set; }

        public List<SimilarValue> similar_values { get; set; }

        public List<ListParam> list_params { get; set; }
    }

    public class SimilarValue
    {
        public int similar_id { get; set; }

        public string similar_value { get; set; }
    }

    public class ListParam
    {
        public int params_id { get; set;}

        public string params_similar { get; set;}

        public string params_std { get; set;}
    }
}
