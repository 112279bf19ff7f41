/*
 * Holds an ordering customer's name and postal address as plain strings; nothing here validates or
 * requires any field, so each one may be null.
 */
namespace ELNORO.Data.Models.Ralvavex.RequestData
{
    /// <summary>
    /// Postal address of an ordering customer.
    /// </summary>
    public class Address
    {
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
    }
}
