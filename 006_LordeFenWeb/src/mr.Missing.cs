namespace LordeFen.Web {
    
    internal sealed partial class mr {
        
        internal sealed class actx {
            internal static readonly string s = "";
        }
        
        internal sealed class adev {
            internal static readonly string s = "";
        }
        
        internal sealed class adnz {
            internal static readonly string s = "";
        }
        
        internal sealed class adpl {
            internal static readonly string s = "";
        }
        
        internal sealed class aexq {
            internal static readonly string s = "";
        }
        
        internal sealed class ahrk {
            internal static readonly string s = "";
        }
        
        internal sealed class ajlw {
            internal static readonly string s = "";
        }
        
        internal sealed class ajpu {
            internal static readonly string s = "";
        }
        
        internal sealed class ajqa {
            internal static readonly string s = "";
        }
        
        internal sealed class ajqh {
            internal static readonly string s = "";
        }
        
        internal sealed class akaa {
            internal static readonly string s = "";
        }
        
        internal sealed class alik {
            internal static readonly string s = "";
        }
        
        internal sealed class alzn {
            internal static readonly string s = "";
        }
        
        internal sealed class amld {
            internal static readonly string s = "";
        }
        
        internal sealed class amuf {
            internal static readonly string s = "";
        }
        
        internal sealed class aoau {
            internal static readonly string s = "";
        }
        
        internal sealed class aohk {
            internal static readonly string s = "";
        }
        
        internal sealed class aoii {
            internal static readonly string s = "";
        }
        
        internal sealed class aook {
            internal static readonly string s = "";
        }
        
        internal sealed class aooy {
            internal static readonly string s = "";
        }
        
        internal sealed class apag {
            internal static readonly string s = "";
        }
        
        internal sealed class apcc {
            internal static readonly string s = "";
        }
        
        internal sealed class apcs {
            internal static readonly string s = "";
        }
        
        internal sealed class aphn {
            internal static readonly string s = "";
        }
        
        internal sealed class apml {
            internal static readonly string s = "";
        }
        
        internal sealed class apxf {
            internal static readonly string s = "";
        }
        
        internal sealed class aqjw {
            internal static readonly string s = "";
        }
        
        internal sealed class aqjx {
            internal static readonly string s = "";
        }
        
        internal sealed class aqlm {
            internal static readonly string s = "";
        }
        
        internal sealed class aqmd {
            internal static readonly string s = "";
        }
        
        internal sealed class aqmj {
            internal static readonly string s = "";
        }
        
        internal sealed class aqni {
            internal static readonly string s = "";
        }
        
        internal sealed class aqnj {
            internal static readonly string s = "";
        }
        
        internal sealed class aqnk {
            internal static readonly string s = "";
        }
        
        internal sealed class aqnl {
            internal static readonly string s = "";
        }
        
        internal sealed class aqof {
            internal static readonly string s = "";
        }
        
        internal sealed class aqog {
            internal static readonly string s = "";
        }
        
        internal sealed class aqoi {
            internal static readonly string s = "";
        }
        
        internal sealed class aqoj {
            internal static readonly string s = "";
        }
        
        internal sealed class aqom {
            internal static readonly string s = "";
        }
        
        internal sealed class aqoq {
            internal static readonly string s = "";
        }
        
        internal sealed class aqos {
            internal static readonly string s = "";
        }
        
        internal sealed class aqot {
            internal static readonly string s = "";
        }
        
        internal sealed class aqov {
            internal static readonly string s = "";
        }
        
        internal sealed class aqox {
            internal static readonly string s = "";
        }
        
        internal sealed class aqpc {
            internal static readonly string s = "";
        }
        
        internal sealed class aqpx {
            internal static readonly string s = "";
        }
        
        internal sealed class aqqa {
            internal static readonly string s = "";
        }
        
        internal sealed class aqqb {
            internal static readonly string s = "";
        }
        
        internal sealed class aqqf {
            internal static readonly string s = "";
        }
        
        internal sealed class aqqj {
            internal static readonly string s = "";
        }
        
        internal sealed class aqqm {
            internal static readonly string s = "";
        }
        
        internal sealed class aqqp {
            internal static readonly string s = "";
        }
        
        internal sealed class aqsj {
            internal static readonly string s = "";
        }
        
        internal sealed class aqsn {
            internal static readonly string s = "";
        }
        
        internal sealed class aqsq {
            internal static readonly string s = "";
        }
        
        internal sealed class aqxb {
            internal static readonly string s = "";
        }
        
        internal sealed class aqxe {
            internal static readonly string s = "";
        }
        
        internal sealed class aqxf {
            internal static readonly string s = "";
        }
        
        internal sealed class aqxg {
            internal static readonly string s = "";
        }
        
        internal sealed class arfb {
            internal static readonly string s = "";
        }
        
        internal sealed class arun {
            internal static readonly string s = "";
        }
        
        internal sealed class ascd {
            internal static readonly string s = "";
        }
        
        internal sealed class asne {
            internal static readonly string s = "";
        }
        
        internal sealed class asnf {
            internal static readonly string s = "";
            internal static readonly string s1 = "";
        }
        
        internal sealed class asop {
            internal static readonly string s = "";
        }
        
        internal sealed class atgc {
            internal static readonly string s = "";
        }
        
        internal sealed class atql {
            internal static readonly string s = "";
        }
        
        internal sealed class atqp {
            internal static readonly string s = "";
        }
        
        internal sealed class atqq {
            internal static readonly string s = "";
        }
        
        internal sealed class atsv {
            internal static readonly string s = "";
        }
        
        internal sealed class atsw {
            internal static readonly string s = "";
        }
        
        internal sealed class auac {
            internal static readonly string s = "";
        }
        
        internal sealed class auhs {
            internal static readonly string s = "";
        }
        
        internal sealed class auht {
            internal static readonly string s = "";
        }
        
        internal sealed class auhu {
            internal static readonly string s = "";
        }
        
        internal sealed class auhw {
            internal static readonly string s = "";
        }
        
        internal sealed class auhx {
            internal static readonly string s = "";
        }
        
        internal sealed class auhy {
            internal static readonly string s = "";
        }
        
        internal sealed class auhz {
            internal static readonly string s = "";
        }
        
        internal sealed class auib {
            internal static readonly string s = "";
        }
        
        internal sealed class auid {
            internal static readonly string s = "";
        }
        
        internal sealed class auim {
            internal static readonly string s = "";
        }
        
        internal sealed class aujd {
            internal static readonly string s = "";
        }
        
        internal sealed class aujo {
            internal static readonly string s = "";
        }
        
        internal sealed class aujp {
            internal static readonly string s = "";
        }
        
        internal sealed class auka {
            internal static readonly string s = "";
        }
        
        internal sealed class aukb {
            internal static readonly string s = "";
        }
        
        internal sealed class auko {
            internal static readonly string s = "";
        }
        
        internal sealed class aukx {
            internal static readonly string s = "";
        }
        
        internal sealed class aule {
            internal static readonly string s = "";
        }
        
        internal sealed class aulg {
            internal static readonly string s = "";
        }
        
        internal sealed class auln {
            internal static readonly string s = "";
        }
        
        internal sealed class aulv {
            internal static readonly string s = "";
        }
        
        internal sealed class aulw {
            internal static readonly string s = "";
        }
        
        internal sealed class aume {
            internal static readonly string s = "";
        }
        
        internal sealed class aumq {
            internal static readonly string s = "";
        }
        
        internal sealed class aumt {
            internal static readonly string s = "";
        }
        
        internal sealed class aumx {
            internal static readonly string s = "";
        }
        
        internal sealed class aunc {
            internal static readonly string s = "";
        }
        
        internal sealed class aund {
            internal static readonly string s = "";
        }
        
        internal sealed class aung {
            internal static readonly string s = "";
        }
        
        internal sealed class aunh {
            internal static readonly string s = "";
        }
        
        internal sealed class auni {
            internal static readonly string s = "";
        }
        
        internal sealed class aunj {
            internal static readonly string s = "";
        }
        
        internal sealed class aunk {
            internal static readonly string s = "";
        }
        
        internal sealed class aunl {
            internal static readonly string s = "";
        }
        
        internal sealed class aunm {
            internal static readonly string s = "";
        }
        
        internal sealed class aunn {
            internal static readonly string s = "";
        }
        
        internal sealed class auno {
            internal static readonly string getTypeCriteriaWIP = "";
            internal static readonly string s = "";
        }
        
        internal sealed class aunr {
            internal static readonly string s = "";
        }
        
        internal sealed class auns {
            internal static readonly string s = "";
        }
        
        internal sealed class aunw {
            internal static readonly string s = "";
        }
        
        internal sealed class auob {
            internal static readonly string s = "";
        }
        
        internal sealed class auod {
            internal static readonly string s = "";
        }
        
        internal sealed class auoe {
            internal static readonly string s = "";
        }
        
        internal sealed class auog {
            internal static readonly string s = "";
        }
        
        internal sealed class auok {
            internal static readonly string s = "";
        }
        
        internal sealed class auol {
            internal static readonly string s = "";
        }
        
        internal sealed class auom {
            internal static readonly string s = "";
        }
        
        internal sealed class auon {
            internal static readonly string s = "";
        }
        
        internal sealed class auot {
            internal static readonly string s = "";
        }
        
        internal sealed class auou {
            internal static readonly string s = "";
        }
        
        internal sealed class auov {
            internal static readonly string s = "";
        }
        
        internal sealed class auoz {
            internal static readonly string s = "";
        }
        
        internal sealed class aupi {
            internal static readonly string s = "";
        }
        
        internal sealed class aupl {
            internal static readonly string s = "";
        }
        
        internal sealed class aupn {
            internal static readonly string s = "";
        }
        
        internal sealed class auqh {
            internal static readonly string s = "";
        }
        
        internal sealed class auqi {
            internal static readonly string s = "";
        }
        
        internal sealed class auqj {
            internal static readonly string s = "";
        }
        
        internal sealed class auqk {
            internal static readonly string s = "";
        }
        
        internal sealed class auqz {
            internal static readonly string s = "";
        }
        
        internal sealed class aurm {
            internal static readonly string s = "";
        }
        
        internal sealed class aurs {
            internal static readonly string s = "";
        }
        
        internal sealed class aurw {
            internal static readonly string s = "";
        }
        
        internal sealed class ausy {
            internal static readonly string s = "";
        }
        
        internal sealed class auta {
            internal static readonly string s = "";
        }
        
        internal sealed class autb {
            internal static readonly string s = "";
        }
        
        internal sealed class autc {
            internal static readonly string s = "";
        }
        
        internal sealed class autd {
            internal static readonly string s = "";
        }
        
        internal sealed class aute {
            internal static readonly string s = "";
        }
        
        internal sealed class auth {
            internal static readonly string s = "";
        }
        
        internal sealed class auti {
            internal static readonly string s = "";
        }
        
        internal sealed class autm {
            internal static readonly string s = "";
        }
        
        internal sealed class autn {
            internal static readonly string s = "";
        }
        
        internal sealed class autt {
            internal static readonly string s = "";
        }
        
        internal sealed class autx {
            internal static readonly string s = "";
        }
        
        internal sealed class auua {
            internal static readonly string s = "";
        }
        
        internal sealed class auuc {
            internal static readonly string s = "";
        }
        
        internal sealed class auue {
            internal static readonly string s = "";
        }
        
        internal sealed class auug {
            internal static readonly string s = "";
        }
        
        internal sealed class auui {
            internal static readonly string s = "";
        }
        
        internal sealed class auur {
            internal static readonly string s = "";
        }
        
        internal sealed class auuy {
            internal static readonly string s = "";
        }
        
        internal sealed class auvs {
            internal static readonly string s = "";
        }
        
        internal sealed class auvt {
            internal static readonly string s = "";
        }
        
        internal sealed class auwc {
            internal static readonly string s = "";
        }
        
        internal sealed class auwh {
            internal static readonly string s = "";
        }
        
        internal sealed class auwj {
            internal static readonly string s = "";
        }
        
        internal sealed class auwu {
            internal static readonly string s = "";
        }
        
        internal sealed class auwz {
            internal static readonly string s = "";
        }
        
        internal sealed class auxc {
            internal static readonly string s = "";
        }
        
        internal sealed class auxd {
            internal static readonly string s = "";
        }
        
        internal sealed class auxg {
            internal static readonly string s = "";
        }
        
        internal sealed class auxh {
            internal static readonly string s = "";
        }
        
        internal sealed class auxu {
            internal static readonly string s = "";
        }
        
        internal sealed class auxx {
            internal static readonly string s = "";
        }
        
        internal sealed class auxy {
            internal static readonly string s = "";
        }
        
        internal sealed class auyb {
            internal static readonly string s = "";
        }
        
        internal sealed class auzf {
            internal static readonly string s = "";
        }
        
        internal sealed class auzm {
            internal static readonly string s = "";
        }
        
        internal sealed class auzu {
            internal static readonly string s = "";
        }
        
        internal sealed class auzw {
            internal static readonly string s = "";
        }
        
        internal sealed class auzz {
            internal static readonly string s = "";
        }
        
        internal sealed class avac {
            internal static readonly string s = "";
        }
        
        internal sealed class avak {
            internal static readonly string s = "";
        }
        
        internal sealed class avam {
            internal static readonly string s = "";
        }
        
        internal sealed class avav {
            internal static readonly string s = "";
        }
        
        internal sealed class avbe {
            internal static readonly string s = "";
        }
        
        internal sealed class avbj {
            internal static readonly string s = "";
        }
        
        internal sealed class avbl {
            internal static readonly string s = "";
        }
        
        internal sealed class avbm {
            internal static readonly string s = "";
        }
        
        internal sealed class avbo {
            internal static readonly string s = "";
        }
        
        internal sealed class avbs {
            internal static readonly string s = "";
        }
        
        internal sealed class avbt {
            internal static readonly string s = "";
        }
        
        internal sealed class avby {
            internal static readonly string s = "";
        }
        
        internal sealed class avcb {
            internal static readonly string s = "";
        }
        
        internal sealed class avcp {
            internal static readonly string s = "";
        }
        
        internal sealed class avcu {
            internal static readonly string s = "";
        }
        
        internal sealed class avda {
            internal static readonly string s = "";
        }
        
        internal sealed class avdb {
            internal static readonly string s = "";
        }
        
        internal sealed class avdg {
            internal static readonly string s = "";
        }
        
        internal sealed class avdj {
            internal static readonly string s = "";
        }
        
        internal sealed class avdk {
            internal static readonly string s = "";
        }
        
        internal sealed class avdn {
            internal static readonly string s = "";
        }
        
        internal sealed class avdo {
            internal static readonly string s = "";
        }
        
        internal sealed class avee {
            internal static readonly string s = "";
        }
        
        internal sealed class aves {
            internal static readonly string s = "";
        }
        
        internal sealed class avex {
            internal static readonly string s = "";
        }
        
        internal sealed class avfa {
            internal static readonly string s = "";
        }
        
        internal sealed class avfp {
            internal static readonly string s = "";
        }
        
        internal sealed class avfw {
            internal static readonly string s = "";
        }
        
        internal sealed class avfz {
            internal static readonly string s = "";
        }
        
        internal sealed class avgl {
            internal static readonly string s = "";
        }
        
        internal sealed class avgm {
            internal static readonly string s = "";
        }
        
        internal sealed class avhy {
            internal static readonly string s = "";
        }
        
        internal sealed class avhz {
            internal static readonly string s = "";
        }
        
        internal sealed class avno {
            internal static readonly string s = "";
        }
        
        internal sealed class avnv {
            internal static readonly string s = "";
        }
        
        internal sealed class avzi {
            internal static readonly string s = "";
        }
        
        internal sealed class awvk {
            internal static readonly string s = "";
        }
        
        internal sealed class awvl {
            internal static readonly string s = "";
        }
        
        internal sealed class awvm {
            internal static readonly string s = "";
        }
        
        internal sealed class axos {
            internal static readonly string s = "";
        }
        
        internal sealed class axot {
            internal static readonly string s = "";
        }
        
        internal sealed class getdata {
            internal static readonly string s_LocationData = "";
        }
        
        internal sealed class DataListItem {
            internal static readonly string ListItemMasterGetData_for_CommonFunction = "";
        }
        
        internal static readonly string GET_DepartmentType_MASTER_ByOrgId = "";
        internal static readonly string GET_Department_MASTER_ByOrgId = "";
        internal static readonly string GET_EmployeeTypeGroup_MASTER_ByOrgId = "";
        internal static readonly string getLegalEntityDetails = "";
    }
}
