using System.Text;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel
    {
        /// <summary>
        /// Lists the set criteria for the report header: odd positions go to builder1, even ones to
        /// builder2. Only builder1 is returned; callers read builder2 from the field.
        /// </summary>
        private StringBuilder stringbuilder(dynamic criteria)
        {
            int count = 0;
            if (criteria is JObject values)
            {
                foreach (var item in values)
                {
                    string value = System.Convert.ToString(item.Value);
                    if (string.IsNullOrEmpty(value) || value == "0")
                    {
                        continue;
                    }
                    count = count + 1;
                    (count % 2 != 0 ? builder1 : builder2).Append("<b>" + item.Key + " : </b>" + value + "<br>");
                }
            }
            return builder1;
        }
    }
}
