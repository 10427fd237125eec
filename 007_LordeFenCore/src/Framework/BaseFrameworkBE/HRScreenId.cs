/*
 * Screen ids for employee management in one nested enum. Comments group the members into work
 * criteria, organization, employee create, report, transfer and data update, but values are
 * explicit and not sorted. The last four members are negative, -1 to -4, outside the real screen
 * ids.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class HRScreenId
    {
        // Employee Management Module
        public enum EmployeeManagement
        {
            // Employee Basic Config
            EmployeeJobCriteria = 421, // EMPLOYEE_CONFIG

            // Work Criteria
            GradeMaster = 472,
            CsrBenefiterMaster = 440,
            JobTitleMaster = 377,
            StateTaxMaster = 378,
            WorkLocationMaster = 379,
            /// <summary>
            /// WorkLocMaster (20361) is a separate number from WorkLocationMaster (379).
            /// </summary>
            WorkLocMaster = 20361,
            SectorMaster = 20365,
            VerticalMaster = 20366,
            CompanyGroupMaster = 20367,

            // Organization
            CompanyMaster = 5001,
            /// <summary>
            /// ConnectTypeMaster (9086) follows CompanyMaster, which is 5001 here, unlike
            /// CommonScreenId.Master.CompanyMaster at 15.
            /// </summary>
            ConnectTypeMaster = 9086,

            // Employee Create
            EmployeeGeneral = 20035,
            Apprisal = 406,
            Transfer = 407,
            DesignationMaster = 408,
            DepartmentGroupMaster = 471,
            QualificationMaster = 409,
            TrainingMaster = 410,
            SkillMaster = 411,
            PhysicalDeformityMaster = 412,
            /// <summary>
            /// BranchMaster is 413, the same number as CommonScreenId.Master.LocationMaster.
            /// </summary>
            BranchMaster = 413,
            LoanMaster = 414,
            ProfessionalMembershipMaster = 415,

            // Operate
            // Report
            EmployeeListReport = 524,
            /// <summary>
            /// EmployeeListReport is 524, while EmployeeListReport1 further down is 20263, a
            /// separate screen number.
            /// </summary>
            EmployeeListReportLocationWise = 20457,
            // Transfer
            EmployeeTransferOut = 9028, // OPERATE MODULE
            EmployeeTransferIn = 20473,
            // Data Update
            EmployeeDataUpdate = 9084, // OPERATE MODULE
            /// <summary>
            /// EmployeeCustomSearch (10117) falls outside both the 9000 and 20000 runs.
            /// </summary>
            EmployeeCustomSearch = 10117,
            HRListing = 9154,

            UploadEmployeePhoto = 20205,
            BulkDataUpdate = 20238,
            CsrBenefiterTypeMaster = 20262,
            EmployeeListReport1 = 20263,
            EmployeeSearch = 20291,
            EmployeeSearchAll = 20292,
            LocationDepartmentHead = 20296,
            EmployeeAllDetail = 20297,
            EmployeeTypeGroupMaster = 20299,
            EmployeeSubTypeMaster = 20300,
            /// <summary>
            /// EmployeeTypeMaster is 449, a low id among the 20000-range members around it.
            /// </summary>
            EmployeeTypeMaster = 449,
            EmployeeGroupMaster = 20305,
            AssignPermanentCodeBulk = 20358,
            PreJoinEmployee = 20497,
            ImportPreJOIN = 20498,
            LocationDepartmentGroup = 20507,
            PreJoinList = 20511,
            LegalEntityMaster = 20518,
            EmployeeDocumentSearch = 20522,
            FirstAidDashboard = 20527,
            EmployeeLSDDataUpdate = 20537,
            FirstAidTrainingLog=20556,
            ImportEmployeeAPI= 20656,
            ManagerDetail = -1,
            Other = -2,
            Dependent = -3,
            FamilyDetails = -4
        }
    }
}
