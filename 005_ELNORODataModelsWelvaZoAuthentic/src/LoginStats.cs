/*
 * Describes the client making a login: app type, app version, device and operating system.
 */
namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    public class LoginStats
    {
        public string AppType { get; set; }
        public string AppVersion { get; set; }
        public string Device { get; set; }
        public string OperatingSystem { get; set; }
    }
}
