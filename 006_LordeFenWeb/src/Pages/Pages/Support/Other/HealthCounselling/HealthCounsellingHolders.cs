namespace LordeFen.Web.Pages.Pages.Support.Other.HealthCounselling
{
    /// <summary>
    /// Named SQL texts of the health counselling drop-downs and attendee import. Their text is not in
    /// this repository, so each holds none.
    /// </summary>
    public static class SQLCommonHealthCounselling
    {
        public static readonly string FillDoctorList = string.Empty;
        public static readonly string FillConnectTypeList = string.Empty;
        public static readonly string FillEmployeeTypeList = string.Empty;
        public static readonly string GetPreparedExcelHeader = string.Empty;
        public static readonly string FillEmployee = string.Empty;
        public static readonly string FillEmployeeOthers = string.Empty;
    }

    // Result codes of the health counselling save: 1 is success as sibling code shows; the
    // others are not in this repository (placeholders below 0).
    public enum Status
    {
        Success = 1,
        PrincipalDebitOrCreditAmountCannotBeZeroError = -1,
        CreateStockAccountCodeError = -2,
        PrincipalDebitAmountCannotBeZeroError = -3,
        TransFailed = -4,
        PVPrefixNoSetError = -5,
        Error = -6
    }

    // Audit-log arguments of the save; not in this repository (placeholders below 0).
    public enum FormMaster { OccuHealthQuestionTransaction = -1 }

    public enum TransType { Create = -1 }

    public enum SubSystem { SET = -1 }
}
