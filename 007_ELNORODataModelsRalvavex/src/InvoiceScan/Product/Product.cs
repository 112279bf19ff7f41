/*
 * A named product with an SapNo and its ContainerSize list, which stays null until assigned.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Product
{
    using System.Collections.Generic;

    public class Product
    {
        public string Name { get; set; }
        public string SapNo { get; set; }
        public List<ContainerSize> ContainerSizes { get; set; }
    }
}
