/*
 * Holds one lock row as read by the blockade manager: holder, machine, creation date and guid.
 */
using System;

namespace elmeTia.Utilities.Session.Entity
{
    public class ClE_Blockade
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public DateTime Date { get; set; }
        public string MachineName { get; set; }
        public Guid Guid { get; set; }
    }
}
