/*
 * The static import makes SelectType here the enum nested in SelectProduct, not the one in Select.
 */
using static ELNORO.Ralvavex.Models.InvoiceScan.SelectProduct;

namespace ELNORO.Ralvavex.Models.InvoiceScan;

public class ProductSelectionData {

    public SelectType Type { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
    public bool Enabled { get; set; }
    public int Selected { get; set; }
}
