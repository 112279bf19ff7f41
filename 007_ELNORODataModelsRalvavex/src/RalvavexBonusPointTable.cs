/*
 * Refers to a table's PDF, image and thumbnail by URL strings, with a release date.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System;

    public class RalvavexBonusPointTable
    {
        public string PdfUrl { get; set; }
        public string ImageUrl { get; set; }
        public string ThumbnailUrl { get; set; }
        public DateTime ReleaseDate { get; set; }
    }
}
