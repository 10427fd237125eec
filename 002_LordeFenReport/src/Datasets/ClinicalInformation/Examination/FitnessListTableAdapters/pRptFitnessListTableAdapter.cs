/*
 * Runs the stored procedure sExamination.pRptFitnessList and loads its result rows into a
 * FitnessList.pRptFitnessListDataTable for a fitness list report. The adapter, the connection and
 * the one-command collection are all created lazily by their properties the first time they are
 * read, and the connection string comes from the LordeFenConnectionString configuration entry
 * unless a connection is assigned first. Fill and GetData both point the adapter's SelectCommand
 * at the single stored-procedure command and write all 32 argument values into its parameters,
 * turning nulls into DBNull. Fill then loads a caller's table, clearing it first by default, while
 * GetData loads a fresh table and returns it.
 */
namespace LordeFen.Report.Datasets.ClinicalInformation.Examination.FitnessListTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class pRptFitnessListTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Backing field for Adapter; stays null until Adapter is first read, then holds the one
        /// SqlDataAdapter this instance uses for every Fill and GetData call.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        
        /// <summary>
        /// Backing field for Connection; null until either Connection is read, which builds it from
        /// configuration, or a caller assigns one through the setter.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        
        /// <summary>
        /// Backing field for Transaction; nothing here sets it except the Transaction setter, so
        /// commands run without a transaction unless a caller assigns one.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;
        
        /// <summary>
        /// Backing field for CommandCollection; null until first read, after which it holds exactly
        /// one command, the stored-procedure call at index 0 that Fill and GetData both use.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;

        /// <summary>
        /// Backing field for ClearBeforeFill; only Fill reads it, and GetData ignores it because it
        /// always starts from a new, empty table.
        /// </summary>
        private bool _clearBeforeFill;
        
        /// <summary>
        /// Does no database work; the adapter, connection and commands are built only when their
        /// properties are first read, so creating an instance never touches configuration or the
        /// server.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public pRptFitnessListTableAdapter() {
            // Clearing is the default, so repeated Fill calls on the same table replace the
            // previous rows instead of adding to them unless a caller turns this off.
            this.ClearBeforeFill = true;
        }
        
        /// <summary>
        /// Lazily creates the adapter on first access, so every read after that returns the same
        /// object with the table mapping already attached.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter {
            get {
                // The null check means InitAdapter runs once per instance; later reads reuse the
                // adapter and its SelectCommand as left by the last Fill or GetData call.
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        /// <summary>
        /// Reading this creates a connection from configuration if none exists yet; assigning it
        /// pushes the new connection into the adapter's change commands and every command in
        /// CommandCollection so they all run on the same connection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection {
            get {
                // Only a null backing field triggers InitConnection, so a connection assigned
                // through the setter is kept and the configuration entry is never read.
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            // Reading Adapter and CommandCollection below forces both to be created if they do not
            // exist yet, so assigning a connection also builds the stored-procedure command and
            // its parameter list.
            set {
                // The field is set before CommandCollection is touched, so if
                // InitCommandCollection runs during this setter its call to the Connection getter
                // returns this value instead of building a connection from configuration;
                // assigning null leaves the field null, and that getter then falls back to the
                // configuration entry.
                this._connection = value;
                // InitAdapter assigns no insert, delete or update command, so these three branches
                // only take effect if other code has put such commands on the adapter.
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // Each command gets the new connection; in the shown code this is the single
                // command at index 0, which is the one Fill and GetData execute.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Assigning a transaction copies it onto every command in CommandCollection and onto any
        /// change commands the adapter has; it does not change any connection, and SqlClient
        /// requires a command's transaction to belong to that command's connection or execution
        /// fails.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction {
            // Returns only what was last assigned; it stays null unless a caller sets it, and
            // reading it never creates anything.
            get {
                return this._transaction;
            }
            set {
                // The field is stored first so each loop and branch below copies the same value;
                // assigning null removes the transaction from all the commands again.
                this._transaction = value;
                // Reading CommandCollection here creates the command, and through it the
                // connection, if they do not exist yet, so the transaction is in place before the
                // first Fill or GetData call.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // Reading Adapter creates the adapter if needed, so the null test on it passes
                // once InitAdapter has run; each change command is then set only when it exists.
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
        /// Lazily builds the command array on first read; index 0 holds the stored-procedure
        /// command and its 33 parameters, whose positions Fill and GetData rely on.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection {
            get {
                // InitCommandCollection runs only while the field is null, so the parameter list
                // is built once and its Value slots are overwritten on each later call.
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        /// <summary>
        /// Controls whether Fill empties the caller's table before loading; when false, the loaded
        /// rows are added to the existing ones, and the adapter merges rows that match on the
        /// table's primary key if the table defines one.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        /// <summary>
        /// Creates the adapter and tells it how the procedure's first result set maps onto the
        /// typed table; it sets no SelectCommand, which Fill and GetData assign on every call.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            // One mapping covers the whole result; the adapter looks it up by source table name
            // when it loads rows.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // The name Table is the default name SqlDataAdapter gives the first result set, so
            // this mapping applies to the first set of rows the procedure returns.
            tableMapping.SourceTable = "Table";
            // Associates the result with the typed table name pRptFitnessList, the table type that
            // Fill receives and GetData creates.
            tableMapping.DataSetTable = "pRptFitnessList";
            // Each column mapping below pairs a result column with the table column of the same
            // name, so a column renamed in the procedure's output would need the matching entry
            // changed here as well.
            tableMapping.ColumnMappings.Add("ExaminationId", "ExaminationId");
            tableMapping.ColumnMappings.Add("Code", "Code");
            tableMapping.ColumnMappings.Add("EmployeeName", "EmployeeName");
            tableMapping.ColumnMappings.Add("ExaminationDate", "ExaminationDate");
            tableMapping.ColumnMappings.Add("EmployeeType", "EmployeeType");
            tableMapping.ColumnMappings.Add("RoundName", "RoundName");
            tableMapping.ColumnMappings.Add("Department", "Department");
            tableMapping.ColumnMappings.Add("Designation", "Designation");
            tableMapping.ColumnMappings.Add("BloodGroup", "BloodGroup");
            tableMapping.ColumnMappings.Add("Age", "Age");
            tableMapping.ColumnMappings.Add("Height", "Height");
            tableMapping.ColumnMappings.Add("Weight", "Weight");
            tableMapping.ColumnMappings.Add("BMI", "BMI");
            tableMapping.ColumnMappings.Add("DiagnosisRemark", "DiagnosisRemark");
            tableMapping.ColumnMappings.Add("RecommendationEnglish", "RecommendationEnglish");
            tableMapping.ColumnMappings.Add("FitUnfitStatus", "FitUnfitStatus");
            tableMapping.ColumnMappings.Add("CompanyName", "CompanyName");
            tableMapping.ColumnMappings.Add("DoctorSignature", "DoctorSignature");
            tableMapping.ColumnMappings.Add("Gender", "Gender");
            // The vision, balance, phobia, asthma and per-eye color blindness columns are mapped
            // the same way as the rest, one-to-one by name; the mapping carries names only, not
            // types or formats.
            tableMapping.ColumnMappings.Add("LeftNearVision", "LeftNearVision");
            tableMapping.ColumnMappings.Add("RightNearVision", "RightNearVision");
            tableMapping.ColumnMappings.Add("LeftDistantVision", "LeftDistantVision");
            tableMapping.ColumnMappings.Add("RightDistantVision", "RightDistantVision");
            tableMapping.ColumnMappings.Add("ColorBlindness", "ColorBlindness");
            tableMapping.ColumnMappings.Add("Vertigo", "Vertigo");
            tableMapping.ColumnMappings.Add("Nystagmus", "Nystagmus");
            tableMapping.ColumnMappings.Add("Romberg", "Romberg");
            tableMapping.ColumnMappings.Add("Acrophobia", "Acrophobia");
            tableMapping.ColumnMappings.Add("Claustrophobia", "Claustrophobia");
            tableMapping.ColumnMappings.Add("Asthma", "Asthma");
            tableMapping.ColumnMappings.Add("LeftColorBlindness", "LeftColorBlindness");
            tableMapping.ColumnMappings.Add("RightColorBlindness", "RightColorBlindness");
            // Registers the mapping on the adapter so that the loads done by Fill and GetData use
            // it.
            this._adapter.TableMappings.Add(tableMapping);
        }
        
        /// <summary>
        /// Only creates and configures the connection object; it is not opened here, and the
        /// adapter's Fill opens a closed connection for the load and closes it again afterwards.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // The connection string is read from the LordeFenConnectionString entry when the
            // connection is first needed, not when the adapter is constructed. If the entry is
            // missing, the indexer returns null and reading ConnectionString throws
            // NullReferenceException at that first use.
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            ((global::Microsoft.Data.SqlClient.SqlConnection)(this._connection)).ConnectionString = global::System.Configuration.ConfigurationManager.ConnectionStrings["LordeFenConnectionString"].ConnectionString;
        }
        
        /// <summary>
        /// Builds the single stored-procedure command and its parameters in a fixed order: the
        /// return value at index 0, then the 32 inputs at indexes 1 to 32, in the same order as the
        /// Fill and GetData arguments.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array has exactly one slot, so index 0 is the only valid command index and the
            // Connection and Transaction loops touch just this command.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
            // Reading the Connection property on the next line creates the configuration-based
            // connection if none has been assigned yet, so building the command can be the step
            // that first reads the connection string.
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::Microsoft.Data.SqlClient.SqlCommand)(this._commandCollection[0])).Connection = this.Connection;
            ((global::Microsoft.Data.SqlClient.SqlCommand)(this._commandCollection[0])).CommandText = "sExamination.pRptFitnessList";
            ((global::Microsoft.Data.SqlClient.SqlCommand)(this._commandCollection[0])).CommandType = global::System.Data.CommandType.StoredProcedure;
            // Parameter index 0 receives the procedure's integer return value after execution;
            // Fill and GetData never write to it and never read it back, so the input values start
            // at index 1.
            global::Microsoft.Data.SqlClient.SqlParameter parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@RETURN_VALUE";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            // The sizes set on fixed-length parameters match their storage widths: 4 bytes for
            // Int, 2 for SmallInt, 1 for TinyInt and 3 for Date.
            parameter.Size = 4;
            parameter.Direction = global::System.Data.ParameterDirection.ReturnValue;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Index 1, a SmallInt, receives rReportId; Fill and GetData pass a short, so any value
            // in the range -32768 to 32767 fits without conversion.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rReportId";
            parameter.DbType = global::System.Data.DbType.Int16;
            parameter.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            parameter.Size = 2;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Indexes 2 through 14 are nullable Int inputs that take the matching int arguments of
            // Fill and GetData one for one, from rStoreLocationId to rContractorId.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rStoreLocationId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rLocationId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rExaminationTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rRoundId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rFunctionId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rDepartmentGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rDepartmentId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rGradeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rDesignationId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rJobTitleId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rCompanyId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rContractorId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Index 15 is a second SmallInt input, receiving rStatusId as a short just as index 1
            // does for rReportId.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rStatusId";
            parameter.DbType = global::System.Data.DbType.Int16;
            parameter.SqlDbType = global::System.Data.SqlDbType.SmallInt;
            parameter.Size = 2;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Index 16 is a TinyInt, matching the byte argument rGenderId, so only values 0 to 255
            // can be passed here.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rGenderId";
            parameter.DbType = global::System.Data.DbType.Byte;
            parameter.SqlDbType = global::System.Data.SqlDbType.TinyInt;
            parameter.Size = 1;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Indexes 17 and 18 carry rAgeFrom and rAgeTo as separate Int values; this code does
            // no check that the first is not greater than the second.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rAgeFrom";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rAgeTo";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Indexes 19 and 20 are Date parameters, which carry only a calendar day, so the time
            // of day in a DateTime argument is not sent to the procedure.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rFromDate";
            parameter.DbType = global::System.Data.DbType.Date;
            parameter.SqlDbType = global::System.Data.SqlDbType.Date;
            parameter.Size = 3;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rToDate";
            parameter.DbType = global::System.Data.DbType.Date;
            parameter.SqlDbType = global::System.Data.SqlDbType.Date;
            parameter.Size = 3;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rOrgId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Index 22 is NVarChar with Size 50, which limits how much of rEmployeeCode is sent to
            // the server to 50 characters.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeCode";
            parameter.SqlDbType = global::System.Data.SqlDbType.NVarChar;
            parameter.Size = 50;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Index 23 uses a Size of 2147483647, which equals int.MaxValue, so no practical
            // length limit applies to the rEmployeeId string passed here.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeId";
            parameter.SqlDbType = global::System.Data.SqlDbType.NVarChar;
            parameter.Size = 2147483647;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Indexes 24 through 32 are nullable Int inputs again, for rEmployeeTypeGroupId
            // through rProcessTypeId, in the same order as the last nine arguments of Fill and
            // GetData.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeTypeGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeSubTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rEmployeeGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rSectorId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rVerticalId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rCompanyGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rMedicalAgencyId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rTargetGroupId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
            // Index 32 is the last parameter, so the list ends with 33 entries; adding a procedure
            // parameter means adding it here and extending both Fill and GetData with the next
            // index.
            parameter = new global::Microsoft.Data.SqlClient.SqlParameter();
            parameter.ParameterName = "@rProcessTypeId";
            parameter.DbType = global::System.Data.DbType.Int32;
            parameter.SqlDbType = global::System.Data.SqlDbType.Int;
            parameter.Size = 4;
            parameter.IsNullable = true;
            parameter.SourceColumn = null;
            this._commandCollection[0].Parameters.Add(parameter);
        }
        
        /// <summary>
        /// Loads the procedure's rows into the caller's table and returns the adapter's row count;
        /// each argument goes to the parameter at the index that matches its position, with null
        /// sent as DBNull, and the table is emptied first only when ClearBeforeFill is true.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(FitnessList.pRptFitnessListDataTable dataTable, System.Nullable<short> rReportId, System.Nullable<int> rStoreLocationId, System.Nullable<int> rLocationId, System.Nullable<int> rExaminationTypeId, System.Nullable<int> rRoundId, System.Nullable<int> rFunctionId, System.Nullable<int> rDepartmentGroupId, System.Nullable<int> rDepartmentId, System.Nullable<int> rGradeId, System.Nullable<int> rDesignationId, System.Nullable<int> rJobTitleId, System.Nullable<int> rEmployeeTypeId, System.Nullable<int> rCompanyId, System.Nullable<int> rContractorId, System.Nullable<short> rStatusId, System.Nullable<byte> rGenderId, System.Nullable<int> rAgeFrom, System.Nullable<int> rAgeTo, System.Nullable<System.DateTime> rFromDate, System.Nullable<System.DateTime> rToDate, System.Nullable<int> rOrgId, string rEmployeeCode, string rEmployeeId, System.Nullable<int> rEmployeeTypeGroupId, System.Nullable<int> rEmployeeSubTypeId, System.Nullable<int> rEmployeeGroupId, System.Nullable<int> rSectorId, System.Nullable<int> rVerticalId, System.Nullable<int> rCompanyGroupId, System.Nullable<int> rMedicalAgencyId, System.Nullable<int> rTargetGroupId, System.Nullable<int> rProcessTypeId) {
            // The adapter's SelectCommand is repointed at the shared command on every call, so the
            // values written below go onto the same parameter objects that GetData also uses.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // Every parameter from index 1 to 32 is written on each call, so no value from an
            // earlier call stays in place; a set nullable sends its value and an empty one sends
            // DBNull, which reaches the procedure as SQL NULL.
            if ((rReportId.HasValue == true)) {
                // The cast only unwraps the nullable into the exact CLR type of the SmallInt
                // parameter, so nothing is narrowed or converted.
                this.Adapter.SelectCommand.Parameters[1].Value = ((short)(rReportId.Value));
            }
            else {
                // DBNull.Value is required here, because a parameter whose Value is plain null is
                // treated by SqlClient as not supplied rather than as SQL NULL.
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
            // The byte value lands in the TinyInt parameter at index 16, the only one-byte input
            // in the list.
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
            // Both date bounds are sent as DateTime values into Date parameters, so for example an
            // argument with an afternoon time arrives at the procedure as its date alone.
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
            // For the two string arguments only null is turned into DBNull; any other string,
            // including a short one, is sent as given and is subject to the parameter's Size.
            if ((rEmployeeCode == null)) {
                this.Adapter.SelectCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[22].Value = ((string)(rEmployeeCode));
            }
            // rEmployeeId is passed as a string, not a number, matching the NVarChar type of
            // parameter 23.
            if ((rEmployeeId == null)) {
                this.Adapter.SelectCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.SelectCommand.Parameters[23].Value = ((string)(rEmployeeId));
            }
            if ((rEmployeeTypeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[24].Value = ((int)(rEmployeeTypeGroupId.Value));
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
            if ((rEmployeeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeGroupId.Value));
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
            // The last argument fills index 32, which completes the 32 input slots between the
            // return-value parameter and the end of the list.
            if ((rProcessTypeId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[32].Value = ((int)(rProcessTypeId.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            // Clearing happens after the parameters are set and before the load, so when the
            // procedure fails the table has already been emptied; with ClearBeforeFill false,
            // existing rows stay and new ones are added or merged by key.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // The adapter opens the connection if it is closed, runs the procedure, loads the rows
            // through the table mapping, and returns the number of rows added or refreshed, which
            // Fill passes straight back to the caller.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Builds the same parameter values as Fill but loads them into a newly created table and
        /// returns that table; ClearBeforeFill plays no part, and the adapter's row count is not
        /// returned.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual FitnessList.pRptFitnessListDataTable GetData(System.Nullable<short> rReportId, System.Nullable<int> rStoreLocationId, System.Nullable<int> rLocationId, System.Nullable<int> rExaminationTypeId, System.Nullable<int> rRoundId, System.Nullable<int> rFunctionId, System.Nullable<int> rDepartmentGroupId, System.Nullable<int> rDepartmentId, System.Nullable<int> rGradeId, System.Nullable<int> rDesignationId, System.Nullable<int> rJobTitleId, System.Nullable<int> rEmployeeTypeId, System.Nullable<int> rCompanyId, System.Nullable<int> rContractorId, System.Nullable<short> rStatusId, System.Nullable<byte> rGenderId, System.Nullable<int> rAgeFrom, System.Nullable<int> rAgeTo, System.Nullable<System.DateTime> rFromDate, System.Nullable<System.DateTime> rToDate, System.Nullable<int> rOrgId, string rEmployeeCode, string rEmployeeId, System.Nullable<int> rEmployeeTypeGroupId, System.Nullable<int> rEmployeeSubTypeId, System.Nullable<int> rEmployeeGroupId, System.Nullable<int> rSectorId, System.Nullable<int> rVerticalId, System.Nullable<int> rCompanyGroupId, System.Nullable<int> rMedicalAgencyId, System.Nullable<int> rTargetGroupId, System.Nullable<int> rProcessTypeId) {
            // The adapter's SelectCommand is set to the same shared command Fill uses, so the
            // parameter positions written below must stay identical to those in Fill.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // Each argument is written into the same parameter index as in Fill: a nullable with a
            // value sends that value, an empty one sends DBNull, and indexes 1 to 32 are all
            // overwritten on every call.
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
            // As in Fill, only a null string becomes DBNull; any other employee code is sent as
            // given, up to the 50-character Size.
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
            if ((rEmployeeTypeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[24].Value = ((int)(rEmployeeTypeGroupId.Value));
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
            if ((rEmployeeGroupId.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[26].Value = ((int)(rEmployeeGroupId.Value));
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
            // A new table is created on every call, so the result never holds rows from an earlier
            // call, and each caller gets a table of its own.
            FitnessList.pRptFitnessListDataTable dataTable = new FitnessList.pRptFitnessListDataTable();
            // The row count returned by the adapter is discarded here; callers that need it can
            // count the returned table's rows or use Fill instead.
            this.Adapter.Fill(dataTable);
            // The table is returned filled with the rows the procedure produced, and it is empty
            // when the procedure returns no rows.
            return dataTable;
        }
    }
}
#pragma warning restore 1591
