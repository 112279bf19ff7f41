/*
 * Carries one news entry as plain settable properties with no logic, so any validation or defaults
 * must come from the code that fills it.
 */
using ELNORO.Data.Models.Movie;

namespace ELNORO.Data.Models.News;

public class NewsItem
{
    public DateTime Date { get; set; }
    public string Headline { get; set; }
    public string Id { get; set; }
    public string ImageUrl { get; set; }
    public bool IsForum { get; set; }
    public bool IsNew { get; set; }
    public bool IsRegional { get; set; }
    public string LocationId { get; set; }
    public string Overhead { get; set; }
    public DateTime PublishDate { get; set; }
    public string Teaser { get; set; }
    public string TeaserHeadline { get; set; }
    public string TeaserOverhead { get; set; }
    public string Text { get; set; }
    /// <summary>
    /// Written as Movie.Movie because a bare Movie here resolves to the ELNORO.Data.Models.Movie
    /// namespace, not the type.
    /// </summary>
    public List<Movie.Movie> Videos { get; set; }
}
