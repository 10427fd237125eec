/*
 * Names a record by table, id and organisation, with a status flag.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    public class ObsoleteItem
    {
        /// <summary>
        /// The initializer makes Status true on construction, unlike plain bool properties, which
        /// start false.
        /// </summary>
        private bool _Status=true;

        public bool Status
        {
            get
            {
                return (this._Status);
            }

            set
            {
                this._Status = value;
            }
        }

        public string TableName { get; set; }
        public int Id { get; set; }
        public int OrgId { get; set; }
    }
}
