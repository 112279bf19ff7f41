namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    /// <summary>
    /// Reports offline status for Ralvavex, the platform and invoice scanning, each as a flag
    /// paired with a text.
    /// </summary>
    public class WelvaZoOffline
    {
        public bool RalvavexOffline { get; set; }
        public string RalvavexText { get; set; }
        public bool PlatformOffline { get; set; }
        public string PlatformText { get; set; }
        public bool InvoiceScanOffline { get; set; }
        public string InvoiceScanText { get; set; }
    }
}
