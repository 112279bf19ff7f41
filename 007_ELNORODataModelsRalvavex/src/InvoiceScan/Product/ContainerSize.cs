/*
 * Describes one container size of a product: unit, optional threshold, bonus points and three
 * string identifiers.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Product
{
    public class ContainerSize
    {
        public string Unit { get; set; }
        /// <summary>
        /// Nullable, unlike Bonuspoints, so an unset threshold stays null.
        /// </summary>
        public int? Treshhold { get; set; }
        public int Bonuspoints { get; set; }
        public string MaterialNo { get; set; }
        public string IntegrationsId { get; set; }
        public string EAN { get; set; }
    }
}
