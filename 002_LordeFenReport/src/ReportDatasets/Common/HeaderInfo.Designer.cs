using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LordeFen.Report.ReportDatasets.Common {
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [ToolboxItem(true)]
    [XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [XmlRootAttribute("HeaderInfo")]
    [HelpKeywordAttribute("vs.data.DataSet")]
    public partial class HeaderInfo : DataSet {
        [Serializable()]
        [XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class pCompanyInformationGetDataTable : TypedTableBase<pCompanyInformationGetRow> {
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnId = new global::System.Data.DataColumn("Id", typeof(short), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnId);
                this.columnCode = new global::System.Data.DataColumn("Code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCode);
                this.columnTitle = new global::System.Data.DataColumn("Title", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTitle);
                this.columnParentCompanyName = new global::System.Data.DataColumn("ParentCompanyName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnParentCompanyName);
                this.columnStreetOne = new global::System.Data.DataColumn("StreetOne", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStreetOne);
                this.columnStreetTwo = new global::System.Data.DataColumn("StreetTwo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStreetTwo);
                this.columnStreetThree = new global::System.Data.DataColumn("StreetThree", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStreetThree);
                this.columnStreetFour = new global::System.Data.DataColumn("StreetFour", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStreetFour);
                this.columnCityName = new global::System.Data.DataColumn("CityName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCityName);
                this.columnStateName = new global::System.Data.DataColumn("StateName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnStateName);
                this.columnCountryName = new global::System.Data.DataColumn("CountryName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCountryName);
                this.columnZipCode = new global::System.Data.DataColumn("ZipCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnZipCode);
                this.columnContactPerson = new global::System.Data.DataColumn("ContactPerson", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnContactPerson);
                this.columnPhoneNumberHome = new global::System.Data.DataColumn("PhoneNumberHome", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPhoneNumberHome);
                this.columnPhoneNumberOffice = new global::System.Data.DataColumn("PhoneNumberOffice", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPhoneNumberOffice);
                this.columnPhoneNumberMobile = new global::System.Data.DataColumn("PhoneNumberMobile", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPhoneNumberMobile);
                this.columnEmailPrimary = new global::System.Data.DataColumn("EmailPrimary", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmailPrimary);
                this.columnEmailAlternative = new global::System.Data.DataColumn("EmailAlternative", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEmailAlternative);
                this.columnHomePage = new global::System.Data.DataColumn("HomePage", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHomePage);
                this.columnBaseCalendarId = new global::System.Data.DataColumn("BaseCalendarId", typeof(short), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBaseCalendarId);
                this.columnBankName = new global::System.Data.DataColumn("BankName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankName);
                this.columnBankAccountNumber = new global::System.Data.DataColumn("BankAccountNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankAccountNumber);
                this.columnBankGlAccountNumber = new global::System.Data.DataColumn("BankGlAccountNumber", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankGlAccountNumber);
                this.columnRbiCode = new global::System.Data.DataColumn("RbiCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRbiCode);
                this.columnPaymentRoutingNumber = new global::System.Data.DataColumn("PaymentRoutingNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPaymentRoutingNumber);
                this.columnSwiftCode = new global::System.Data.DataColumn("SwiftCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSwiftCode);
                this.columnBankStreetOne = new global::System.Data.DataColumn("BankStreetOne", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankStreetOne);
                this.columnBankStreetTwo = new global::System.Data.DataColumn("BankStreetTwo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankStreetTwo);
                this.columnBankStreetThree = new global::System.Data.DataColumn("BankStreetThree", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankStreetThree);
                this.columnBankStreetFour = new global::System.Data.DataColumn("BankStreetFour", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankStreetFour);
                this.columnBankCityName = new global::System.Data.DataColumn("BankCityName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankCityName);
                this.columnBankStateName = new global::System.Data.DataColumn("BankStateName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankStateName);
                this.columnBankCountryName = new global::System.Data.DataColumn("BankCountryName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankCountryName);
                this.columnBankZipCode = new global::System.Data.DataColumn("BankZipCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankZipCode);
                this.columnBankContactPerson = new global::System.Data.DataColumn("BankContactPerson", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankContactPerson);
                this.columnBankPhoneNumberHome = new global::System.Data.DataColumn("BankPhoneNumberHome", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankPhoneNumberHome);
                this.columnBankPhoneNumberOffice = new global::System.Data.DataColumn("BankPhoneNumberOffice", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankPhoneNumberOffice);
                this.columnBankPhoneNumberMobile = new global::System.Data.DataColumn("BankPhoneNumberMobile", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankPhoneNumberMobile);
                this.columnBankEmailPrimary = new global::System.Data.DataColumn("BankEmailPrimary", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankEmailPrimary);
                this.columnBankEmailAlternative = new global::System.Data.DataColumn("BankEmailAlternative", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBankEmailAlternative);
                this.columnCustomsPermitNumber = new global::System.Data.DataColumn("CustomsPermitNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCustomsPermitNumber);
                this.columnCustomsPermitDate = new global::System.Data.DataColumn("CustomsPermitDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCustomsPermitDate);
                this.columnRegistrationNumber = new global::System.Data.DataColumn("RegistrationNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRegistrationNumber);
                this.columnRegistrationExpiryDate = new global::System.Data.DataColumn("RegistrationExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRegistrationExpiryDate);
                this.columnTinNumber = new global::System.Data.DataColumn("TinNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTinNumber);
                this.columnTinExpiryDate = new global::System.Data.DataColumn("TinExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTinExpiryDate);
                this.columnExciseRegistrationNumber = new global::System.Data.DataColumn("ExciseRegistrationNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExciseRegistrationNumber);
                this.columnExicseExpiryDate = new global::System.Data.DataColumn("ExicseExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExicseExpiryDate);
                this.columnLstNumber = new global::System.Data.DataColumn("LstNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLstNumber);
                this.columnLstExpiryDate = new global::System.Data.DataColumn("LstExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLstExpiryDate);
                this.columnCstNumber = new global::System.Data.DataColumn("CstNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCstNumber);
                this.columnCstExpiryDate = new global::System.Data.DataColumn("CstExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCstExpiryDate);
                this.columnPanNumber = new global::System.Data.DataColumn("PanNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPanNumber);
                this.columnLtegNumber = new global::System.Data.DataColumn("LtegNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLtegNumber);
                this.columnEccNumber = new global::System.Data.DataColumn("EccNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEccNumber);
                this.columnTanNumber = new global::System.Data.DataColumn("TanNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTanNumber);
                this.columnCeRegdNumber = new global::System.Data.DataColumn("CeRegdNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCeRegdNumber);
                this.columnCeRange = new global::System.Data.DataColumn("CeRange", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCeRange);
                this.columnCeCommissioneRate = new global::System.Data.DataColumn("CeCommissioneRate", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCeCommissioneRate);
                this.columnIecCode = new global::System.Data.DataColumn("IecCode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIecCode);
                this.columnEsi = new global::System.Data.DataColumn("Esi", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEsi);
                this.columnEProvIdentFund = new global::System.Data.DataColumn("EProvIdentFund", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEProvIdentFund);
                this.columnCeDivision = new global::System.Data.DataColumn("CeDivision", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCeDivision);
                this.columnDrugLicenceNumber = new global::System.Data.DataColumn("DrugLicenceNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceNumber);
                this.columnDrugLicenceExpiryDate = new global::System.Data.DataColumn("DrugLicenceExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceExpiryDate);
                this.columnBloodBankRegistrationNumber = new global::System.Data.DataColumn("BloodBankRegistrationNumber", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBloodBankRegistrationNumber);
                this.columnBloodBankRegistrationExpiryDate = new global::System.Data.DataColumn("BloodBankRegistrationExpiryDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBloodBankRegistrationExpiryDate);
                this.columnCreatedDateTime = new global::System.Data.DataColumn("CreatedDateTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCreatedDateTime);
                this.columnDrugLicenceNumberOne = new global::System.Data.DataColumn("DrugLicenceNumberOne", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceNumberOne);
                this.columnDrugLicenceExpiryDateOne = new global::System.Data.DataColumn("DrugLicenceExpiryDateOne", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceExpiryDateOne);
                this.columnDrugLicenceNumberTwo = new global::System.Data.DataColumn("DrugLicenceNumberTwo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceNumberTwo);
                this.columnDrugLicenceExpiryDateTwo = new global::System.Data.DataColumn("DrugLicenceExpiryDateTwo", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceExpiryDateTwo);
                this.columnDrugLicenceNumberThree = new global::System.Data.DataColumn("DrugLicenceNumberThree", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceNumberThree);
                this.columnDrugLicenceExpiryDateThree = new global::System.Data.DataColumn("DrugLicenceExpiryDateThree", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceExpiryDateThree);
                this.columnDrugLicenceNumberFour = new global::System.Data.DataColumn("DrugLicenceNumberFour", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceNumberFour);
                this.columnDrugLicenceExpiryDateFour = new global::System.Data.DataColumn("DrugLicenceExpiryDateFour", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceExpiryDateFour);
                this.columnDrugLicenceNumberFive = new global::System.Data.DataColumn("DrugLicenceNumberFive", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceNumberFive);
                this.columnDrugLicenceExpiryDateFive = new global::System.Data.DataColumn("DrugLicenceExpiryDateFive", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDrugLicenceExpiryDateFive);
                this.columnAccountYearStartDate = new global::System.Data.DataColumn("AccountYearStartDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAccountYearStartDate);
                this.columnTdsYearStartDate = new global::System.Data.DataColumn("TdsYearStartDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTdsYearStartDate);
                this.columnTdsCircle = new global::System.Data.DataColumn("TdsCircle", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTdsCircle);
                this.columnTdsAuthorisedSignatoryName = new global::System.Data.DataColumn("TdsAuthorisedSignatoryName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTdsAuthorisedSignatoryName);
                this.columnDesignation = new global::System.Data.DataColumn("Designation", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDesignation);
                this.columnTaxDepreciationMinimumMonths = new global::System.Data.DataColumn("TaxDepreciationMinimumMonths", typeof(byte), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTaxDepreciationMinimumMonths);
                this.columnTaxDepreciationMinimumPercentage = new global::System.Data.DataColumn("TaxDepreciationMinimumPercentage", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTaxDepreciationMinimumPercentage);
                this.columnCityState = new global::System.Data.DataColumn("CityState", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCityState);
                this.columnCountryZip = new global::System.Data.DataColumn("CountryZip", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCountryZip);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnId}, true));
                this.columnId.AllowDBNull = false;
                this.columnId.Unique = true;
                this.columnCode.AllowDBNull = false;
                this.columnCode.MaxLength = 20;
                this.columnTitle.AllowDBNull = false;
                this.columnTitle.MaxLength = 300;
                this.columnParentCompanyName.MaxLength = 300;
                this.columnStreetOne.MaxLength = 50;
                this.columnStreetTwo.MaxLength = 50;
                this.columnStreetThree.MaxLength = 50;
                this.columnStreetFour.MaxLength = 50;
                this.columnCityName.MaxLength = 100;
                this.columnStateName.MaxLength = 100;
                this.columnCountryName.MaxLength = 100;
                this.columnZipCode.MaxLength = 20;
                this.columnContactPerson.MaxLength = 300;
                this.columnPhoneNumberHome.MaxLength = 50;
                this.columnPhoneNumberOffice.MaxLength = 50;
                this.columnPhoneNumberMobile.MaxLength = 50;
                this.columnEmailPrimary.MaxLength = 300;
                this.columnEmailAlternative.MaxLength = 300;
                this.columnHomePage.MaxLength = 100;
                this.columnBankName.MaxLength = 300;
                this.columnBankAccountNumber.MaxLength = 30;
                this.columnRbiCode.MaxLength = 20;
                this.columnPaymentRoutingNumber.MaxLength = 30;
                this.columnSwiftCode.MaxLength = 20;
                this.columnBankStreetOne.MaxLength = 50;
                this.columnBankStreetTwo.MaxLength = 50;
                this.columnBankStreetThree.MaxLength = 50;
                this.columnBankStreetFour.MaxLength = 50;
                this.columnBankCityName.MaxLength = 100;
                this.columnBankStateName.MaxLength = 100;
                this.columnBankCountryName.MaxLength = 100;
                this.columnBankZipCode.MaxLength = 20;
                this.columnBankContactPerson.MaxLength = 300;
                this.columnBankPhoneNumberHome.MaxLength = 50;
                this.columnBankPhoneNumberOffice.MaxLength = 50;
                this.columnBankPhoneNumberMobile.MaxLength = 50;
                this.columnBankEmailPrimary.MaxLength = 300;
                this.columnBankEmailAlternative.MaxLength = 300;
                this.columnCustomsPermitNumber.MaxLength = 30;
                this.columnRegistrationNumber.MaxLength = 50;
                this.columnTinNumber.MaxLength = 50;
                this.columnExciseRegistrationNumber.MaxLength = 30;
                this.columnLstNumber.MaxLength = 50;
                this.columnCstNumber.MaxLength = 50;
                this.columnPanNumber.MaxLength = 50;
                this.columnLtegNumber.MaxLength = 50;
                this.columnEccNumber.MaxLength = 50;
                this.columnTanNumber.MaxLength = 50;
                this.columnCeRegdNumber.MaxLength = 50;
                this.columnCeRange.MaxLength = 50;
                this.columnIecCode.MaxLength = 50;
                this.columnEsi.MaxLength = 50;
                this.columnEProvIdentFund.MaxLength = 50;
                this.columnCeDivision.MaxLength = 50;
                this.columnDrugLicenceNumber.MaxLength = 50;
                this.columnBloodBankRegistrationNumber.MaxLength = 50;
                this.columnCreatedDateTime.AllowDBNull = false;
                this.columnDrugLicenceNumberOne.MaxLength = 50;
                this.columnDrugLicenceNumberTwo.MaxLength = 50;
                this.columnDrugLicenceNumberThree.MaxLength = 50;
                this.columnDrugLicenceNumberFour.MaxLength = 50;
                this.columnDrugLicenceNumberFive.MaxLength = 50;
                this.columnTdsCircle.MaxLength = 300;
                this.columnTdsAuthorisedSignatoryName.MaxLength = 300;
                this.columnDesignation.MaxLength = 100;
                this.columnCityState.ReadOnly = true;
                this.columnCityState.MaxLength = 201;
                this.columnCountryZip.ReadOnly = true;
                this.columnCountryZip.MaxLength = 121;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public pCompanyInformationGetRow NewpCompanyInformationGetRow() {
                return ((pCompanyInformationGetRow)(this.NewRow()));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new pCompanyInformationGetRow(builder);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(pCompanyInformationGetRow);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.pCompanyInformationGetRowChanged != null)) {
                    this.pCompanyInformationGetRowChanged(this, new pCompanyInformationGetRowChangeEvent(((pCompanyInformationGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.pCompanyInformationGetRowChanging != null)) {
                    this.pCompanyInformationGetRowChanging(this, new pCompanyInformationGetRowChangeEvent(((pCompanyInformationGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.pCompanyInformationGetRowDeleted != null)) {
                    this.pCompanyInformationGetRowDeleted(this, new pCompanyInformationGetRowChangeEvent(((pCompanyInformationGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.pCompanyInformationGetRowDeleting != null)) {
                    this.pCompanyInformationGetRowDeleting(this, new pCompanyInformationGetRowChangeEvent(((pCompanyInformationGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemovepCompanyInformationGetRow(pCompanyInformationGetRow row) {
                this.Rows.Remove(row);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
                global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                HeaderInfo ds = new HeaderInfo();
                global::System.Xml.Schema.XmlSchemaAny any1 = new global::System.Xml.Schema.XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                global::System.Xml.Schema.XmlSchemaAny any2 = new global::System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = "namespace";
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                global::System.Xml.Schema.XmlSchemaAttribute attribute2 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "pCompanyInformationGetDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
                if (xs.Contains(dsSchema.TargetNamespace)) {
                    global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                    global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                    try {
                        global::System.Xml.Schema.XmlSchema schema = null;
                        dsSchema.Write(s1);
                        for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                            schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                            s2.SetLength(0);
                            schema.Write(s2);
                            if ((s1.Length == s2.Length)) {
                                s1.Position = 0;
                                s2.Position = 0;
                                for (; ((s1.Position != s1.Length) 
                                            && (s1.ReadByte() == s2.ReadByte())); ) {
                                    ;
                                }
                                if ((s1.Position == s1.Length)) {
                                    return type;
                                }
                            }
                        }
                    }
                    finally {
                        if ((s1 != null)) {
                            s1.Close();
                        }
                        if ((s2 != null)) {
                            s2.Close();
                        }
                    }
                }
                xs.Add(dsSchema);
                return type;
            }
        }
        
        public partial class pCompanyInformationGetRow : DataRow {
            
            private pCompanyInformationGetDataTable tablepCompanyInformationGet;
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal pCompanyInformationGetRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tablepCompanyInformationGet = ((pCompanyInformationGetDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public short Id {
                get {
                    return ((short)(this[this.tablepCompanyInformationGet.IdColumn]));
                }
                set {
                    this[this.tablepCompanyInformationGet.IdColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string Code {
                get {
                    return ((string)(this[this.tablepCompanyInformationGet.CodeColumn]));
                }
                set {
                    this[this.tablepCompanyInformationGet.CodeColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string Title {
                get {
                    return ((string)(this[this.tablepCompanyInformationGet.TitleColumn]));
                }
                set {
                    this[this.tablepCompanyInformationGet.TitleColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string ParentCompanyName {
                get {
                    try {
                        return ((string)(this[this.tablepCompanyInformationGet.ParentCompanyNameColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'ParentCompanyName\' in table \'pCompanyInformationGet\' is DB" +
                                "Null.", e);
                    }
                }
                set {
                    this[this.tablepCompanyInformationGet.ParentCompanyNameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string StreetOne {
                get {
                    try {
                        return ((string)(this[this.tablepCompanyInformationGet.StreetOneColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'StreetOne\' in table \'pCompanyInformationGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepCompanyInformationGet.StreetOneColumn] = value;
                }
            }
        }
    }
}
