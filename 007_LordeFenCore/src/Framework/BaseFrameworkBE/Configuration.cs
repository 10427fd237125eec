/*
 * Holds module, setting, local-device and configuration-item values for one organisation in a
 * single flat object. The first groups are string backing fields with pass-through properties, so
 * ids and flags arrive as text. The later typed auto-properties carry the configuration level,
 * source, users and a key/value pair. No property parses, validates or defaults anything beyond
 * the language defaults.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class Configuration
    {
        /// <summary>
        /// Module ids, type ids and the obsolete flag are all strings here and null until set, so a
        /// caller that needs a number or boolean converts the value itself.
        /// </summary>
        private string _ModuleID;
        private string _ModuleTitle;
        private string _ModuleRemark;
        private string _ModuleTypeId;
        private string _ModuleTitleResourceKey;
        private string _ModuleIsObsolete;


        /// <summary>
        /// The module item key/value pair, with its validation description and type.
        /// </summary>
        private string _ModuleItemKey;
        private string _ModuleItemValue;
        private string _ModuleValidationDescription;
        private string _ModuleValidationType;

        private string _ModuleRowID;

        /// <summary>
        /// The setting item id, key and value: a second key/value pair, distinct from the module
        /// item pair above.
        /// </summary>
        private string _SettingItemValueID;
        private string _SettingItemValue;
        private string _SettingItemKey;

        private string _LocalSettingsMachineTitle;
        private string _LocalSettingsDevicePath;
        private string _LocalSettingsDeviceID;
        /// <summary>
        /// OrgId is the only int among the leading members; each property after it reads and writes
        /// only its matching underscore field, with no other logic.
        /// </summary>
        public int OrgId { get; set; }
        public string ModuleID
        {
            get { return _ModuleID; }
            set { _ModuleID = value; }
        }
        public string ModuleTitle
        {
            get { return _ModuleTitle; }
            set { _ModuleTitle = value; }
        }
        public string ModuleRemark
        {
            get { return _ModuleRemark; }
            set { _ModuleRemark = value; }
        }
        public string ModuleTypeId
        {
            get { return _ModuleTypeId; }
            set { _ModuleTypeId = value; }
        }
        public string ModuleTitleResourceKey
        {
            get { return _ModuleTitleResourceKey; }
            set { _ModuleTitleResourceKey = value; }
        }
        /// <summary>
        /// The obsolete flag is a string, so a value such as "true" or "1" stays text until the
        /// caller interprets it.
        /// </summary>
        public string ModuleIsObsolete
        {
            get { return _ModuleIsObsolete; }
            set { _ModuleIsObsolete = value; }
        }

        public string ModuleItemKey
        {
            get { return _ModuleItemKey; }
            set { _ModuleItemKey = value; }
        }
        public string ModuleItemValue
        {
            get { return _ModuleItemValue; }
            set { _ModuleItemValue = value; }
        }
        public string ModuleValidationDescription
        {
            get { return _ModuleValidationDescription; }
            set { _ModuleValidationDescription = value; }
        }
        public string ModuleValidationType
        {
            get { return _ModuleValidationType; }
            set { _ModuleValidationType = value; }
        }
        public string ModuleRowID
        {
            get { return _ModuleRowID; }
            set { _ModuleRowID = value; }
        }

        public string SettingItemValueID
        {
            get { return _SettingItemValueID; }
            set { _SettingItemValueID = value; }
        }
        public string SettingItemKey
        {
            get { return _SettingItemKey; }
            set { _SettingItemKey = value; }
        }
        public string SettingItemValue
        {
            get { return _SettingItemValue; }
            set { _SettingItemValue = value; }
        }

        public string LocalSettingsDevicePath
        {
            get { return _LocalSettingsDevicePath; }
            set { _LocalSettingsDevicePath = value; }
        }
        public string LocalSettingsMachineTitle
        {
            get { return _LocalSettingsMachineTitle; }
            set { _LocalSettingsMachineTitle = value; }
        }
        public string LocalSettingsDeviceID
        {
            get { return _LocalSettingsDeviceID; }
            set { _LocalSettingsDeviceID = value; }
        }


        /// <summary>
        /// Typed configuration members: the level id and name, a source type and source id, the
        /// creating and updating user ids, and the configuration id.
        /// </summary>
        public int ConfigLevelId { get; set; }
        public string ConfigLevelName { get; set; }
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public int ConfigurationId { get; set; }
        public bool IsApplyAll { get; set; }
        /// <summary>
        /// A third key/value pair, separate from ModuleItemKey/Value and SettingItemKey/Value; each
        /// pair is read and written independently.
        /// </summary>
        public string ConfigurationItemKey { get; set; }
        public string ConfigurationItemValue { get; set; }
    }
}
