/*
 * Builds the cell and edit templates for the transaction columns: each template creates a
 * vertically centered Label whose Text is bound to one property of an InvoiceTransaction. The
 * binding methods each supply a typed binding for one property, and every template property pairs
 * one of them with the shared label builder below.
 */
using CommunityToolkit.Mvvm.Input;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Data.Models.WelvaZo.Authentication;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using InvoiceTransaction = ELNORO.Ralvavex.Models.InvoiceScan.InvoiceTransaction;

namespace ELNORO.Ralvavex.Views.InvoiceScan;

public partial class TransactionsView : ContentPageBase
{
    /// <summary>
    /// Takes a binding factory rather than a single binding so that each label the template creates
    /// gets its own new binding instance; the lambda runs once for every created cell.
    /// </summary>
    private static DataTemplate CreateTransactionCellTemplate(Func<BindingBase> createBinding) =>
        new(() =>
        {
            var label = new Label { VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, createBinding());
            return label;
        });

    /// <summary>
    /// Each binding method builds a typed binding from a lambda that reads one property from the
    /// cell's binding context, which is expected to be an InvoiceTransaction.
    /// </summary>
    private static BindingBase ProcessNumberBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.ProcessNumber);

    private static BindingBase ParentInvoiceIdBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.ParentInvoiceId);

    /// <summary>
    /// Unlike the other bindings, this one fixes the mode to OneWay instead of taking the target
    /// property's default.
    /// </summary>
    private static BindingBase ParentProcessNumberBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.ParentProcessNumber, BindingMode.OneWay);

    private static BindingBase TimestampBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.Timestamp);

    private static BindingBase DistributerNameBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.DistributerName);

    private static BindingBase PointsBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.Points);

    private static BindingBase StatusBinding() =>
        Binding.Create(static (InvoiceTransaction transaction) => transaction.Status);

    /// <summary>
    /// Expression-bodied, so each read of a template property builds a new DataTemplate.
    /// </summary>
    private static DataTemplate ProcessNumberCellTemplate => CreateTransactionCellTemplate(ProcessNumberBinding);

    private static DataTemplate ParentInvoiceIdCellTemplate => CreateTransactionCellTemplate(ParentInvoiceIdBinding);

    private static DataTemplate ParentProcessNumberCellTemplate => CreateTransactionCellTemplate(ParentProcessNumberBinding);

    private static DataTemplate TimestampCellTemplate => CreateTransactionCellTemplate(TimestampBinding);

    private static DataTemplate DistributerNameCellTemplate => CreateTransactionCellTemplate(DistributerNameBinding);

    private static DataTemplate DistributerNameEditTemplate => CreateTransactionCellTemplate(DistributerNameBinding);

    private static DataTemplate PointsCellTemplate => CreateTransactionCellTemplate(PointsBinding);

    private static DataTemplate PointsEditTemplate => CreateTransactionCellTemplate(PointsBinding);

    private static DataTemplate StatusCellTemplate => CreateTransactionCellTemplate(StatusBinding);
}
