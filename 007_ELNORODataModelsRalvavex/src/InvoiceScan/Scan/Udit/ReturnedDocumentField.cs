/*
 * One node of a recursive field tree: ReturnedDocumentFields holds child nodes of the same type.
 * The type mixes document-level members (OCR page text, document type, classification, rejection,
 * page properties) with field-level members (id, name, value, table row and column, validity,
 * confidence, position, alternatives). Nothing here decides which members are filled.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System.Collections.Generic;

    public class ReturnedDocumentField
    {
        public string __type { get; set; }
        public string DocumentId { get; set; }
        public List<ReturnedDocumentField> ReturnedDocumentFields { get; set; }
        public List<string> PageTextOcrs { get; set; }
        public DocumentType DocumentType { get; set; }
        public string ErrorDescription { get; set; }
        public bool ClassificationConfident { get; set; }
        public List<ClassificationResult> ClassificationResults { get; set; }
        public bool Rejected { get; set; }
        public string RejectedReason { get; set; }
        public List<PageProperty> PageProperties { get; set; }
        public string Id { get; set; }
        public int TableRow { get; set; }
        public int TableColumn { get; set; }
        /// <summary>
        /// Typed object, so its runtime type depends on how it is filled and must be checked before
        /// casting.
        /// </summary>
        public object Value { get; set; }
        public string Name { get; set; }
        public bool Valid { get; set; }
        public bool ReviewForcedValid { get; set; }
        public bool Verified { get; set; }
        public double Confidence { get; set; }
        public string ReviewForcedValidDescription { get; set; }
        public bool ExtractionConfident { get; set; }
        /// <summary>
        /// Left, Top, Width and Height, together with PageIndex, place the field on one page; all
        /// of them default to 0.
        /// </summary>
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int PageIndex { get; set; }
        public List<DocumentFieldAlternative> DocumentFieldAlternatives { get; set; }
        public List<string> TableCells { get; set; }
    }
}
