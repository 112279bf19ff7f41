/*
 * Bundles OS, App, Device and User objects with carrier and request strings; the nested objects
 * stay null until assigned.
 */
namespace ELNORO.Data.Models.Support
{
    public class SupportData
    {
        public OS OS { get; set; }
        public App App { get; set; }
        public Device Device { get; set; }
        public string CarrierName { get; set; }
        public User User { get; set; }
        public string Request { get; set; }
    }
}
