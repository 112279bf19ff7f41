/*
 * Declares row types for the SQLite-net mapper. Each class maps to a named table, and five of them
 * use a string Key as primary key, so one key holds at most one row per table.
 * InvoiceScanCacheData is keyed by a Guid instead.
 */
using System;
using SQLite;

namespace ELNORO.Ralvavex.Models.Cache
{
    [Table("Cache")]
    public class CacheEntry
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The date is kept as text here, unlike the DateTime Date columns of the image and data
        /// cache rows.
        /// </summary>
        public string Date { get; set; }
    }

    [Table("Settings")]
    public class SettingsEntry
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }

    [Table("Login")]
    public class LoginEntry
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }

    [Table("ImageCache")]
    public class ImageCacheEntry
    {
        [PrimaryKey]
        public string Key { get; set; }

        public byte[] Value { get; set; }

        public DateTime Date { get; set; }

        public string Url { get; set; }
    }

    [Table("DataCache")]
    public class DataCacheEntry
    {
        [PrimaryKey]
        public string Key { get; set; }

        public byte[] Value { get; set; }

        public DateTime Date { get; set; }

        public string Url { get; set; }
    }

    [Table("InvoiceScanCache")]
    public class InvoiceScanCacheData {
        [PrimaryKey]
        public Guid ProcessId { get; set; }
        public string ProcessNumber { get; set; }
        public DateTime Date { get; set; }
        public int DocumentCount { get; set; }
        /// <summary>
        /// Ignored by the mapper, so IsLast is not stored and reads back as false.
        /// </summary>
        [Ignore]public bool IsLast { get; set; }
    }
}
