/*
 * Customer data for an order: number, nullable birthdate, email, address and a collection of copy
 * email addresses.
 */
namespace ELNORO.Data.Models.Ralvavex.RequestData
{
    using System;
    using System.Collections.Generic;

    public class Customer
    {
        public string Number { get; set; }
        public DateTime? Birthdate { get; set; }
        public string Email { get; set; }
        public Address Address { get; set; }
        public ICollection<string> EmailCc { get; set; }
    }
}
