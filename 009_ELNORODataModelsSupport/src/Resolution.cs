/*
 * Holds screen height, width and DPI as ints, each zero until assigned.
 */
namespace ELNORO.Data.Models.Support
{
    public class Resolution
    {
        public int Height { get; set; }
        public int Width { get; set; }
        public int DPI { get; set; }
    }
}
