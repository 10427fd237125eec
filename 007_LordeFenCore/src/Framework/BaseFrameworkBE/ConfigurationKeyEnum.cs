namespace LordeFen.Core.Framework.BaseFrameworkBE
{
	/// <summary>
	/// Configration Keys enums with Cofig Value Setting present in Cofig Value setting Page 
	/// </summary>
	public enum ConfigurationKeyEnum
	{
		/// <summary>
		/// This key is used as Rounding Digit
		/// </summary>
		AccountingCurrencyDocumentRoundOff = 1,
		/// <summary>
		/// This key is used as Foreign Currency Rounding Digit
		/// </summary>
		ForeignCurrencyDocumentRoundOff = 2,

		/// <summary>
		/// These keys have no summary comments. The numbers 27 to 31 are not defined, and 33 comes
		/// before 32.
		/// </summary>
		ProgressNotes_NewNotesColor = 3,
        ProgressNotes_EditNotesColor = 4,
		OrderEntry_IsSummaryBillPortugese = 5,
		OrderEntry_IsShowOrderEntryRemark = 6,
		OrderEntry_IsMultiTariff = 7,
		DoctorFee_IsProrata = 8,
		ApplicationYearStart = 9,
		DoctorFee_InActiveServiceGroupOrItem = 10,
		CSSD_ShelfLifeExpiry = 11,
		ApplicationTotalYear = 12,
		Procurement_IsFreezed=13,
		OT_NotAvailable=14,
		OT_SpecialRequirement=15,
        Common_IsDefaultCountry=16,
        Common_DefaultCountryName=17,
        Common_IsDefaultState=18,
        Common_DefaultStateName=19,
        Common_IsDefaultCity=20,
        Common_DefaultCityName=21,
        Interface_IsTallyIntegrated=22,
        DischargeAndBedTransfer_AllowUnisexInRoom=23,
        TallyXMLFolder_Browse=24,
        Laboratory_AbnormalTestColor=25,
        Laboratory_NormalTestColor=26,
        /// <summary>
        /// The value 33 is listed above 32, so the members are not in numeric order.
        /// </summary>
        InventoryManagement_NotInStoreColor = 33,
        InventoryManagement_AllowDirectIssueColor =32

    }
}
