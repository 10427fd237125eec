#pragma warning disable 1591

namespace LordeFen.Report.Datasets.ClinicalInformation.Examination.HealthCardFullTableAdapters {
    
    
    /// <summary>
    /// Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class pRptFullHealthCardGetTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Built on the first read of Adapter by InitAdapter. It holds the column mapping, and
        /// before each query it receives the shared procedure command as its SelectCommand.
        /// InitAdapter assigns it no insert, update or delete command.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        
        /// <summary>
        /// Built on the first read of Connection from the configuration file, or replaced through
        /// the Connection setter, which also repoints the commands at the new value.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        
        /// <summary>
        /// Stays null unless the Transaction setter is used. Only that setter copies the value onto
        /// the commands, so assigning this field directly would leave the commands on their
        /// previous transaction.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;

        /// <summary>
        /// Holds exactly one command, the stored procedure call, at index 0. Fill and GetData both
        /// run that same instance, so parameter values written by one call stay on it until the
        /// next call overwrites them.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;

        /// <summary>
        /// Read only by Fill. GetData always starts from a fresh table, so this flag has no effect
        /// on it.
        /// </summary>
        private bool _clearBeforeFill;

        /// <summary>
        /// Nothing is built or opened here. The adapter, connection and command are created lazily
        /// on first use, so constructing the component makes no database contact and does not read
        /// the configuration file.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public pRptFullHealthCardGetTableAdapter() {
            // Defaults to clearing. A repeated Fill on the same table then replaces its rows
            // instead of adding the new result after the old one.
            this.ClearBeforeFill = true;
        }

        /// <summary>
        /// Exposed to derived and same-assembly code, which can add commands to the adapter. The
        /// Connection and Transaction setters also propagate to any insert, update or delete
        /// command set that way.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter {
            // The first read builds the adapter. Every later read returns the same instance, so
            // the mapping and the last assigned SelectCommand persist across calls.
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection {
            // Creates the connection from configuration only when none exists yet. Creating it
            // does not open it, and nothing in this class opens it directly.
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            // Replaces the connection used by every command the component knows about. Reading
            // Adapter and CommandCollection below may build them, so this setter can also serve as
            // the first use of the component.
            set {
                // Stored before the loops below. If reading CommandCollection triggers
                // InitCommandCollection, that method reads this value through the Connection
                // getter instead of making a second connection from configuration.
                this._connection = value;
                // InitAdapter sets none of the insert, delete or update commands, so these three
                // branches act only if other code has assigned them.
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // Repoints the stored procedure command as well. Fill and GetData run through this
                // array, so without this loop a replaced connection would not be used for queries.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction {
            // Returns the value last assigned through the setter, or null if none was assigned.
            get {
                return this._transaction;
            }
            // Copies the transaction to the procedure command and to any modification commands
            // present. A SqlCommand refuses to execute when its Transaction belongs to a different
            // connection than its own, so the transaction's connection should be set through
            // Connection as well. Assigning null detaches every command again.
            set {
                this._transaction = value;
                // The loop has no null check on elements because the array is built with its one
                // command already in place.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // Adapter is never null at this point because its getter builds it on demand, so
                // each condition reduces to whether that command exists.
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null))) {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.InsertCommand != null))) {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.UpdateCommand != null))) {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }
        
        /// <summary>
        /// Get the collection of commands used to query the database.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection {
            // The first read triggers InitCommandCollection, which in turn reads Connection. The
            // first Fill or GetData call therefore builds the adapter, the command array and the
            // connection in that chain.
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        /// <summary>
        /// Get or set value indicating if the DataTable will be cleared before a fill operation.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            // A plain flag with no validation. A change affects only Fill calls made after it.
            set {
                this._clearBeforeFill = value;
            }
        }

        /// <summary>
        /// Builds the adapter with one mapping, from the unnamed first result set to the typed
        /// table. Fill and GetData then route the procedure's columns into the table's columns by
        /// name.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            // The new adapter has no commands. Its SelectCommand is assigned on each call by Fill
            // and GetData rather than here.
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            // Each of the 76 source columns below maps to a destination column of exactly the same
            // name, so the mapping routes names without renaming any of them.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // SqlDataAdapter names the first result set "Table" when loading, so this source name
            // is what attaches the mapping to the procedure's output.
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "pRptFullHealthCardGet";
            // The adapter keeps its default missing-mapping and missing-schema behaviour, which
            // passes unmapped columns through and adds them. A column the procedure renames or
            // adds would therefore appear as a new column instead of filling a typed one. Keep
            // this list in step with the procedure's result columns.
            tableMapping.ColumnMappings.Add("ExaminationId", "ExaminationId");
            tableMapping.ColumnMappings.Add("ExaminationIdText", "ExaminationIdText");
            tableMapping.ColumnMappings.Add("Code", "Code");
            tableMapping.ColumnMappings.Add("EmployeeName", "EmployeeName");
            tableMapping.ColumnMappings.Add("ExaminationDate", "ExaminationDate");
            tableMapping.ColumnMappings.Add("ExDate", "ExDate");
            tableMapping.ColumnMappings.Add("EmployeeType", "EmployeeType");
            tableMapping.ColumnMappings.Add("MainTypeId", "MainTypeId");
            tableMapping.ColumnMappings.Add("RoundName", "RoundName");
            tableMapping.ColumnMappings.Add("Department", "Department");
            tableMapping.ColumnMappings.Add("Designation", "Designation");
            tableMapping.ColumnMappings.Add("BloodGroup", "BloodGroup");
            tableMapping.ColumnMappings.Add("Age", "Age");
            tableMapping.ColumnMappings.Add("Height", "Height");
            tableMapping.ColumnMappings.Add("Weight", "Weight");
            tableMapping.ColumnMappings.Add("BMI", "BMI");
            tableMapping.ColumnMappings.Add("IdentificationMark", "IdentificationMark");
            tableMapping.ColumnMappings.Add("Gender", "Gender");
            // Suffixed names such as RoundName1 and Code1 are entries of their own, mapped
            // separately from RoundName and Code. Each of them must stay a distinct result column
            // for both to be filled.
            tableMapping.ColumnMappings.Add("RoundName1", "RoundName1");
            tableMapping.ColumnMappings.Add("DiagnosisRemark", "DiagnosisRemark");
            tableMapping.ColumnMappings.Add("RecommendationEnglish", "RecommendationEnglish");
            tableMapping.ColumnMappings.Add("Disease", "Disease");
            tableMapping.ColumnMappings.Add("History", "History");
            tableMapping.ColumnMappings.Add("Allergy", "Allergy");
            tableMapping.ColumnMappings.Add("FamilyHistory", "FamilyHistory");
            tableMapping.ColumnMappings.Add("Habit", "Habit");
            tableMapping.ColumnMappings.Add("DateOfBirth", "DateOfBirth");
            tableMapping.ColumnMappings.Add("BloodPressureSystolic", "BloodPressureSystolic");
            tableMapping.ColumnMappings.Add("BloodPressureDiastolic", "BloodPressureDiastolic");
            tableMapping.ColumnMappings.Add("Pulse", "Pulse");
            tableMapping.ColumnMappings.Add("Respiration", "Respiration");
            tableMapping.ColumnMappings.Add("Temperature", "Temperature");
            tableMapping.ColumnMappings.Add("Remark", "Remark");
            tableMapping.ColumnMappings.Add("Code1", "Code1");
            tableMapping.ColumnMappings.Add("Title", "Title");
            tableMapping.ColumnMappings.Add("ParentCompanyName", "ParentCompanyName");
            tableMapping.ColumnMappings.Add("FirstLine", "FirstLine");
            tableMapping.ColumnMappings.Add("FourthLine", "FourthLine");
            tableMapping.ColumnMappings.Add("StreetOne", "StreetOne");
            tableMapping.ColumnMappings.Add("StreetTwo", "StreetTwo");
            tableMapping.ColumnMappings.Add("StreetThree", "StreetThree");
            tableMapping.ColumnMappings.Add("StreetFour", "StreetFour");
            tableMapping.ColumnMappings.Add("CityName", "CityName");
            tableMapping.ColumnMappings.Add("StateName", "StateName");
            tableMapping.ColumnMappings.Add("ReportTitle", "ReportTitle");
            tableMapping.ColumnMappings.Add("Logo", "Logo");
            tableMapping.ColumnMappings.Add("CompanyTitle", "CompanyTitle");
            tableMapping.ColumnMappings.Add("CompanyAddressOne", "CompanyAddressOne");
            tableMapping.ColumnMappings.Add("CompanyAddressTwo", "CompanyAddressTwo");
            tableMapping.ColumnMappings.Add("CompanyAddressThree", "CompanyAddressThree");
            tableMapping.ColumnMappings.Add("CompanyCityName", "CompanyCityName");
            tableMapping.ColumnMappings.Add("CompanyStateNAme", "CompanyStateNAme");
            tableMapping.ColumnMappings.Add("CompanyCountryName", "CompanyCountryName");
            tableMapping.ColumnMappings.Add("CompanyZipCode", "CompanyZipCode");
            tableMapping.ColumnMappings.Add("SmallAddress1", "SmallAddress1");
            tableMapping.ColumnMappings.Add("SmallAddress2", "SmallAddress2");
            tableMapping.ColumnMappings.Add("CompanyPhoneNo", "CompanyPhoneNo");
            tableMapping.ColumnMappings.Add("FVCObserved", "FVCObserved");
            tableMapping.ColumnMappings.Add("FEV1Observed", "FEV1Observed");
            tableMapping.ColumnMappings.Add("MVVObserved", "MVVObserved");
            tableMapping.ColumnMappings.Add("PFRObserved", "PFRObserved");
            tableMapping.ColumnMappings.Add("SurgeryRemark", "SurgeryRemark");
            tableMapping.ColumnMappings.Add("Location", "Location");
            tableMapping.ColumnMappings.Add("AcRightDB", "AcRightDB");
            tableMapping.ColumnMappings.Add("AcLeftDB", "AcLeftDB");
            tableMapping.ColumnMappings.Add("LeftResult", "LeftResult");
            tableMapping.ColumnMappings.Add("RightResult", "RightResult");
            tableMapping.ColumnMappings.Add("EmployeeCompanyTitle", "EmployeeCompanyTitle");
            tableMapping.ColumnMappings.Add("TodayDate", "TodayDate");
            tableMapping.ColumnMappings.Add("FitUnfitStatus", "FitUnfitStatus");
            tableMapping.ColumnMappings.Add("DoctorSignature", "DoctorSignature");
            tableMapping.ColumnMappings.Add("OrgId", "OrgId");
            // This column and the @rConfigration_Audio parameter are wired independently. The
            // mapping only carries values returned by the procedure, and the parameter only
            // carries the value passed in by the caller.
            tableMapping.ColumnMappings.Add("Configration_Audio", "Configration_Audio");
            tableMapping.ColumnMappings.Add("Contractor", "Contractor");
            tableMapping.ColumnMappings.Add("LeftResultRemark", "LeftResultRemark");
            tableMapping.ColumnMappings.Add("RightResultRemark", "RightResultRemark");
            // Adding the mapping to the adapter is what makes it take effect. No code in this
            // class removes or changes it afterwards.
            this._adapter.TableMappings.Add(tableMapping);
        }

        /// <summary>
        /// Reads the named connection string from the application configuration each time a
        /// connection is built. ConfigurationManager returns null for a missing entry, so a missing
        /// name surfaces here as a NullReferenceException on first database use rather than at
        /// startup.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // The connection is created closed. SqlDataAdapter.Fill opens a closed connection for
            // the duration of the query and closes it afterwards.
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            this._connection.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["LordeFenConnectionString1"].ConnectionString;
        }

        /// <summary>
        /// Builds the one command and its 34 parameters in the fixed order that Fill and GetData
        /// rely on. Slot 0 is the return value, and slots 1 to 33 follow the methods' argument
        /// order. Inserting, removing or reordering a parameter here shifts every later index, and
        /// the methods would then write values into the wrong slots.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array has size 1. The Connection and Transaction setters loop over the whole
            // array, so a second command added here would be kept on the same connection and
            // transaction automatically.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
            // No CommandTimeout is set, so the SqlClient default timeout applies to every Fill and
            // GetData call.
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            // Reading Connection here builds it from configuration if the setter has not already
            // supplied one.
            this._commandCollection[0].Connection = this.Connection;
            // With CommandType.StoredProcedure, SqlClient sends parameters by name. Their names
            // must therefore match the procedure's declaration, while their order in this
            // collection matters only to the index-based code in Fill and GetData.
            this._commandCollection[0].CommandText = "sExamination.pRptFullHealthCardGet";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.StoredProcedure;
            // Each parameter sets DbType and then SqlDbType. The later SqlDbType assignment is the
            // one the provider uses, and the two values are chosen to agree.
            global::Microsoft.Data.SqlClient.SqlParameter param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@RETURN_VALUE";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            // The return slot. SqlClient fills its Value only after the result reader closes, and
            // neither Fill nor GetData reads it or passes it back to the caller.
            param.Direction = global::System.Data.ParameterDirection.ReturnValue;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            // The same local variable is reused for each new parameter object. Every Add happens
            // before the variable is reassigned, so each slot holds its own instance.
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            // SmallInt with size 2, matching the Nullable<short> argument that Fill and GetData
            // accept for this slot.
            param.ParameterName = "@rReportId";
            param.DbType = global::System.Data.DbType.Int16;
            param.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            param.Size = 2;
            // IsNullable does not control what is sent. SQL NULL goes to the server because Fill
            // and GetData assign DBNull.Value when an argument has no value.
            param.IsNullable = true;
            // No SourceColumn is set because these are filter inputs written by hand before each
            // query, not values read from a DataRow during an update.
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rStoreLocationId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rLocationId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rExaminationTypeId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rRoundId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rFunctionId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rDepartmentGroupId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rDepartmentId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rGradeId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rDesignationId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rJobTitleId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rEmployeeTypeId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rCompanyId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rContractorId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rStatusId";
            // SmallInt again, like the report parameter, so the matching argument in Fill and
            // GetData is a Nullable<short>.
            param.DbType = global::System.Data.DbType.Int16;
            param.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            param.Size = 2;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            // TinyInt holds 0 to 255, matching the Nullable<byte> argument in Fill and GetData.
            param.ParameterName = "@rGenderId";
            param.DbType = global::System.Data.DbType.Byte;
            param.SqlDbType = global::System.Data.SqlDbType.TinyInt;
            param.Size = 1;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            // The lower and upper age bounds travel as two independent parameters. The C# side
            // applies no ordering between them.
            param.ParameterName = "@rAgeFrom";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rAgeTo";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            // The Date type carries no time of day, and size 3 is that type's storage length. The
            // matching argument is a full DateTime, of which only the date is meaningful to this
            // parameter.
            param.ParameterName = "@rFromDate";
            param.DbType = global::System.Data.DbType.Date;
            param.SqlDbType = global::System.Data.SqlDbType.Date;
            param.Size = 3;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rToDate";
            param.DbType = global::System.Data.DbType.Date;
            param.SqlDbType = global::System.Data.SqlDbType.Date;
            param.Size = 3;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rOrgId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            // No DbType line appears here, because setting SqlDbType.NVarChar also sets DbType to
            // String. Size 50 is the maximum length transmitted, so a longer string is cut to 50
            // characters before it reaches the server.
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rEmployeeCode";
            param.SqlDbType = global::System.Data.SqlDbType.NVarChar;
            param.Size = 50;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            // The argument for this parameter is a string, not a number like the other
            // identifiers, so its content is passed through as text.
            param.ParameterName = "@rEmployeeId";
            param.SqlDbType = global::System.Data.SqlDbType.NVarChar;
            // The size is int.MaxValue, so unlike the 50-character code parameter, this one
            // imposes no practical limit on the string passed in.
            param.Size = 2147483647;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rEmployeeGroupId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rEmployeeSubTypeId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rEmployeeTypeGroupId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rSectorId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rVerticalId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rCompanyGroupId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rMedicalAgencyId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rTargetGroupId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rProcessTypeId";
            param.DbType = global::System.Data.DbType.Int32;
            param.SqlDbType = global::System.Data.SqlDbType.Int;
            param.Size = 4;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
            // The last slot, index 33. It is Bit with a Nullable<bool> argument, where null sends
            // SQL NULL rather than false.
            param = new global::Microsoft.Data.SqlClient.SqlParameter();
            param.ParameterName = "@rConfigration_Audio";
            param.DbType = global::System.Data.DbType.Boolean;
            param.SqlDbType = global::System.Data.SqlDbType.Bit;
            param.Size = 1;
            param.IsNullable = true;
            param.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(param);
        }

        /// <summary>
        /// Fills a caller-supplied table and returns the number of rows the adapter added or
        /// refreshed. Each argument goes to the parameter slot of the same position, from rReportId
        /// at 1 to rConfigration_Audio at 33. A null table fails before any query runs. An
        /// exception from opening the connection or running the procedure reaches the caller,
        /// possibly after the table has already been cleared.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(HealthCardFull.pRptFullHealthCardGetDataTable dataTable, global::System.Nullable<short> rReportId, global::System.Nullable<int> rStoreLocationId, global::System.Nullable<int> rLocationId, global::System.Nullable<int> rExaminationTypeId, global::System.Nullable<int> rRoundId, global::System.Nullable<int> rFunctionId, global::System.Nullable<int> rDepartmentGroupId, global::System.Nullable<int> rDepartmentId, global::System.Nullable<int> rGradeId, global::System.Nullable<int> rDesignationId, global::System.Nullable<int> rJobTitleId, global::System.Nullable<int> rEmployeeTypeId, global::System.Nullable<int> rCompanyId, global::System.Nullable<int> rContractorId, global::System.Nullable<short> rStatusId, global::System.Nullable<byte> rGenderId, global::System.Nullable<int> rAgeFrom, global::System.Nullable<int> rAgeTo, global::System.Nullable<System.DateTime> rFromDate, global::System.Nullable<System.DateTime> rToDate, global::System.Nullable<int> rOrgId, string rEmployeeCode, string rEmployeeId, global::System.Nullable<int> rEmployeeGroupId, global::System.Nullable<int> rEmployeeSubTypeId, global::System.Nullable<int> rEmployeeTypeGroupId, global::System.Nullable<int> rSectorId, global::System.Nullable<int> rVerticalId, global::System.Nullable<int> rCompanyGroupId, global::System.Nullable<int> rMedicalAgencyId, global::System.Nullable<int> rTargetGroupId, global::System.Nullable<int> rProcessTypeId, global::System.Nullable<bool> rConfigration_Audio) {
            // The parameter writes below go through Adapter.SelectCommand. Pointing the adapter at
            // the shared command first makes those writes land on the command that will actually
            // run.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // Slot 0 is the return value, so inputs start at index 1. For example, rReportId = 5
            // puts (short)5 in slot 1, while rReportId = null puts DBNull.Value there, which
            // reaches the procedure as SQL NULL.
            if ((rReportId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((short)(rReportId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            // Each following block repeats this pattern one slot later. The casts only unwrap the
            // Nullable and never change the value.
            if ((rStoreLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[2].Value = ((int)(rStoreLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((rLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[3].Value = ((int)(rLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((rExaminationTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[4].Value = ((int)(rExaminationTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((rRoundId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[5].Value = ((int)(rRoundId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((rFunctionId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[6].Value = ((int)(rFunctionId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[7].Value = ((int)(rDepartmentGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[8].Value = ((int)(rDepartmentId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((rGradeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[9].Value = ((int)(rGradeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((rDesignationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[10].Value = ((int)(rDesignationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((rJobTitleId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[11].Value = ((int)(rJobTitleId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[12].Value = ((int)(rEmployeeTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((rCompanyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[13].Value = ((int)(rCompanyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((rContractorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[14].Value = ((int)(rContractorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((rStatusId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[15].Value = ((short)(rStatusId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            // rGenderId goes to slot 16 as a byte, matching the TinyInt parameter.
            if ((rGenderId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[16].Value = ((byte)(rGenderId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            // The age bounds go to slots 17 and 18 exactly as given, whatever their relative
            // order.
            if ((rAgeFrom.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[17].Value = ((int)(rAgeFrom.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((rAgeTo.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[18].Value = ((int)(rAgeTo.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            // The date range goes to slots 19 and 20. Either end may be left open by passing null,
            // which sends DBNull for that bound only.
            if ((rFromDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[19].Value = ((System.DateTime)(rFromDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((rToDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[20].Value = ((System.DateTime)(rToDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((rOrgId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[21].Value = ((int)(rOrgId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            // Strings have no HasValue, so the test is against null. An empty string is not null
            // and is sent as an empty NVarChar value, not as NULL.
            if ((rEmployeeCode == null)) {
                this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[22].Value = ((string)(rEmployeeCode));
            }
            // rEmployeeId goes to the unbounded NVarChar slot 23, and the same rule applies: only
            // null becomes DBNull.
            if ((rEmployeeId == null)) {
                this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[23].Value = ((string)(rEmployeeId));
            }
            if ((rEmployeeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[24].Value = ((int)(rEmployeeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeSubTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[25].Value = ((int)(rEmployeeSubTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeTypeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeTypeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((rSectorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[27].Value = ((int)(rSectorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((rVerticalId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[28].Value = ((int)(rVerticalId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((rCompanyGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[29].Value = ((int)(rCompanyGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((rMedicalAgencyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[30].Value = ((int)(rMedicalAgencyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((rTargetGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[31].Value = ((int)(rTargetGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((rProcessTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[32].Value = ((int)(rProcessTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            // After this branch all 33 input slots hold this call's values. The return slot is
            // left for the server to fill.
            if ((rConfigration_Audio.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[33].Value = ((bool)(rConfigration_Audio.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            // Clearing happens only after every parameter is set and just before the query. If the
            // query then fails, the table is left empty rather than holding its earlier rows. If
            // clearing is off, the new rows are added to whatever the table already holds.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // Adapter.Fill leaves an already open connection open, for example one tied to a
            // transaction. It reads the first result set through the adapter's mapping and returns
            // how many rows it added or refreshed.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Uses the same parameter handling as Fill, but builds a new typed table on each call and
        /// returns it instead of a row count, so ClearBeforeFill has no effect. Two calls return
        /// two independent tables, and changes to one reach neither the other nor the database.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual HealthCardFull.pRptFullHealthCardGetDataTable GetData(global::System.Nullable<short> rReportId, global::System.Nullable<int> rStoreLocationId, global::System.Nullable<int> rLocationId, global::System.Nullable<int> rExaminationTypeId, global::System.Nullable<int> rRoundId, global::System.Nullable<int> rFunctionId, global::System.Nullable<int> rDepartmentGroupId, global::System.Nullable<int> rDepartmentId, global::System.Nullable<int> rGradeId, global::System.Nullable<int> rDesignationId, global::System.Nullable<int> rJobTitleId, global::System.Nullable<int> rEmployeeTypeId, global::System.Nullable<int> rCompanyId, global::System.Nullable<int> rContractorId, global::System.Nullable<short> rStatusId, global::System.Nullable<byte> rGenderId, global::System.Nullable<int> rAgeFrom, global::System.Nullable<int> rAgeTo, global::System.Nullable<System.DateTime> rFromDate, global::System.Nullable<System.DateTime> rToDate, global::System.Nullable<int> rOrgId, string rEmployeeCode, string rEmployeeId, global::System.Nullable<int> rEmployeeGroupId, global::System.Nullable<int> rEmployeeSubTypeId, global::System.Nullable<int> rEmployeeTypeGroupId, global::System.Nullable<int> rSectorId, global::System.Nullable<int> rVerticalId, global::System.Nullable<int> rCompanyGroupId, global::System.Nullable<int> rMedicalAgencyId, global::System.Nullable<int> rTargetGroupId, global::System.Nullable<int> rProcessTypeId, global::System.Nullable<bool> rConfigration_Audio) {
            // Shares the command with Fill, so this call overwrites every input slot that an
            // earlier Fill set.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // The slot mapping is identical to Fill: argument position n goes to parameter index
            // n, with index 0 reserved for the return value.
            if ((rReportId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((short)(rReportId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((rStoreLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[2].Value = ((int)(rStoreLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((rLocationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[3].Value = ((int)(rLocationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((rExaminationTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[4].Value = ((int)(rExaminationTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((rRoundId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[5].Value = ((int)(rRoundId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((rFunctionId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[6].Value = ((int)(rFunctionId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[7].Value = ((int)(rDepartmentGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((rDepartmentId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[8].Value = ((int)(rDepartmentId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((rGradeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[9].Value = ((int)(rGradeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((rDesignationId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[10].Value = ((int)(rDesignationId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((rJobTitleId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[11].Value = ((int)(rJobTitleId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[12].Value = ((int)(rEmployeeTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((rCompanyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[13].Value = ((int)(rCompanyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((rContractorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[14].Value = ((int)(rContractorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((rStatusId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[15].Value = ((short)(rStatusId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((rGenderId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[16].Value = ((byte)(rGenderId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((rAgeFrom.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[17].Value = ((int)(rAgeFrom.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((rAgeTo.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[18].Value = ((int)(rAgeTo.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((rFromDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[19].Value = ((System.DateTime)(rFromDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((rToDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[20].Value = ((System.DateTime)(rToDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((rOrgId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[21].Value = ((int)(rOrgId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            // The same null rule as in Fill applies. Only null becomes DBNull, and an empty string
            // is sent as it is.
            if ((rEmployeeCode == null)) {
                this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[22].Value = ((string)(rEmployeeCode));
            }
            if ((rEmployeeId == null)) {
                this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[23].Value = ((string)(rEmployeeId));
            }
            if ((rEmployeeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[24].Value = ((int)(rEmployeeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeSubTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[25].Value = ((int)(rEmployeeSubTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((rEmployeeTypeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeTypeGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((rSectorId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[27].Value = ((int)(rSectorId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((rVerticalId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[28].Value = ((int)(rVerticalId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((rCompanyGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[29].Value = ((int)(rCompanyGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((rMedicalAgencyId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[30].Value = ((int)(rMedicalAgencyId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((rTargetGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[31].Value = ((int)(rTargetGroupId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((rProcessTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[32].Value = ((int)(rProcessTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            // The last argument, slot 33. With it, every input slot has been rewritten on this
            // call, so no value from an earlier Fill or GetData survives on the shared command.
            if ((rConfigration_Audio.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[33].Value = ((bool)(rConfigration_Audio.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            // A fresh table means rows from earlier calls can never mix in, whatever
            // ClearBeforeFill says.
            HealthCardFull.pRptFullHealthCardGetDataTable dataTable = new HealthCardFull.pRptFullHealthCardGetDataTable();
            // The row count that Fill returns is dropped here. A caller that needs it can read it
            // from the returned table's Rows.Count.
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
    }
}

#pragma warning restore 1591
