/*
 * Holds a user's name, e-mail and phone as strings, each null until set.
 */
namespace ELNORO.Data.Models.Support
{
    public class User
    {
        public string Name { get; set; }
        public string EMail { get; set; }
        public string Phone { get; set; }
    }
}
