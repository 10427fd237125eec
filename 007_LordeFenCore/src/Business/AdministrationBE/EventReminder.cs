/*
 * Stores how many days before an event of a given type a reminder is due, per organisation,
 * together with the creating user and time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class EventReminder
    {
        public int Id { get; set; }
        public int EventTypeId { get; set; }
        public int ReminderBeforeDays { get; set; }
        public short OrgId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UserId { get; set; }
    }
}
