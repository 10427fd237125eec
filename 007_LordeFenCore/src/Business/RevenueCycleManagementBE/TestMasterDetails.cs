/*
 * Links one test master to one of its parameters. It holds obsolete, referral and OPD flags and a
 * detail status.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class TestMasterDetails
    {
        public TestDetailStatus _TestDetailStatus { get; set; }
        public int TestDetailId { get; set; }
        public int TestMasterId { get; set; }
        public int TestParameterId { get; set; }
        public bool IsObsolete { get; set; }
        public string TestParameter { get; set; }
        public int OrgId { get; set; }
        public string ParameterType { get; set; }
        public bool IsReffered { get; set; }
        public bool IsForOPD { get; set; }
        /// <summary>
        /// A pass-through to _TestDetailStatus, so both names read and write the same stored value.
        /// </summary>
        public TestDetailStatus TestDetailStatus
        {
            get { return _TestDetailStatus; }
            set
            {
                _TestDetailStatus = value;
            }
        }
    }
}
