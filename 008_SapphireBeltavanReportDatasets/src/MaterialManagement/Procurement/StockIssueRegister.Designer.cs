using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement {
    
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [ToolboxItem(true)]
    [XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [XmlRootAttribute("StockIssueRegister")]
    [HelpKeywordAttribute("vs.data.DataSet")]
    public class StockIssueRegister : DataSet {
        private pRptStockIssueRegisterGetDataTable tablepRptStockIssueRegisterGet;
        private System.Data.SchemaSerializationMode _schemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public StockIssueRegister() {
            this.BeginInit();
            this.InitClass();
            CollectionChangeEventHandler schemaChangedHandler1 = new CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler1;
            base.Relations.CollectionChanged += schemaChangedHandler1;
            this.EndInit();
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected StockIssueRegister(SerializationInfo info, StreamingContext context) : 
                base(info, context, false) {
            if ((this.IsBinarySerialized(info, context) == true)) {
                this.InitVars(false);
                CollectionChangeEventHandler schemaChangedHandler1 = new CollectionChangeEventHandler(this.SchemaChanged);
                this.Tables.CollectionChanged += schemaChangedHandler1;
                this.Relations.CollectionChanged += schemaChangedHandler1;
                return;
            }
            string strSchema = ((string)(info.GetValue("XmlSchema", typeof(string))));
            if ((this.DetermineSchemaSerializationMode(info, context) == System.Data.SchemaSerializationMode.IncludeSchema)) {
                DataSet ds = new DataSet();
                ds.ReadXmlSchema(new XmlTextReader(new System.IO.StringReader(strSchema)));
                if ((ds.Tables["pRptStockIssueRegisterGet"] != null)) {
                    base.Tables.Add(new pRptStockIssueRegisterGetDataTable(ds.Tables["pRptStockIssueRegisterGet"]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXmlSchema(new XmlTextReader(new System.IO.StringReader(strSchema)));
            }
            this.GetSerializationData(info, context);
            CollectionChangeEventHandler schemaChangedHandler = new CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            this.Relations.CollectionChanged += schemaChangedHandler;
        }
        
        [DebuggerNonUserCode()]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public pRptStockIssueRegisterGetDataTable pRptStockIssueRegisterGet {
            get {
                return this.tablepRptStockIssueRegisterGet;
            }
        }
        
        [DebuggerNonUserCode()]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public override System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this._schemaSerializationMode;
            }
            set {
                this._schemaSerializationMode = value;
            }
        }
        
        [DebuggerNonUserCode()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public new DataTableCollection Tables {
            get {
                return base.Tables;
            }
        }
        
        [DebuggerNonUserCode()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public new DataRelationCollection Relations {
            get {
                return base.Relations;
            }
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override void InitializeDerivedDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public override DataSet Clone() {
            StockIssueRegister cln = ((StockIssueRegister)(base.Clone()));
            cln.InitVars();
            cln.SchemaSerializationMode = this.SchemaSerializationMode;
            return cln;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override bool ShouldSerializeTables() {
            return false;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override bool ShouldSerializeRelations() {
            return false;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override void ReadXmlSerializable(XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                DataSet ds = new DataSet();
                ds.ReadXml(reader);
                if ((ds.Tables["pRptStockIssueRegisterGet"] != null)) {
                    base.Tables.Add(new pRptStockIssueRegisterGetDataTable(ds.Tables["pRptStockIssueRegisterGet"]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXml(reader);
                this.InitVars();
            }
        }

        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override XmlSchema GetSchemaSerializable() {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            this.WriteXmlSchema(new XmlTextWriter(stream, null));
            stream.Position = 0;
            return XmlSchema.Read(new XmlTextReader(stream), null);
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars() {
            this.InitVars(true);
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tablepRptStockIssueRegisterGet = ((pRptStockIssueRegisterGetDataTable)(base.Tables["pRptStockIssueRegisterGet"]));
            if ((initTable == true)) {
                if ((this.tablepRptStockIssueRegisterGet != null)) {
                    this.tablepRptStockIssueRegisterGet.InitVars();
                }
            }
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.DataSetName = "StockIssueRegister";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/StockIssueRegister.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            this.tablepRptStockIssueRegisterGet = new pRptStockIssueRegisterGetDataTable();
            base.Tables.Add(this.tablepRptStockIssueRegisterGet);
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private bool ShouldSerializepRptStockIssueRegisterGet() {
            return false;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void SchemaChanged(object sender, CollectionChangeEventArgs e) {
            if ((e.Action == System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public static XmlSchemaComplexType GetTypedDataSetSchema(XmlSchemaSet xs) {
            StockIssueRegister ds = new StockIssueRegister();
            XmlSchemaComplexType type = new XmlSchemaComplexType();
            XmlSchemaSequence sequence = new XmlSchemaSequence();
            XmlSchemaAny any = new XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (xs.Contains(dsSchema.TargetNamespace)) {
                System.IO.MemoryStream s1 = new System.IO.MemoryStream();
                System.IO.MemoryStream s2 = new System.IO.MemoryStream();
                try {
                    XmlSchema schema = null;
                    dsSchema.Write(s1);
                    for (System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                        schema = ((XmlSchema)(schemas.Current));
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
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [Serializable()]
        [XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public class pRptStockIssueRegisterGetDataTable : TypedTableBase<pRptStockIssueRegisterGetRow> {
            
            private DataColumn columnItemCode;
            
            private DataColumn columnItemName;
            
            private DataColumn columnIssuedByName;
            
            private DataColumn columnBillno;
            
            private DataColumn columnIssuedDate;
            
            private DataColumn columnIssuedQuantity;
            
            private DataColumn columnRequestedQuantity;
            
            private DataColumn columnExpiryDate;
            
            private DataColumn columnAmount;
            
            private DataColumn columnBatchNumber;
            
            private DataColumn columnStockInwardId;
            
            private DataColumn columnDetail;
            
            private DataColumn columnBuilder1;
            
            private DataColumn columnBuilder2;
            
            private DataColumn columnIssueType;
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetDataTable() {
                this.TableName = "pRptStockIssueRegisterGet";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal pRptStockIssueRegisterGetDataTable(DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected pRptStockIssueRegisterGetDataTable(SerializationInfo info, StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn ItemCodeColumn {
                get {
                    return this.columnItemCode;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn ItemNameColumn {
                get {
                    return this.columnItemName;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn IssuedByNameColumn {
                get {
                    return this.columnIssuedByName;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn BillnoColumn {
                get {
                    return this.columnBillno;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn IssuedDateColumn {
                get {
                    return this.columnIssuedDate;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn IssuedQuantityColumn {
                get {
                    return this.columnIssuedQuantity;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn RequestedQuantityColumn {
                get {
                    return this.columnRequestedQuantity;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn ExpiryDateColumn {
                get {
                    return this.columnExpiryDate;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn AmountColumn {
                get {
                    return this.columnAmount;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn BatchNumberColumn {
                get {
                    return this.columnBatchNumber;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn StockInwardIdColumn {
                get {
                    return this.columnStockInwardId;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn DetailColumn {
                get {
                    return this.columnDetail;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn Builder1Column {
                get {
                    return this.columnBuilder1;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn Builder2Column {
                get {
                    return this.columnBuilder2;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn IssueTypeColumn {
                get {
                    return this.columnIssueType;
                }
            }
            
            [Browsable(false)]
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetRow this[int index] {
                get {
                    return ((pRptStockIssueRegisterGetRow)(this.Rows[index]));
                }
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptStockIssueRegisterGetRowChangeEventHandler pRptStockIssueRegisterGetRowChanging;
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptStockIssueRegisterGetRowChangeEventHandler pRptStockIssueRegisterGetRowChanged;
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptStockIssueRegisterGetRowChangeEventHandler pRptStockIssueRegisterGetRowDeleting;
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptStockIssueRegisterGetRowChangeEventHandler pRptStockIssueRegisterGetRowDeleted;
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void AddpRptStockIssueRegisterGetRow(pRptStockIssueRegisterGetRow row) {
                this.Rows.Add(row);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetRow AddpRptStockIssueRegisterGetRow(string ItemCode, string ItemName, string IssuedByName, string Billno, System.DateTime IssuedDate, decimal IssuedQuantity, decimal RequestedQuantity, System.DateTime ExpiryDate, decimal Amount, string BatchNumber, int StockInwardId, bool Detail, string Builder1, string Builder2, string IssueType) {
                pRptStockIssueRegisterGetRow rowpRptStockIssueRegisterGetRow = ((pRptStockIssueRegisterGetRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        ItemCode,
                        ItemName,
                        IssuedByName,
                        Billno,
                        IssuedDate,
                        IssuedQuantity,
                        RequestedQuantity,
                        ExpiryDate,
                        Amount,
                        BatchNumber,
                        StockInwardId,
                        Detail,
                        Builder1,
                        Builder2,
                        IssueType};
                rowpRptStockIssueRegisterGetRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowpRptStockIssueRegisterGetRow);
                return rowpRptStockIssueRegisterGetRow;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetRow FindByStockInwardId(int StockInwardId) {
                return ((pRptStockIssueRegisterGetRow)(this.Rows.Find(new object[] {
                            StockInwardId})));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public override DataTable Clone() {
                pRptStockIssueRegisterGetDataTable cln = ((pRptStockIssueRegisterGetDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override DataTable CreateInstance() {
                return new pRptStockIssueRegisterGetDataTable();
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal void InitVars() {
                this.columnItemCode = base.Columns["ItemCode"];
                this.columnItemName = base.Columns["ItemName"];
                this.columnIssuedByName = base.Columns["IssuedByName"];
                this.columnBillno = base.Columns["Billno"];
                this.columnIssuedDate = base.Columns["IssuedDate"];
                this.columnIssuedQuantity = base.Columns["IssuedQuantity"];
                this.columnRequestedQuantity = base.Columns["RequestedQuantity"];
                this.columnExpiryDate = base.Columns["ExpiryDate"];
                this.columnAmount = base.Columns["Amount"];
                this.columnBatchNumber = base.Columns["BatchNumber"];
                this.columnStockInwardId = base.Columns["StockInwardId"];
                this.columnDetail = base.Columns["Detail"];
                this.columnBuilder1 = base.Columns["Builder1"];
                this.columnBuilder2 = base.Columns["Builder2"];
                this.columnIssueType = base.Columns["IssueType"];
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            private void InitClass() {
                this.columnItemCode = new DataColumn("ItemCode", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnItemCode);
                this.columnItemName = new DataColumn("ItemName", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnItemName);
                this.columnIssuedByName = new DataColumn("IssuedByName", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIssuedByName);
                this.columnBillno = new DataColumn("Billno", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnBillno);
                this.columnIssuedDate = new DataColumn("IssuedDate", typeof(global::System.DateTime), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIssuedDate);
                this.columnIssuedQuantity = new DataColumn("IssuedQuantity", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIssuedQuantity);
                this.columnRequestedQuantity = new DataColumn("RequestedQuantity", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnRequestedQuantity);
                this.columnExpiryDate = new DataColumn("ExpiryDate", typeof(global::System.DateTime), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnExpiryDate);
                this.columnAmount = new DataColumn("Amount", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnAmount);
                this.columnBatchNumber = new DataColumn("BatchNumber", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnBatchNumber);
                this.columnStockInwardId = new DataColumn("StockInwardId", typeof(int), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnStockInwardId);
                this.columnDetail = new DataColumn("Detail", typeof(bool), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnDetail);
                this.columnBuilder1 = new DataColumn("Builder1", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnBuilder1);
                this.columnBuilder2 = new DataColumn("Builder2", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnBuilder2);
                this.columnIssueType = new DataColumn("IssueType", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIssueType);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] {
                                this.columnStockInwardId}, true));
                this.columnItemCode.AllowDBNull = false;
                this.columnItemCode.MaxLength = 10;
                this.columnItemName.AllowDBNull = false;
                this.columnItemName.MaxLength = 100;
                this.columnIssuedByName.AllowDBNull = false;
                this.columnIssuedByName.MaxLength = 100;
                this.columnBillno.AllowDBNull = false;
                this.columnBillno.MaxLength = 20;
                this.columnIssuedDate.AllowDBNull = false;
                this.columnIssuedQuantity.AllowDBNull = false;
                this.columnRequestedQuantity.AllowDBNull = false;
                this.columnBatchNumber.MaxLength = 20;
                this.columnStockInwardId.AllowDBNull = false;
                this.columnStockInwardId.Unique = true;
                this.columnDetail.ReadOnly = true;
                this.columnBuilder1.ReadOnly = true;
                this.columnBuilder1.MaxLength = 2147483647;
                this.columnBuilder2.ReadOnly = true;
                this.columnBuilder2.MaxLength = 2147483647;
                this.columnIssueType.AllowDBNull = false;
                this.columnIssueType.MaxLength = 100;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetRow NewpRptStockIssueRegisterGetRow() {
                return ((pRptStockIssueRegisterGetRow)(this.NewRow()));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new pRptStockIssueRegisterGetRow(builder);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(pRptStockIssueRegisterGetRow);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.pRptStockIssueRegisterGetRowChanged != null)) {
                    this.pRptStockIssueRegisterGetRowChanged(this, new pRptStockIssueRegisterGetRowChangeEvent(((pRptStockIssueRegisterGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowChanging(DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.pRptStockIssueRegisterGetRowChanging != null)) {
                    this.pRptStockIssueRegisterGetRowChanging(this, new pRptStockIssueRegisterGetRowChangeEvent(((pRptStockIssueRegisterGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.pRptStockIssueRegisterGetRowDeleted != null)) {
                    this.pRptStockIssueRegisterGetRowDeleted(this, new pRptStockIssueRegisterGetRowChangeEvent(((pRptStockIssueRegisterGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.pRptStockIssueRegisterGetRowDeleting != null)) {
                    this.pRptStockIssueRegisterGetRowDeleting(this, new pRptStockIssueRegisterGetRowChangeEvent(((pRptStockIssueRegisterGetRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void RemovepRptStockIssueRegisterGetRow(pRptStockIssueRegisterGetRow row) {
                this.Rows.Remove(row);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public static XmlSchemaComplexType GetTypedTableSchema(XmlSchemaSet xs) {
                XmlSchemaComplexType type = new XmlSchemaComplexType();
                XmlSchemaSequence sequence = new XmlSchemaSequence();
                StockIssueRegister ds = new StockIssueRegister();
                XmlSchemaAny any1 = new XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                XmlSchemaAny any2 = new XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                XmlSchemaAttribute attribute1 = new XmlSchemaAttribute();
                attribute1.Name = "namespace";
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                XmlSchemaAttribute attribute2 = new XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "pRptStockIssueRegisterGetDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                XmlSchema dsSchema = ds.GetSchemaSerializable();
                if (xs.Contains(dsSchema.TargetNamespace)) {
                    System.IO.MemoryStream s1 = new System.IO.MemoryStream();
                    System.IO.MemoryStream s2 = new System.IO.MemoryStream();
                    try {
                        XmlSchema schema = null;
                        dsSchema.Write(s1);
                        for (System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                            schema = ((XmlSchema)(schemas.Current));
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
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class pRptStockIssueRegisterGetRow : DataRow {
            
            private pRptStockIssueRegisterGetDataTable tablepRptStockIssueRegisterGet;
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal pRptStockIssueRegisterGetRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tablepRptStockIssueRegisterGet = ((pRptStockIssueRegisterGetDataTable)(this.Table));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string ItemCode {
                get {
                    return ((string)(this[this.tablepRptStockIssueRegisterGet.ItemCodeColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.ItemCodeColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string ItemName {
                get {
                    return ((string)(this[this.tablepRptStockIssueRegisterGet.ItemNameColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.ItemNameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string IssuedByName {
                get {
                    return ((string)(this[this.tablepRptStockIssueRegisterGet.IssuedByNameColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.IssuedByNameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string Billno {
                get {
                    return ((string)(this[this.tablepRptStockIssueRegisterGet.BillnoColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.BillnoColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public System.DateTime IssuedDate {
                get {
                    return ((global::System.DateTime)(this[this.tablepRptStockIssueRegisterGet.IssuedDateColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.IssuedDateColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public decimal IssuedQuantity {
                get {
                    return ((decimal)(this[this.tablepRptStockIssueRegisterGet.IssuedQuantityColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.IssuedQuantityColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public decimal RequestedQuantity {
                get {
                    return ((decimal)(this[this.tablepRptStockIssueRegisterGet.RequestedQuantityColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.RequestedQuantityColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public System.DateTime ExpiryDate {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tablepRptStockIssueRegisterGet.ExpiryDateColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'ExpiryDate\' in table \'pRptStockIssueRegisterGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.ExpiryDateColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public decimal Amount {
                get {
                    try {
                        return ((decimal)(this[this.tablepRptStockIssueRegisterGet.AmountColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Amount\' in table \'pRptStockIssueRegisterGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.AmountColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string BatchNumber {
                get {
                    try {
                        return ((string)(this[this.tablepRptStockIssueRegisterGet.BatchNumberColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'BatchNumber\' in table \'pRptStockIssueRegisterGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.BatchNumberColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public int StockInwardId {
                get {
                    return ((int)(this[this.tablepRptStockIssueRegisterGet.StockInwardIdColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.StockInwardIdColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool Detail {
                get {
                    try {
                        return ((bool)(this[this.tablepRptStockIssueRegisterGet.DetailColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Detail\' in table \'pRptStockIssueRegisterGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.DetailColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string Builder1 {
                get {
                    try {
                        return ((string)(this[this.tablepRptStockIssueRegisterGet.Builder1Column]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Builder1\' in table \'pRptStockIssueRegisterGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.Builder1Column] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string Builder2 {
                get {
                    try {
                        return ((string)(this[this.tablepRptStockIssueRegisterGet.Builder2Column]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Builder2\' in table \'pRptStockIssueRegisterGet\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.Builder2Column] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public string IssueType {
                get {
                    return ((string)(this[this.tablepRptStockIssueRegisterGet.IssueTypeColumn]));
                }
                set {
                    this[this.tablepRptStockIssueRegisterGet.IssueTypeColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsExpiryDateNull() {
                return this.IsNull(this.tablepRptStockIssueRegisterGet.ExpiryDateColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetExpiryDateNull() {
                this[this.tablepRptStockIssueRegisterGet.ExpiryDateColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsAmountNull() {
                return this.IsNull(this.tablepRptStockIssueRegisterGet.AmountColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetAmountNull() {
                this[this.tablepRptStockIssueRegisterGet.AmountColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsBatchNumberNull() {
                return this.IsNull(this.tablepRptStockIssueRegisterGet.BatchNumberColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetBatchNumberNull() {
                this[this.tablepRptStockIssueRegisterGet.BatchNumberColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsDetailNull() {
                return this.IsNull(this.tablepRptStockIssueRegisterGet.DetailColumn);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetDetailNull() {
                this[this.tablepRptStockIssueRegisterGet.DetailColumn] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsBuilder1Null() {
                return this.IsNull(this.tablepRptStockIssueRegisterGet.Builder1Column);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetBuilder1Null() {
                this[this.tablepRptStockIssueRegisterGet.Builder1Column] = System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public bool IsBuilder2Null() {
                return this.IsNull(this.tablepRptStockIssueRegisterGet.Builder2Column);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void SetBuilder2Null() {
                this[this.tablepRptStockIssueRegisterGet.Builder2Column] = System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public class pRptStockIssueRegisterGetRowChangeEvent : EventArgs {
            
            private pRptStockIssueRegisterGetRow eventRow;

            private DataRowAction eventAction;
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetRowChangeEvent(pRptStockIssueRegisterGetRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptStockIssueRegisterGetRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public delegate void pRptStockIssueRegisterGetRowChangeEventHandler(object sender, pRptStockIssueRegisterGetRowChangeEvent e);
    }
}

#pragma warning restore 1591
