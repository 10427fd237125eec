/*
 * A test master record. It links a test to its service main group and subgroup, to a test
 * parameter and to a static test code, and holds area, status, order and OPD settings.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class TestMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int ServiceSubGroupId { get; set; }
        public int MainGroupId { get; set; }
        public string MainGroup { get; set; }
        public string TestParameter { get; set; }
        public int TestParameterId { get; set; }

        public string SubGroup { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public int OrgId { get; set; }
        public int AreaTypeId { get; set; }
        public string StatusName { get; set; }
        public string StaticTestCode { get; set; }
        public int StaticTestId { get; set; }
        public int TestParameterFlag { get; set; }
        public int RespectiveTestId { get; set; }
        /// <summary>
        /// OrderIndex is a short here, but an int in TestParameter and an int? in
        /// TestParameterDetail. Values passed between them must fit the narrowest type.
        /// </summary>
        public short OrderIndex { get; set; }
        public bool IsForOPD { get; set; }
    }
}
