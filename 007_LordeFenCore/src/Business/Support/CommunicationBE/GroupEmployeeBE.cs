/*
 * Holds an employee group definition together with its member sources. GroupEmployeeMaster carries
 * the group's title, code, flags and owner. Its GroupEmployeeSourceList holds GroupEmployeetSource
 * rows, each naming one source by type id, id, code, name and email.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class GroupEmployeeMaster
    {
        /// <summary>
        /// Starting the list empty lets a new master be added to without a null check, though the
        /// public setter can still replace it with null.
        /// </summary>
        public GroupEmployeeMaster()
        {
            GroupEmployeeSourceList = new List<GroupEmployeetSource>();
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public bool IsRegistrationRequired { get; set; }
        public bool IsSendMail { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsRegistered { get; set; }
        public bool IsTask { get; set; }
        public bool IsHoliday { get; set; }
        public int StatusId { get; set; }
        public short OrgId { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public int StoreLocationId { get; set; }
        public string IsObsoleteStatus { get; set; }
        public List<GroupEmployeetSource> GroupEmployeeSourceList { get; set; }
    }

    public class GroupEmployeetSource
    {
        public int Id { get; set; }
        public int CalenderEventMasterId { get; set; }
        /// <summary>
        /// GroupEmployeeMasterId is an int, like GroupEmployeeMaster.Id, but nothing here sets it
        /// from the owning master when a row is added to the list.
        /// </summary>
        public int GroupEmployeeMasterId { get; set; }
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public int StatusId { get; set; }
        public bool IsObsolete { get; set; }
        public long UserId { get; set; }
        public string Email { get; set; }
    }
}
