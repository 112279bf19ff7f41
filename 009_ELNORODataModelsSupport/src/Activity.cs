/*
 * Holds one activity record as a flat set of sixteen string properties with public getters and
 * setters. Nothing validates, defaults or links them, so each stays null until assigned, and the
 * order of assignment does not change the result.
 */
using System;
namespace ELNORO.Data.Models.Support
{
    public class Activity
    {
        public string CardNum { get; set; }
        public string Channel { get; set; }
        public string ContactId { get; set; }
        public string Device { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string OperatingSystem { get; set; }
        public string PhoneNum { get; set; }
        public string Request { get; set; }
        public string Topic { get; set; }
        public string RequestType { get; set; }
        public string AppVersion { get; set; }
        public string EventId { get; set; }
        public string PayWith { get; set; }
        public string PayType { get; set; }
    }
}
