/*
 * Holds an access token and its type, and derives an absolute expiry time whenever expires_in is
 * assigned.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    using System;

    public class Token
    {
        private int _expires_in;

        public string access_token { get; set; }
        public string token_type { get; set; }
        public DateTime expires { get; private set; }
        public int expires_in
        {
            get => this._expires_in;
            set
            {
                this._expires_in = value;
                // Measured from the moment of assignment: setting 3600 gives an expires value one
                // hour after that moment in UTC. If the sum leaves the DateTime range, AddSeconds
                // throws.
                this.expires = DateTime.UtcNow.AddSeconds(this._expires_in);
            }
        }
    }
}
