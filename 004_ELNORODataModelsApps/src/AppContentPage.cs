/*
 * Carries one content page's data in settable properties, with no logic or validation of its own.
 */
using System;

namespace ELNORO.Data.Models.Apps
{
    public class AppContentPage
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Content { get; set; }

        public string StyleSheet { get; set; }

        public string Type { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Both version bounds are plain strings, so nothing here checks their format or their
        /// order.
        /// </summary>
        public string MinVersion { get; set; }

        public string MaxVersion { get; set; }

        public bool Live { get; set; }

        public bool ShowAlways { get; set; }
    }
}
