/*
 * Pairs a device's name and version strings with a nested Resolution, which stays null until
 * assigned.
 */
namespace ELNORO.Data.Models.Support
{
    public class Device
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public Resolution Resolution { get; set; }
    }
}
