// The parts of the typed DataSet PreEmployeementFormWithDetails that its pieces use and none of them holds (fields, constructors, row class).
namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    public partial class PreEmployeementFormWithDetails {
        /// <summary>
        /// Holds the one table of this DataSet. The constructor creates it, and Clone points it
        /// again at the table inside the copy, so that the property below returns the copy's own
        /// table rather than the original's.
        /// </summary>
        private pRptPreEmployeementFormWithDetailsDataTable tablepRptPreEmployeementFormWithDetails;
        public pRptPreEmployeementFormWithDetailsDataTable pRptPreEmployeementFormWithDetails { get { return this.tablepRptPreEmployeementFormWithDetails; } }
        /// <summary>
        /// Creates the table and adds it to Tables between BeginInit and EndInit; adding it to
        /// Tables is what lets Clone find it again by its name.
        /// </summary>
        public PreEmployeementFormWithDetails() {
            this.BeginInit();
            this.DataSetName = "PreEmployeementFormWithDetails";
            this.tablepRptPreEmployeementFormWithDetails = new pRptPreEmployeementFormWithDetailsDataTable();
            base.Tables.Add(this.tablepRptPreEmployeementFormWithDetails);
            this.EndInit();
        }
        /// <summary>
        /// The base Clone gives a copy without rows, and the table is then looked up by the name
        /// that the table's constructor sets. When no table has that name, the field stays null and
        /// InitVars is skipped.
        /// </summary>
        public override global::System.Data.DataSet Clone() { PreEmployeementFormWithDetails cln = ((PreEmployeementFormWithDetails)(base.Clone())); cln.tablepRptPreEmployeementFormWithDetails = ((pRptPreEmployeementFormWithDetailsDataTable)(cln.Tables["pRptPreEmployeementFormWithDetails"])); if (cln.tablepRptPreEmployeementFormWithDetails != null) cln.tablepRptPreEmployeementFormWithDetails.InitVars(); return cln; }
        public partial class pRptPreEmployeementFormWithDetailsDataTable {
            private global::System.Data.DataColumn columnBvplohcHazardousProcess;
            private global::System.Data.DataColumn columnBvplohcAge;
            private global::System.Data.DataColumn columnBvplohcDepartment;
            private global::System.Data.DataColumn columnBvplohcSignAndSymptoms;
            private global::System.Data.DataColumn columnBvplohcUnFitReason;
            /// <summary>
            /// Sets the name before InitClass, all inside BeginInit and EndInit; this name is the
            /// key that the DataSet's Clone uses to find the table.
            /// </summary>
            public pRptPreEmployeementFormWithDetailsDataTable() { this.TableName = "pRptPreEmployeementFormWithDetails"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            /// <summary>
            /// Takes only the name of the given table and calls InitVars, not InitClass, so this
            /// constructor defines no columns itself.
            /// </summary>
            internal pRptPreEmployeementFormWithDetailsDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
            /// <summary>
            /// The four row events share one handler type, whose arguments carry the row and its
            /// DataRowAction; nothing in this part raises them.
            /// </summary>
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowChanging;
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowChanged;
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowDeleting;
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowDeleted;
            /// <summary>
            /// DataTable's Clone and Copy build their result through CreateInstance, so returning
            /// this type here is what lets the cast in Clone below succeed.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() { return new pRptPreEmployeementFormWithDetailsDataTable(); }
            public override global::System.Data.DataTable Clone() { pRptPreEmployeementFormWithDetailsDataTable cln = ((pRptPreEmployeementFormWithDetailsDataTable)(base.Clone())); cln.InitVars(); return cln; }
        }
        public partial class pRptPreEmployeementFormWithDetailsRow : global::System.Data.DataRow {
            private pRptPreEmployeementFormWithDetailsDataTable tablepRptPreEmployeementFormWithDetails;
            /// <summary>
            /// Caches the owning table as the typed class; the cast throws InvalidCastException if
            /// the builder belongs to a table of another type.
            /// </summary>
            internal pRptPreEmployeementFormWithDetailsRow(global::System.Data.DataRowBuilder rb) : base(rb) { this.tablepRptPreEmployeementFormWithDetails = ((pRptPreEmployeementFormWithDetailsDataTable)(this.Table)); }
        }
        public delegate void pRptPreEmployeementFormWithDetailsRowChangeEventHandler(object sender, pRptPreEmployeementFormWithDetailsRowChangeEvent e);
        public class pRptPreEmployeementFormWithDetailsRowChangeEvent : global::System.EventArgs {
            public pRptPreEmployeementFormWithDetailsRowChangeEvent(pRptPreEmployeementFormWithDetailsRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pRptPreEmployeementFormWithDetailsRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
