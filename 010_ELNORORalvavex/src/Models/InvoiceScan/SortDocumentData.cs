using System;

namespace ELNORO.Ralvavex.Models.InvoiceScan;

public class SortDocumentData {
    public Guid Id { get; set; } // 문서 객체 아이디
    /// <summary>
    /// Position of the document when the documents are ordered.
    /// </summary>
    public int Order { get; set; } // 정렬 순서
    public int Size { get; set; } // 문서 파일의 크기
    public string MimeType { get; set; } // 문서 mime 타입
    /// <summary>
    /// Thumbnail bytes for image files; null for PDF files.
    /// </summary>
    public byte[] ThumbData { get; set; } // // 이미지 파일의 경우 썸네일 이미지의 바이트 배열, pdf 파일의 경우 null
    public string Page { get; set; }
}
