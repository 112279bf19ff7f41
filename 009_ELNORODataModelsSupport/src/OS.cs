/*
 * Holds an operating system's name and version as strings, both null until set.
 */
namespace ELNORO.Data.Models.Support
{
    public class OS
    {
        public string Name { get; set; }
        public string Version { get; set; }
    }
}
