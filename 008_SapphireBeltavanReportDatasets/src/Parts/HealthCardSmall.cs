// The parts of the typed DataSet HealthCardSmall that its pieces use and none of them holds (fields, constructors, row class).
namespace Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination {
    public partial class HealthCardSmall {
        /// <summary>
        /// Holds the DataSet's one typed table. The constructor sets it, and Clone sets it again on
        /// the copy, because a cloned DataSet holds new table objects.
        /// </summary>
        private pRptSmallCardMainDataTable tablepRptSmallCardMain;
        /// <summary>
        /// Returns the cached field with no lookup and no null check. On a clone whose Tables held
        /// no table named "pRptSmallCardMain", it returns null.
        /// </summary>
        public pRptSmallCardMainDataTable pRptSmallCardMain { get { return this.tablepRptSmallCardMain; } }
        /// <summary>
        /// The table's own constructor names it "pRptSmallCardMain" before it is added to Tables,
        /// and Clone later searches for that exact name.
        /// </summary>
        public HealthCardSmall() {
            // BeginInit and EndInit bracket the creation and Add of the table as one
            // initialization of the DataSet.
            this.BeginInit();
            this.DataSetName = "HealthCardSmall";
            this.tablepRptSmallCardMain = new pRptSmallCardMainDataTable();
            // After this Add, the field and Tables["pRptSmallCardMain"] refer to the same object,
            // and Clone restores that pairing on its copy.
            base.Tables.Add(this.tablepRptSmallCardMain);
            this.EndInit();
        }
        /// <summary>
        /// base.Clone copies the schema but no rows into a new HealthCardSmall, so the copy's field
        /// is looked up again by name and cast. The DataTableCollection indexer returns null for an
        /// unknown name, and the cast lets null through. If no table carries that name, the field
        /// stays null and InitVars is skipped rather than called on null.
        /// </summary>
        public override global::System.Data.DataSet Clone() { HealthCardSmall cln = ((HealthCardSmall)(base.Clone())); cln.tablepRptSmallCardMain = ((pRptSmallCardMainDataTable)(cln.Tables["pRptSmallCardMain"])); if (cln.tablepRptSmallCardMain != null) cln.tablepRptSmallCardMain.InitVars(); return cln; }
        public partial class pRptSmallCardMainDataTable {
            /// <summary>
            /// Each field holds a DataColumn reference for this table. The order of these
            /// declarations has no effect on column order, which is fixed where the columns are
            /// added.
            /// </summary>
            private global::System.Data.DataColumn columnExaminationId;
            private global::System.Data.DataColumn columnCode;
            private global::System.Data.DataColumn columnEmployeeName;
            private global::System.Data.DataColumn columnExaminationDate;
            private global::System.Data.DataColumn columnEmployeeType;
            private global::System.Data.DataColumn columnRoundName;
            private global::System.Data.DataColumn columnDepartment;
            private global::System.Data.DataColumn columnDesignation;
            private global::System.Data.DataColumn columnBloodGroup;
            private global::System.Data.DataColumn columnAge;
            private global::System.Data.DataColumn columnHeight;
            private global::System.Data.DataColumn columnWeight;
            private global::System.Data.DataColumn columnBMI;
            private global::System.Data.DataColumn columnIdentificationMark;
            private global::System.Data.DataColumn columnDiagnosisRemark;
            private global::System.Data.DataColumn columnRecommendationEnglish;
            private global::System.Data.DataColumn columnDisease;
            private global::System.Data.DataColumn columnHistory;
            private global::System.Data.DataColumn columnAllergy;
            private global::System.Data.DataColumn columnPerOfFEV1;
            private global::System.Data.DataColumn columnPerOfFEV1ByFVC;
            private global::System.Data.DataColumn columnMVVObserved;
            private global::System.Data.DataColumn columnPEFRObserved;
            private global::System.Data.DataColumn columnXrayServiceRemark;
            private global::System.Data.DataColumn columnColorVisionServiceRemark;
            private global::System.Data.DataColumn columnECGServiceRemark;
            /// <summary>
            /// columnbBloodGroup is a separate field from columnBloodGroup above; the two differ by
            /// the leading b, so code reading one does not see the other.
            /// </summary>
            private global::System.Data.DataColumn columnbBloodGroup;
            private global::System.Data.DataColumn columnbHB;
            private global::System.Data.DataColumn columnbRBCCount;
            private global::System.Data.DataColumn columnbHCT;
            private global::System.Data.DataColumn columnbMCV;
            private global::System.Data.DataColumn columnbMCH;
            private global::System.Data.DataColumn columnbTotalCount;
            private global::System.Data.DataColumn columnbNEUTROPHILS;
            private global::System.Data.DataColumn columnbLYMPHOCYTES;
            private global::System.Data.DataColumn columnbEOSINOPHILS;
            private global::System.Data.DataColumn columnbMONOCYTES;
            private global::System.Data.DataColumn columnbBASOPHILS;
            private global::System.Data.DataColumn columnbPREMATURECELLS;
            private global::System.Data.DataColumn columnbPLATELETS;
            private global::System.Data.DataColumn columnbSMEARSTUDY;
            private global::System.Data.DataColumn columnbESR1STHOUR;
            private global::System.Data.DataColumn columnbESR2NDHOUR;
            private global::System.Data.DataColumn columnbFBS;
            /// <summary>
            /// columnbFBS1 is a field of its own, not another name for columnbFBS.
            /// </summary>
            private global::System.Data.DataColumn columnbFBS1;
            private global::System.Data.DataColumn columnbRBS;
            private global::System.Data.DataColumn columnbFUS;
            private global::System.Data.DataColumn columnbPPUS;
            private global::System.Data.DataColumn columnbRUS;
            private global::System.Data.DataColumn columnbHBA1C;
            private global::System.Data.DataColumn columnbBLOODUREA;
            private global::System.Data.DataColumn columnbSERUMCREATININE;
            private global::System.Data.DataColumn columnbSERUMELECTROLYTESSODIUM;
            private global::System.Data.DataColumn columnbSERUMELECTROLYTESCHLORIDES;
            private global::System.Data.DataColumn columnbCHOLESTEROL;
            private global::System.Data.DataColumn columnbTRIGLYCERIDE;
            private global::System.Data.DataColumn columnbHDL;
            private global::System.Data.DataColumn columnbLDL;
            private global::System.Data.DataColumn columnbVLDL;
            private global::System.Data.DataColumn columnbLDLHDLRATIO;
            private global::System.Data.DataColumn columnbCHOLESTEROLEHDLRATIO;
            private global::System.Data.DataColumn columnbSGPT;
            private global::System.Data.DataColumn columnbSGOT;
            private global::System.Data.DataColumn columnbTOTALBILLIRUBIN;
            private global::System.Data.DataColumn columnbDIRECTBILLIRUBINCONJUGATED;
            private global::System.Data.DataColumn columnbALKALINEPHOSPHATASE;
            private global::System.Data.DataColumn columnbTOTALPROTEIN;
            private global::System.Data.DataColumn columnbALBUMINHEPATIC;
            private global::System.Data.DataColumn columnbGLOBULINECALCULATION;
            private global::System.Data.DataColumn columnbAGRATIO;
            private global::System.Data.DataColumn columnbGGT;
            private global::System.Data.DataColumn columnbSERUMURICACID;
            private global::System.Data.DataColumn columnbRATEST;
            private global::System.Data.DataColumn columnbCRP;
            private global::System.Data.DataColumn columnbT3;
            private global::System.Data.DataColumn columnbT4;
            private global::System.Data.DataColumn columnbTSH;
            private global::System.Data.DataColumn columnbHIV;
            private global::System.Data.DataColumn columnbVDRL;
            private global::System.Data.DataColumn columnbWIDAL;
            private global::System.Data.DataColumn columnbPSA;
            /// <summary>
            /// The fields from here to columnuMICROALBUMINURIA share the prefix u, the ones above
            /// share b, and those from columnstCOLOR share st. These prefixes are part of the names
            /// and are kept as written.
            /// </summary>
            private global::System.Data.DataColumn columnuCOLOUR;
            private global::System.Data.DataColumn columnuODOUR;
            private global::System.Data.DataColumn columnuREACTIONURINE;
            private global::System.Data.DataColumn columnuAPPEARANCE;
            private global::System.Data.DataColumn columnuSPGRAVITY;
            private global::System.Data.DataColumn columnuALBUMINURINE;
            private global::System.Data.DataColumn columnuSUGAR;
            private global::System.Data.DataColumn columnuKETONEBODIES;
            private global::System.Data.DataColumn columnuBILESALT;
            private global::System.Data.DataColumn columnuBILEPIGMENT;
            private global::System.Data.DataColumn columnuPUSCELLSURINE;
            private global::System.Data.DataColumn columnuREDBLOODCELLSURINE;
            private global::System.Data.DataColumn columnuEPITHELIALCELLSURINE;
            private global::System.Data.DataColumn columnuCRYSTAL;
            private global::System.Data.DataColumn columnuCAST;
            private global::System.Data.DataColumn columnuBACTERIA;
            private global::System.Data.DataColumn columnuTRICHONOMAS;
            private global::System.Data.DataColumn columnuAMORPHOUSMATERIAL;
            private global::System.Data.DataColumn columnuMICROALBUMINURIA;
            private global::System.Data.DataColumn columnstCOLOR;
            private global::System.Data.DataColumn columnstCONSISTANCY;
            private global::System.Data.DataColumn columnstREACTIONSTOOL;
            private global::System.Data.DataColumn columnstMUCOUS;
            private global::System.Data.DataColumn columnstBLOOD;
            private global::System.Data.DataColumn columnstPARASITES;
            private global::System.Data.DataColumn columnstOCCULTBLOOD;
            private global::System.Data.DataColumn columnstREDUCINGSUBSTANCE;
            private global::System.Data.DataColumn columnstPUSCELLSSTOOL;
            private global::System.Data.DataColumn columnstREDBLOODCELLSSTOOL;
            private global::System.Data.DataColumn columnstEPITHELIALCELLSSTOOL;
            private global::System.Data.DataColumn columnstMACROPHAGE;
            private global::System.Data.DataColumn columnstFATDROPLETS;
            private global::System.Data.DataColumn columnstVEGETABLES;
            private global::System.Data.DataColumn columnstTROPHOZOITES;
            private global::System.Data.DataColumn columnstCYST;
            private global::System.Data.DataColumn columnstOVA;
            private global::System.Data.DataColumn columnNV;
            private global::System.Data.DataColumn columnNVLEFT;
            private global::System.Data.DataColumn columnNVRIGHT;
            private global::System.Data.DataColumn columnDV;
            private global::System.Data.DataColumn columnDVLEFT;
            private global::System.Data.DataColumn columnDVRIGHT;
            private global::System.Data.DataColumn columnFUNDUS;
            private global::System.Data.DataColumn columnDEPTHPERCEPTION;
            private global::System.Data.DataColumn columnSONOGRAPHY;
            private global::System.Data.DataColumn columnMAMMOGRAPHY;
            private global::System.Data.DataColumn columnECHO;
            private global::System.Data.DataColumn columnTMT;
            private global::System.Data.DataColumn columnANGIOGRAPHY;
            private global::System.Data.DataColumn columnPEPSSMEAR;
            /// <summary>
            /// The blood pressure fields and those after them come after the b, u and st groups.
            /// columnbPPBS carries the b prefix even though it is declared here, away from the
            /// other b fields.
            /// </summary>
            private global::System.Data.DataColumn columnBloodPressureSystolic;
            private global::System.Data.DataColumn columnBloodPressureDiastolic;
            private global::System.Data.DataColumn columnbPPBS;
            private global::System.Data.DataColumn columnXrayVal;
            private global::System.Data.DataColumn columnECGVal;
            private global::System.Data.DataColumn columnAcuityVal;
            private global::System.Data.DataColumn columnColorVisionVal;
            /// <summary>
            /// Sets the table name before BeginInit, so the name that the DataSet's Clone looks up
            /// is in place from the start. InitClass then runs between BeginInit and EndInit.
            /// </summary>
            public pRptSmallCardMainDataTable() { this.TableName = "pRptSmallCardMain"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            /// <summary>
            /// Takes only TableName from the given table, with none of its columns or rows, then
            /// calls InitVars on this table's own Columns.
            /// </summary>
            internal pRptSmallCardMainDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
            /// <summary>
            /// DataTable.NewRow calls this override, so each row the table creates is a
            /// pRptSmallCardMainRow built over the builder that DataTable supplies.
            /// </summary>
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) { return new pRptSmallCardMainRow(builder); }
            /// <summary>
            /// Tells DataTable which row type to use when it builds arrays of rows, matching the
            /// type NewRowFromBuilder returns.
            /// </summary>
            protected override global::System.Type GetRowType() { return typeof(pRptSmallCardMainRow); }
        }
        public partial class pRptSmallCardMainRow : global::System.Data.DataRow {
            /// <summary>
            /// Set once in the constructor, so code reaching this row's table needs no further
            /// cast.
            /// </summary>
            private pRptSmallCardMainDataTable tablepRptSmallCardMain;
            /// <summary>
            /// The cast succeeds for rows from NewRowFromBuilder, because the builder passed there
            /// belongs to a pRptSmallCardMainDataTable. A builder from a table of any other type
            /// would make it throw InvalidCastException.
            /// </summary>
            internal pRptSmallCardMainRow(global::System.Data.DataRowBuilder rb) : base(rb) { this.tablepRptSmallCardMain = ((pRptSmallCardMainDataTable)(this.Table)); }
        }
        /// <summary>
        /// The handler shape for typed row notices: the sender plus args that carry the row as
        /// pRptSmallCardMainRow.
        /// </summary>
        public delegate void pRptSmallCardMainRowChangeEventHandler(object sender, pRptSmallCardMainRowChangeEvent e);
        public class pRptSmallCardMainRowChangeEvent : global::System.EventArgs {
            /// <summary>
            /// Row and Action are set only here, and the private setters keep them fixed for the
            /// life of the args object.
            /// </summary>
            public pRptSmallCardMainRowChangeEvent(pRptSmallCardMainRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pRptSmallCardMainRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
