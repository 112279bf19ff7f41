/*
 * Pairs a read-only id with a settable URL for both a full image and a teaser.
 */
namespace ELNORO.Ralvavex.Models.Interfaces
{
    public interface IImage
    {
        public string ImageId { get; }
        public string ImageUrl { get; set; }
        public string TeaserImageId { get; }
        public string TeaserImageUrl { get; set; }
    }
}
