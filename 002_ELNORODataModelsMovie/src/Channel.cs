/*
 * Plain data holder pairing a channel's numeric Id with its Name.
 */
namespace ELNORO.Data.Models.Movie
{
    public class Channel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
