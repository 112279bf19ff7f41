/*
 * Groups Product entries under a name, at the top of the ProductData, Product, ContainerSize
 * nesting.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Product
{
    using System.Collections.Generic;

    public class ProductData
    {
        public string Name { get; set; }
        public List<Product> Products { get; set; }
    }
}
