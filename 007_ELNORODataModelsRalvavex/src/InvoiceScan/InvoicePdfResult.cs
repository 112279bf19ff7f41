/*
 * Pairs a byte payload with a StatusCode; Ok is the enum's zero member, so a new result reads as
 * Ok until StatusCode is set.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    public class InvoicePdfResult
    {
        public byte[] Data { get; set; }
        public StatusCode StatusCode { get; set; }
    }

    public enum StatusCode
    {
        Ok = 0,
        Unknown = 64,
        NotFound = 0x0002,
    }
}
