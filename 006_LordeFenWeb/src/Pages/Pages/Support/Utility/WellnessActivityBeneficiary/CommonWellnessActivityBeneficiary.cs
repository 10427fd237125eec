/*
 * Turns a wellness activity and its per-type beneficiary counts into records and hands them to
 * WellnessDB for storage. The master insert runs first, and the caller passes the id it returns to
 * the beneficiary insert, which builds one row per listed type.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;

namespace LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary
{
    public class CommonWellnessActivityBeneficiary
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public List<GetSelectList> WellnessTypeList { get; set; }
        public CommonWellnessActivityBeneficiary(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access builds a new WellnessDB from the stored connection options, so no database
        /// object is kept between calls.
        /// </summary>
        public WellnessDB WellnessDBObject => new WellnessDB(strConnectionString);
        /// <summary>
        /// Returns whatever WellnessDB reports. The create page reads -104 as an existing activity
        /// and any other value as the new activity id.
        /// </summary>
        public int CreateWellnessActivityMaster(WellnessActivity Obj)
        {
            int result;
            result = WellnessDBObject.CreateWellnessActivityMaster(Obj);
            return result;
        }
        public async Task<int> CreateWellnessActivityBeneficiary(List<GetSelectList> WellnessTypeList, int Id)
        {
            int result;

            List<WellnessActivityBenificiary> obj = new();
            for (int i = 0; i < WellnessTypeList.Count; i++)
            {
                WellnessActivityBenificiary AssignItem = new();
                AssignItem.WellnessActivityId = Id;
                AssignItem.WellnessBeneficiaryTypeId = WellnessTypeList[i].Id;
                // A count of zero is written directly. Other counts go through short.Parse on
                // their text form, so a count above 32767 or below -32768 throws
                // OverflowException.
                if(WellnessTypeList[i].Count != 0)
                {
                    AssignItem.NoOfBeneficiary = short.Parse(WellnessTypeList[i].Count.ToString());
                }
                else
                {
                    AssignItem.NoOfBeneficiary = 0;
                }
                obj.Add(AssignItem);
            }

            var objBool = await WellnessDBObject.CreateWellnessActivityBeneficiary(obj);
            result = objBool;

            return result;
        }
        public class GetSelectList
        {
            public int Id { get; set; }
            public string? Title { get; set; }
            public int Count { get; set; }
        }
    }
}
