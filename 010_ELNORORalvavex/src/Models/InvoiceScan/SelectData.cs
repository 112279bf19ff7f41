/*
 * Defines view data for invoice scan input choices. Select items raise change notifications
 * through generated properties, and SelectListGroup groups them under a name. SelectProduct and
 * SelectProductData carry picks by category, product, container size or quantity.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan;

#pragma warning disable IDE0290 // Use primary constructor

namespace ELNORO.Ralvavex.Models.InvoiceScan;

public partial class Select : ObservableObject {
    [ObservableProperty]
    private SelectType _type;

    [ObservableProperty]
    private string _image;

    [ObservableProperty]
    private string _name;

    [ObservableProperty]
    private string _description;

    [ObservableProperty]
    private bool _enabled;

    [ObservableProperty]
    private bool _showLine;

    [ObservableProperty]
    private int _itemCount;

    /// <summary>
    /// Only the first four members have explicit values; Submitting continues at 4, and the rest
    /// count up to Info at 7.
    /// </summary>
    public enum SelectType {
        Add = 0,
        Scan = 1,
        File = 2,
        Image = 3,
        Submitting,
        Submitted,
        ServiceCenter,
        Info
    }
}

public class SelectArticle {

    public InvoiceScanGuiData InvoiceScanData { get; set; }
    public Article SelectedArticle { get; set; }
}


public class SelectInputInitData {

    public bool Pdf { get; set; }
    public bool Images { get; set; }
}

public class SelectListGroup : ObservableCollection<Select> {

    /// <summary>
    /// The base constructor copies the items, so later changes to the passed list do not reach the
    /// group.
    /// </summary>
    public SelectListGroup(List<Select> items, string name) : base(items) {
        Name = name;
    }
    public string Name { get; set; }
}

public class SelectProduct {

    public string Name { get; set; }
    public string Value { get; set; }
    public int Threshold { get; set; }
    public SelectType Type { get; set; }

    /// <summary>
    /// This is separate from Select.SelectType; Unknown is last, with value 4.
    /// </summary>
    public enum SelectType {
        Category,
        Product,
        ContainerSize,
        Quantity,
        Unknown
    }
}

public class SelectProductData {

    public List<SelectProduct> SelectProducts { get; set; }
    public SelectProduct.SelectType ActType { get; set; }
    public List<ELNORO.Data.Models.Ralvavex.InvoiceScan.Product.ProductData> ProductList { get; set; }
}
