// The parts of the typed DataSet HeaderInfo that its pieces use and none of them holds (fields, constructors, row class).
namespace LordeFen.Report.ReportDatasets.Common {
    public partial class HeaderInfo {
        /// <summary>
        /// Typed reference to the company-information table. The constructor assigns it and Clone
        /// re-points it at the copy's own table, so it is null only when a cloned DataSet has no
        /// table named pCompanyInformationGet.
        /// </summary>
        private pCompanyInformationGetDataTable tablepCompanyInformationGet;
        /// <summary>
        /// Gives callers the typed table without casting base.Tables["pCompanyInformationGet"].
        /// After construction, both expressions refer to the same object.
        /// </summary>
        public pCompanyInformationGetDataTable pCompanyInformationGet { get { return this.tablepCompanyInformationGet; } }
        /// <summary>
        /// Builds the DataSet with one table. There is no base(name) call, so DataSetName starts at
        /// DataSet's default and is overwritten inside the init block.
        /// </summary>
        public HeaderInfo() {
            // BeginInit and EndInit bracket the setup as batched initialization through
            // ISupportInitialize. Each BeginInit needs its matching EndInit, or the DataSet
            // remains marked as initializing.
            this.BeginInit();
            // DataSet XML output such as GetXml and WriteXml uses DataSetName as the root element
            // name.
            this.DataSetName = "HeaderInfo";
            // The table's public constructor sets TableName to pCompanyInformationGet, which is
            // the key Clone later uses to find the table again.
            this.tablepCompanyInformationGet = new pCompanyInformationGetDataTable();
            // Adding the table registers it with the DataSet, which sets its DataSet property and
            // makes Tables["pCompanyInformationGet"] return this same instance.
            base.Tables.Add(this.tablepCompanyInformationGet);
            // The table is added before EndInit, so initialization completes with the table
            // already present.
            this.EndInit();
        }
        /// <summary>
        /// DataSet.Clone copies structure without rows and creates the copy as the same runtime
        /// type, which is why the cast to HeaderInfo holds. The copied table comes from the table
        /// type's CreateInstance override, so the second cast also holds. The field is re-read from
        /// the copy's Tables so the typed property on the copy returns the copy's own table, and
        /// InitVars then binds the column fields to that table's columns. If no table of that name
        /// exists, the field stays null, InitVars is skipped, and pCompanyInformationGet on the
        /// copy returns null.
        /// </summary>
        public override global::System.Data.DataSet Clone() { HeaderInfo cln = ((HeaderInfo)(base.Clone())); cln.tablepCompanyInformationGet = ((pCompanyInformationGetDataTable)(cln.Tables["pCompanyInformationGet"])); if (cln.tablepCompanyInformationGet != null) cln.tablepCompanyInformationGet.InitVars(); return cln; }
        public partial class pCompanyInformationGetDataTable {
            /// <summary>
            /// Cached references to the table's columns, one per column name. InitVars fills them
            /// by name lookup, so a field whose column is absent stays null; for example, a schema
            /// without TinNumber leaves columnTinNumber null.
            /// </summary>
            private global::System.Data.DataColumn columnId;
            private global::System.Data.DataColumn columnCode;
            private global::System.Data.DataColumn columnTitle;
            private global::System.Data.DataColumn columnParentCompanyName;
            private global::System.Data.DataColumn columnStreetOne;
            private global::System.Data.DataColumn columnStreetTwo;
            private global::System.Data.DataColumn columnStreetThree;
            private global::System.Data.DataColumn columnStreetFour;
            private global::System.Data.DataColumn columnCityName;
            private global::System.Data.DataColumn columnStateName;
            private global::System.Data.DataColumn columnCountryName;
            private global::System.Data.DataColumn columnZipCode;
            private global::System.Data.DataColumn columnContactPerson;
            private global::System.Data.DataColumn columnPhoneNumberHome;
            private global::System.Data.DataColumn columnPhoneNumberOffice;
            private global::System.Data.DataColumn columnPhoneNumberMobile;
            private global::System.Data.DataColumn columnEmailPrimary;
            private global::System.Data.DataColumn columnEmailAlternative;
            private global::System.Data.DataColumn columnHomePage;
            private global::System.Data.DataColumn columnBaseCalendarId;
            private global::System.Data.DataColumn columnBankName;
            private global::System.Data.DataColumn columnBankAccountNumber;
            private global::System.Data.DataColumn columnBankGlAccountNumber;
            private global::System.Data.DataColumn columnRbiCode;
            private global::System.Data.DataColumn columnPaymentRoutingNumber;
            private global::System.Data.DataColumn columnSwiftCode;
            private global::System.Data.DataColumn columnBankStreetOne;
            private global::System.Data.DataColumn columnBankStreetTwo;
            private global::System.Data.DataColumn columnBankStreetThree;
            private global::System.Data.DataColumn columnBankStreetFour;
            private global::System.Data.DataColumn columnBankCityName;
            private global::System.Data.DataColumn columnBankStateName;
            private global::System.Data.DataColumn columnBankCountryName;
            private global::System.Data.DataColumn columnBankZipCode;
            private global::System.Data.DataColumn columnBankContactPerson;
            private global::System.Data.DataColumn columnBankPhoneNumberHome;
            private global::System.Data.DataColumn columnBankPhoneNumberOffice;
            private global::System.Data.DataColumn columnBankPhoneNumberMobile;
            private global::System.Data.DataColumn columnBankEmailPrimary;
            private global::System.Data.DataColumn columnBankEmailAlternative;
            private global::System.Data.DataColumn columnCustomsPermitNumber;
            private global::System.Data.DataColumn columnCustomsPermitDate;
            private global::System.Data.DataColumn columnRegistrationNumber;
            private global::System.Data.DataColumn columnRegistrationExpiryDate;
            private global::System.Data.DataColumn columnTinNumber;
            private global::System.Data.DataColumn columnTinExpiryDate;
            private global::System.Data.DataColumn columnExciseRegistrationNumber;
            /// <summary>
            /// The field and the column name looked up for it both use the spelling Exicse. The
            /// string in InitVars must match the column's ColumnName for this field to be non-null.
            /// </summary>
            private global::System.Data.DataColumn columnExicseExpiryDate;
            private global::System.Data.DataColumn columnLstNumber;
            private global::System.Data.DataColumn columnLstExpiryDate;
            private global::System.Data.DataColumn columnCstNumber;
            private global::System.Data.DataColumn columnCstExpiryDate;
            private global::System.Data.DataColumn columnPanNumber;
            private global::System.Data.DataColumn columnLtegNumber;
            private global::System.Data.DataColumn columnEccNumber;
            private global::System.Data.DataColumn columnTanNumber;
            private global::System.Data.DataColumn columnCeRegdNumber;
            private global::System.Data.DataColumn columnCeRange;
            private global::System.Data.DataColumn columnCeCommissioneRate;
            private global::System.Data.DataColumn columnIecCode;
            private global::System.Data.DataColumn columnEsi;
            private global::System.Data.DataColumn columnEProvIdentFund;
            private global::System.Data.DataColumn columnCeDivision;
            private global::System.Data.DataColumn columnDrugLicenceNumber;
            private global::System.Data.DataColumn columnDrugLicenceExpiryDate;
            private global::System.Data.DataColumn columnBloodBankRegistrationNumber;
            private global::System.Data.DataColumn columnBloodBankRegistrationExpiryDate;
            private global::System.Data.DataColumn columnCreatedDateTime;
            private global::System.Data.DataColumn columnDrugLicenceNumberOne;
            private global::System.Data.DataColumn columnDrugLicenceExpiryDateOne;
            private global::System.Data.DataColumn columnDrugLicenceNumberTwo;
            private global::System.Data.DataColumn columnDrugLicenceExpiryDateTwo;
            private global::System.Data.DataColumn columnDrugLicenceNumberThree;
            private global::System.Data.DataColumn columnDrugLicenceExpiryDateThree;
            private global::System.Data.DataColumn columnDrugLicenceNumberFour;
            private global::System.Data.DataColumn columnDrugLicenceExpiryDateFour;
            private global::System.Data.DataColumn columnDrugLicenceNumberFive;
            private global::System.Data.DataColumn columnDrugLicenceExpiryDateFive;
            private global::System.Data.DataColumn columnAccountYearStartDate;
            private global::System.Data.DataColumn columnTdsYearStartDate;
            private global::System.Data.DataColumn columnTdsCircle;
            private global::System.Data.DataColumn columnTdsAuthorisedSignatoryName;
            private global::System.Data.DataColumn columnDesignation;
            private global::System.Data.DataColumn columnTaxDepreciationMinimumMonths;
            private global::System.Data.DataColumn columnTaxDepreciationMinimumPercentage;
            private global::System.Data.DataColumn columnCityState;
            private global::System.Data.DataColumn columnCountryZip;
            /// <summary>
            /// Each accessor returns its cached field unchanged. For example, after the internal
            /// table-copy constructor, IdColumn returns null because that constructor creates no
            /// columns before binding.
            /// </summary>
            public global::System.Data.DataColumn IdColumn { get { return this.columnId; } }
            public global::System.Data.DataColumn CodeColumn { get { return this.columnCode; } }
            public global::System.Data.DataColumn TitleColumn { get { return this.columnTitle; } }
            public global::System.Data.DataColumn ParentCompanyNameColumn { get { return this.columnParentCompanyName; } }
            public global::System.Data.DataColumn StreetOneColumn { get { return this.columnStreetOne; } }
            /// <summary>
            /// TableName is set before BeginInit, so the table already carries the name that the
            /// DataSet constructor and Clone look for. InitClass runs inside the BeginInit/EndInit
            /// pair, and CreateInstance calls this constructor, so each table DataTable creates of
            /// this type gets the same name and setup.
            /// </summary>
            public pCompanyInformationGetDataTable() { this.TableName = "pCompanyInformationGet"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            /// <summary>
            /// Takes only the given table's TableName and copies none of its columns, rows or other
            /// settings. Because this new table has no columns when InitVars runs, every column
            /// field ends up null.
            /// </summary>
            internal pCompanyInformationGetDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
            /// <summary>
            /// Rebinds every cached column field to this table's current columns by name. It must
            /// run after the columns exist and again after anything replaces them, as both Clone
            /// overrides do. DataColumnCollection's string indexer returns null for an unknown name
            /// instead of throwing, and falls back to a case-insensitive match when no exact-case
            /// name exists and only one column fits.
            /// </summary>
            internal void InitVars() {
                // For example, a table holding only Id, Code and Title columns leaves
                // columnParentCompanyName and every later field null after this call.
                this.columnId = base.Columns["Id"];
                this.columnCode = base.Columns["Code"];
                this.columnTitle = base.Columns["Title"];
                this.columnParentCompanyName = base.Columns["ParentCompanyName"];
                this.columnStreetOne = base.Columns["StreetOne"];
                this.columnStreetTwo = base.Columns["StreetTwo"];
                this.columnStreetThree = base.Columns["StreetThree"];
                this.columnStreetFour = base.Columns["StreetFour"];
                this.columnCityName = base.Columns["CityName"];
                this.columnStateName = base.Columns["StateName"];
                this.columnCountryName = base.Columns["CountryName"];
                this.columnZipCode = base.Columns["ZipCode"];
                this.columnContactPerson = base.Columns["ContactPerson"];
                this.columnPhoneNumberHome = base.Columns["PhoneNumberHome"];
                this.columnPhoneNumberOffice = base.Columns["PhoneNumberOffice"];
                this.columnPhoneNumberMobile = base.Columns["PhoneNumberMobile"];
                this.columnEmailPrimary = base.Columns["EmailPrimary"];
                this.columnEmailAlternative = base.Columns["EmailAlternative"];
                this.columnHomePage = base.Columns["HomePage"];
                this.columnBaseCalendarId = base.Columns["BaseCalendarId"];
                this.columnBankName = base.Columns["BankName"];
                this.columnBankAccountNumber = base.Columns["BankAccountNumber"];
                this.columnBankGlAccountNumber = base.Columns["BankGlAccountNumber"];
                this.columnRbiCode = base.Columns["RbiCode"];
                this.columnPaymentRoutingNumber = base.Columns["PaymentRoutingNumber"];
                this.columnSwiftCode = base.Columns["SwiftCode"];
                this.columnBankStreetOne = base.Columns["BankStreetOne"];
                this.columnBankStreetTwo = base.Columns["BankStreetTwo"];
                this.columnBankStreetThree = base.Columns["BankStreetThree"];
                this.columnBankStreetFour = base.Columns["BankStreetFour"];
                this.columnBankCityName = base.Columns["BankCityName"];
                this.columnBankStateName = base.Columns["BankStateName"];
                this.columnBankCountryName = base.Columns["BankCountryName"];
                this.columnBankZipCode = base.Columns["BankZipCode"];
                this.columnBankContactPerson = base.Columns["BankContactPerson"];
                this.columnBankPhoneNumberHome = base.Columns["BankPhoneNumberHome"];
                this.columnBankPhoneNumberOffice = base.Columns["BankPhoneNumberOffice"];
                this.columnBankPhoneNumberMobile = base.Columns["BankPhoneNumberMobile"];
                this.columnBankEmailPrimary = base.Columns["BankEmailPrimary"];
                this.columnBankEmailAlternative = base.Columns["BankEmailAlternative"];
                this.columnCustomsPermitNumber = base.Columns["CustomsPermitNumber"];
                this.columnCustomsPermitDate = base.Columns["CustomsPermitDate"];
                this.columnRegistrationNumber = base.Columns["RegistrationNumber"];
                this.columnRegistrationExpiryDate = base.Columns["RegistrationExpiryDate"];
                this.columnTinNumber = base.Columns["TinNumber"];
                this.columnTinExpiryDate = base.Columns["TinExpiryDate"];
                this.columnExciseRegistrationNumber = base.Columns["ExciseRegistrationNumber"];
                this.columnExicseExpiryDate = base.Columns["ExicseExpiryDate"];
                this.columnLstNumber = base.Columns["LstNumber"];
                this.columnLstExpiryDate = base.Columns["LstExpiryDate"];
                this.columnCstNumber = base.Columns["CstNumber"];
                this.columnCstExpiryDate = base.Columns["CstExpiryDate"];
                this.columnPanNumber = base.Columns["PanNumber"];
                this.columnLtegNumber = base.Columns["LtegNumber"];
                this.columnEccNumber = base.Columns["EccNumber"];
                this.columnTanNumber = base.Columns["TanNumber"];
                this.columnCeRegdNumber = base.Columns["CeRegdNumber"];
                this.columnCeRange = base.Columns["CeRange"];
                this.columnCeCommissioneRate = base.Columns["CeCommissioneRate"];
                this.columnIecCode = base.Columns["IecCode"];
                this.columnEsi = base.Columns["Esi"];
                this.columnEProvIdentFund = base.Columns["EProvIdentFund"];
                this.columnCeDivision = base.Columns["CeDivision"];
                this.columnDrugLicenceNumber = base.Columns["DrugLicenceNumber"];
                this.columnDrugLicenceExpiryDate = base.Columns["DrugLicenceExpiryDate"];
                this.columnBloodBankRegistrationNumber = base.Columns["BloodBankRegistrationNumber"];
                this.columnBloodBankRegistrationExpiryDate = base.Columns["BloodBankRegistrationExpiryDate"];
                this.columnCreatedDateTime = base.Columns["CreatedDateTime"];
                this.columnDrugLicenceNumberOne = base.Columns["DrugLicenceNumberOne"];
                this.columnDrugLicenceExpiryDateOne = base.Columns["DrugLicenceExpiryDateOne"];
                this.columnDrugLicenceNumberTwo = base.Columns["DrugLicenceNumberTwo"];
                this.columnDrugLicenceExpiryDateTwo = base.Columns["DrugLicenceExpiryDateTwo"];
                this.columnDrugLicenceNumberThree = base.Columns["DrugLicenceNumberThree"];
                this.columnDrugLicenceExpiryDateThree = base.Columns["DrugLicenceExpiryDateThree"];
                this.columnDrugLicenceNumberFour = base.Columns["DrugLicenceNumberFour"];
                this.columnDrugLicenceExpiryDateFour = base.Columns["DrugLicenceExpiryDateFour"];
                this.columnDrugLicenceNumberFive = base.Columns["DrugLicenceNumberFive"];
                this.columnDrugLicenceExpiryDateFive = base.Columns["DrugLicenceExpiryDateFive"];
                this.columnAccountYearStartDate = base.Columns["AccountYearStartDate"];
                this.columnTdsYearStartDate = base.Columns["TdsYearStartDate"];
                this.columnTdsCircle = base.Columns["TdsCircle"];
                this.columnTdsAuthorisedSignatoryName = base.Columns["TdsAuthorisedSignatoryName"];
                this.columnDesignation = base.Columns["Designation"];
                this.columnTaxDepreciationMinimumMonths = base.Columns["TaxDepreciationMinimumMonths"];
                this.columnTaxDepreciationMinimumPercentage = base.Columns["TaxDepreciationMinimumPercentage"];
                // CityState and CountryZip follow the same rule as the lookups above: each is null
                // when the table has no column of that name.
                this.columnCityState = base.Columns["CityState"];
                this.columnCountryZip = base.Columns["CountryZip"];
            }
            /// <summary>
            /// Field-like events can be raised only from inside this class, so subscribing has no
            /// effect unless code in the class invokes them. DataTable's own RowChanging,
            /// RowChanged, RowDeleting and RowDeleted events are separate from these.
            /// </summary>
            public event pCompanyInformationGetRowChangeEventHandler pCompanyInformationGetRowChanging;
            public event pCompanyInformationGetRowChangeEventHandler pCompanyInformationGetRowChanged;
            public event pCompanyInformationGetRowChangeEventHandler pCompanyInformationGetRowDeleting;
            public event pCompanyInformationGetRowChangeEventHandler pCompanyInformationGetRowDeleted;
            /// <summary>
            /// DataTable calls CreateInstance when it needs a new table of its own type, as in
            /// Clone and Copy. Returning the typed class is what lets the casts in both Clone
            /// overrides succeed.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() { return new pCompanyInformationGetDataTable(); }
            /// <summary>
            /// base.Clone copies the schema without rows. InitVars then binds the copy's column
            /// fields to the copy's own columns; without this call they would not be tied to the
            /// copied columns.
            /// </summary>
            public override global::System.Data.DataTable Clone() { pCompanyInformationGetDataTable cln = ((pCompanyInformationGetDataTable)(base.Clone())); cln.InitVars(); return cln; }
        }
        /// <summary>
        /// Handler signature for the four typed row events: the sender plus a
        /// pCompanyInformationGetRowChangeEvent carrying the row and the DataRowAction.
        /// </summary>
        public delegate void pCompanyInformationGetRowChangeEventHandler(object sender, pCompanyInformationGetRowChangeEvent e);
        /// <summary>
        /// Event data for the typed row events. The private setters fix Row and Action at
        /// construction, so handlers can read them but not replace them.
        /// </summary>
        public class pCompanyInformationGetRowChangeEvent : global::System.EventArgs {
            /// <summary>
            /// Stores both arguments exactly as given. A null row stays null, and Action keeps
            /// whatever DataRowAction was passed, such as Change or Delete.
            /// </summary>
            public pCompanyInformationGetRowChangeEvent(pCompanyInformationGetRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pCompanyInformationGetRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
