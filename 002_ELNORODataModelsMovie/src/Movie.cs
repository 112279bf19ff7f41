/*
 * Plain data class for one movie record, carrying its metadata, media links, channel, crops,
 * related product ids, rating and publish flag.
 */
using ELNORO.Data.Models.Infrastructure;
using System;
using System.Collections.Generic;

namespace ELNORO.Data.Models.Movie
{
    public class Movie
    {
        public int Id { get; set; }

        public DateTime IssueDate { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Duration is kept as free text, so no time format is enforced here.
        /// </summary>
        public string Duration { get; set; }

        public string ThumbnailLink { get; set; }

        public string Mp4Link { get; set; }

        public string WebmLink { get; set; }

        public string MediaAssistantId { get; set; }

        public Channel Channel { get; set; }

        /// <summary>
        /// Crops and ProductIds have no initializer, so they stay null until assigned; check before
        /// iterating.
        /// </summary>
        public List<Crop> Crops { get; set; }

        public List<int> ProductIds { get; set; }

        /// <summary>
        /// Средна оценка.
        /// </summary>
        public float Rating { get; set; }

        /// <summary>
        /// Дали да се публикува.
        /// </summary>
        public bool Publish { get; set; }
    }
}
