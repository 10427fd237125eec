/*
 * Request and response shapes for looking up setting values by key: the request carries a list of
 * keys, and the response returns key and value pairs plus a status code and message. Both wrappers
 * create their lists in the constructor, so a new instance starts with an empty list rather than
 * null.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    // Use For Master Configuration
    public class GetAppSettingValueIn
    {
        public GetAppSettingValueIn()
        {
            this.AppSettingValueListIn = new List<AppSettingValueListIn>();
        }

        public List<AppSettingValueListIn> AppSettingValueListIn { get; set; }
    }
    public class GetAppSettingValueOut
    {
        public GetAppSettingValueOut()
        {
            this.AppSettingValueListOut = new List<AppSettingValueListOut>();
        }
        public List<AppSettingValueListOut> AppSettingValueListOut { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public class AppSettingValue
    {


        public string key { get; set; }
        public string value { get; set; }
    }
    public class AppSettingValueListIn
    {
        public string key { get; set; }
    }
    public class AppSettingValueListOut
    {
        public string key { get; set; }
        public string value { get; set; }
    }


}
