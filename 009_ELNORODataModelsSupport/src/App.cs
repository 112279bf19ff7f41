/*
 * Holds an app's name and version as plain strings, both null until set.
 */
namespace ELNORO.Data.Models.Support
{
    public class App
    {
        public string Name { get; set; }
        public string Version { get; set; }
    }
}
