/*
 * Describes one document for a job: content as Data or Base64Data, type and folder ids, name and
 * file path, MIME type, per-page entries in PageDataList, and flags that choose which output comes
 * back. Both bool flags are false unless set.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System.Collections.Generic;

    public class Document
    {
        public string Data { get; set; }
        public string Base64Data { get; set; }
        public DocumentGroup DocumentGroup { get; set; }
        public string DocumentTypeId { get; set; }
        public string DocumentTypeName { get; set; }
        public string FieldsToReturn { get; set; }
        public string FolderTypeId { get; set; }
        public string FolderId { get; set; }
        public string FilePath { get; set; }
        public string DocumentName { get; set; }
        public string PageImageDataCollection { get; set; }
        public string MimeType { get; set; }
        /// <summary>
        /// Per-page content; each entry has its own base64 data, MIME type and runtime fields.
        /// </summary>
        public List<PageDataList> PageDataList { get; set; }
        public bool ReturnAllFields { get; set; }
        public string RuntimeFields { get; set; }
        public bool ReturnFullTextOcr { get; set; }
    }
}
