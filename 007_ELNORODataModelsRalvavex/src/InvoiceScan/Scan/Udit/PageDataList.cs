/*
 * One page entry of a Document. Data is typed object, so its runtime type depends on whatever
 * fills it.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class PageDataList
    {
        public string Base64Data { get; set; }
        public object Data { get; set; }
        public string MimeType { get; set; }
        public string RuntimeFields { get; set; }
    }
}
