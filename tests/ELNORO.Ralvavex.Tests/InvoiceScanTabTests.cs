using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.ViewModels.Base;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using Microsoft.Extensions.DependencyInjection;
using NativeMedia;

namespace ELNORO.Ralvavex.Tests;

/// <summary>The Sammeln tab: new receipts, unsent drafts, submitting and the sent receipts.</summary>
public class InvoiceScanTabTests
{
    private static readonly byte[] Jpeg = Convert.FromBase64String(
        "/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAP//////////////////////////////////////////////////////////////////////////////////////wgALCAABAAEBAREA/8QAFBABAAAAAAAAAAAAAAAAAAAAAP/aAAgBAQABPxA=");
    private static readonly byte[] Pdf = "%PDF-1.4\n1 0 obj<</Type/Catalog>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n"u8.ToArray();

    private static string Folder(params (string Name, byte[] Data)[] files)
    {
        var folder = Directory.CreateTempSubdirectory("ralvavex-files-").FullName;
        foreach (var (name, data) in files) File.WriteAllBytes(Path.Combine(folder, name), data);
        return folder;
    }

    /// <summary>Logged in, gallery a1.jpg and a2.jpg (different bytes), file picker beleg.pdf and beleg.txt.</summary>
    private static async Task<AppSession> StartAsync()
    {
        MediaGallery.GalleryFolder = Folder(("a1.jpg", Jpeg), ("a2.jpg", [.. Jpeg, 0xFF, 0xD9]));
        Host.Device.FilesFolder = Folder(("beleg.pdf", Pdf), ("beleg.txt", "hello receipt"u8.ToArray()));
        var s = await AppSession.StartAsync(card: "4711001", password: "Ralvavex#1");
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/"));
        return s;
    }

    private static async Task<InvoiceScanViewModel> MenuAsync(AppSession s)
    {
        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/Invoice"));
        return await s.PageModelAsync<InvoiceScanViewModel>();
    }

    private static Select Entry(IEnumerable<SelectListGroup> groups, Select.SelectType type) => groups.SelectMany(g => g).First(i => i.Type == type);

    /// <summary>"Beleg einreichen" on the tab: the documents page of a new receipt.</summary>
    private static async Task<DocumentsViewModel> NewReceiptAsync(AppSession s)
    {
        var menu = await MenuAsync(s);
        await s.TapAsync(menu.GetPageDetailsCommand, Entry(menu.ItemList, Select.SelectType.Add));
        return await s.PageModelAsync<DocumentsViewModel>();
    }

    /// <summary>Picks from the gallery; the documents page takes the images once it has appeared again.</summary>
    private static async Task FromGalleryAsync(AppSession s, DocumentsViewModel docs)
    {
        var count = docs.DocumentList.Count;
        await s.TapAsync(docs.SelectInputItemCommand, Entry(docs.InputItemList, Select.SelectType.Image));
        await s.TapAsync((await s.PageModelAsync<SelectInvoiceImageViewModel>()).SelectInvoiceCommand);
        await s.UntilAsync(() => docs.DocumentList.Count != count || s.Top.BindingContext is DocumentsErrorViewModel);
    }

    /// <summary>Picks the file picker's files; a refused file leads to the error page.</summary>
    private static async Task<DocumentsErrorViewModel> FromFilesAsync(AppSession s, DocumentsViewModel docs)
    {
        await s.TapAsync(docs.SelectInputItemCommand, Entry(docs.InputItemList, Select.SelectType.File));
        await s.TapAsync((await s.PageModelAsync<SelectInvoiceViewModel>()).SelectInvoiceCommand);
        return await s.PageModelAsync<DocumentsErrorViewModel>();
    }

    /// <summary>A new receipt of the two gallery images, finished: the submit page.</summary>
    private static async Task<SubmitInvoiceViewModel> DraftAsync(AppSession s)
    {
        var docs = await NewReceiptAsync(s);
        await FromGalleryAsync(s, docs);
        await s.TapAsync(docs.FinishedDocumentsTapCommand);
        return await s.PageModelAsync<SubmitInvoiceViewModel>();
    }

    private static List<string> Pages(DocumentsViewModel docs) => [.. docs.DocumentList.Select(d => $"{d.Order}:{d.Page}")];

    [Fact]
    public async Task A_new_receipt_takes_gallery_pages_to_reorder_delete_and_view_a_PDF_file_and_refuses_a_text_file()
    {
        await using var s = await StartAsync();
        var docs = await NewReceiptAsync(s);
        await FromGalleryAsync(s, docs);
        var (first, second) = (docs.DocumentList[0], docs.DocumentList[1]);

        await s.TapAsync(docs.DocumentDragStartingCommand, second);
        await s.TapAsync(docs.DocumentDragOverCommand, first);
        Assert.Equal([second.Id, first.Id], docs.DocumentList.Select(d => d.Id));
        Assert.Equal(["0:Seite 1", "1:Seite 2"], Pages(docs));

        await s.TapAsync(docs.EditDocumentsTapCommand);
        await s.TapAsync(docs.DocumentTapCommand, second);
        Assert.Contains("Dokument löschen?", await s.AnswerAsync("1"));
        Assert.Equal([first.Id], docs.DocumentList.Select(d => d.Id));
        Assert.Equal(["0:Seite 1"], Pages(docs));

        await s.TapAsync(docs.EditDocumentsTapCommand);
        await s.TapAsync(docs.DocumentTapCommand, first);
        Assert.Equal(Jpeg, (await s.PageModelAsync<ImageViewModel>()).Image);

        docs = await NewReceiptAsync(s);
        var error = await FromFilesAsync(s, docs);
        Assert.Contains("'beleg.txt' ist weder PDF noch JPG", error.ErrorText);
        await s.TapAsync(error.CloseTabbedCommand);
        Assert.Equal("application/pdf", Assert.Single(docs.DocumentList).MimeType);
        Assert.False(docs.AddDocumentsEnabled);
        await s.TapAsync(docs.DocumentTapCommand, docs.DocumentList[0]);
        Assert.Equal(Pdf, (await s.PageModelAsync<PdfViewerViewModel>()).PdfDocumentStream);
    }

    [Fact]
    public async Task A_saved_draft_is_listed_with_its_document_count_and_reopens_with_its_pages_until_deleted()
    {
        await using var s = await StartAsync();
        var submit = await DraftAsync(s);
        await s.TapAsync(submit.SaveInvoiceScanTapCommand);
        var saved = await s.PageModelAsync<SavedInvoiceScansViewModel>();
        var draft = Assert.Single(saved.ItemList);
        Assert.Equal(2, draft.DocumentCount);
        Assert.Equal(1, Entry((await MenuAsync(s)).ItemList, Select.SelectType.Submitting).ItemCount);

        await s.TapAsync((await MenuAsync(s)).GetPageDetailsCommand, Entry((await MenuAsync(s)).ItemList, Select.SelectType.Submitting));
        saved = await s.PageModelAsync<SavedInvoiceScansViewModel>();
        await s.TapAsync(saved.InvoiceScanDataSelectedCommand, saved.ItemList[0]);
        submit = await s.PageModelAsync<SubmitInvoiceViewModel>();
        Assert.Equal(draft.ProcessNumber, submit.InvoiceScanData.ProcessNumber);
        await s.TapAsync(submit.DocumentsTapCommand);
        var docs = await s.PageModelAsync<DocumentsViewModel>();
        Assert.Equal(["0:Seite 1", "1:Seite 2"], Pages(docs));
        await s.TapAsync(docs.DocumentTapCommand, docs.DocumentList[1]);
        Assert.Equal([.. Jpeg, 0xFF, 0xD9], (await s.PageModelAsync<ImageViewModel>()).Image);

        await s.DoAsync(() => Shell.Current.GoToAsync("../.."));
        submit = await s.PageModelAsync<SubmitInvoiceViewModel>();
        await s.TapAsync(submit.DeleteInvoiceScanTapCommand);
        Assert.Contains("Beleg löschen?", await s.AnswerAsync("1"));
        saved = await s.PageModelAsync<SavedInvoiceScansViewModel>();
        Assert.Empty(saved.ItemList);
        Assert.Empty(s.Services.GetRequiredService<IRepository>().GetInvoiceScanCacheData());
    }

    [Fact]
    public async Task A_submitted_receipt_shows_its_process_number_and_reaches_the_server()
    {
        await using var s = await StartAsync();
        var submit = await DraftAsync(s);
        await s.TapAsync(submit.SubmitInvoiceScanTapCommand);
        Assert.Contains("Mit dem Absenden bestätige ich", await s.AnswerAsync("1"));

        var result = await s.PageModelAsync<SubmittingInvoiceViewModel>();
        await s.UntilAsync(() => result.ShowResult);
        Assert.Equal(submit.InvoiceScanData.ProcessNumber, result.ProcessNumber);
        Assert.Equal("wurde übermittelt.", result.ResultSubmitMessage);
        Assert.StartsWith("Vielen Dank! Ihr Beleg wird derzeit bearbeitet.", result.ResultMessage);
        lock (s.Store.Sync)
            Assert.Equal(2, s.Store.ByCard("4711001").Invoices.Single(i => i.ProcessNumber == result.ProcessNumber).Documents.Count);
        Assert.Empty(s.Services.GetRequiredService<IRepository>().GetInvoiceScanCacheData());
    }

    [Fact]
    public async Task Sent_receipts_by_date_range_legend_detail_with_items_PDF_and_a_child_receipt()
    {
        await using var s = await StartAsync();
        var menu = await MenuAsync(s);
        await s.TapAsync(menu.GetPageDetailsCommand, Entry(menu.ItemList, Select.SelectType.Submitted));
        var list = await s.PageModelAsync<TransactionsViewModel>();
        // Set as in the pickers, whose changed date reloads the list.
        await s.DoAsync(() => { list.EndDate = DateTime.Today.AddDays(-300); list.StartDate = DateTime.Today.AddDays(-400); });
        await s.UntilAsync(() => !list.IsRefreshing);
        Assert.Empty(list.ItemList);

        await s.DoAsync(() => list.StartDate = DateTime.Today.AddDays(-60));
        await s.UntilAsync(() => list.ItemList.Count == 6);

        await s.TapAsync(list.ShowInfoCommand);
        await s.PageModelAsync<TransactionLegendViewModel>();
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));

        await s.TapAsync(list.GetTransactionDetailsCommand, list.ItemList.Single(t => t.InvoiceNumber == "R-558120"));
        var detail = await s.PageModelAsync<TransactionViewModel>();
        Assert.Equal(2600, detail.Transaction.Points);
        Assert.Equal(["Ralvadur Plus 5 l", "Ralvafix 1 l"], detail.Transaction.InvoiceItems.Select(i => i.Name));
        Assert.True(detail.ShowPdfVisible);
        await s.TapAsync(detail.ShowInvoiceTabbedCommand);
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString((await s.PageModelAsync<PdfViewerViewModel>()).PdfDocumentStream));
        await s.DoAsync(() => Shell.Current.GoToAsync("../.."));

        list = await s.PageModelAsync<TransactionsViewModel>();
        await s.TapAsync(list.GetTransactionDetailsCommand, list.ItemList.Single(t => t.ChildTransactions?.Count == 2));
        var parent = await s.PageModelAsync<TransactionViewModel>();
        Assert.True(parent.ShowSplitt);
        var child = parent.Transaction.ChildTransactions.Single(c => c.Status == "1");
        await s.TapAsync(parent.GetTransactionDetailsCommand, child);
        detail = await s.PageModelAsync<TransactionViewModel>();
        Assert.NotSame(parent, detail);
        Assert.Equal(700, detail.Transaction.Points);
        Assert.Equal(parent.Transaction.ProcessNumber, detail.Transaction.ParentProcessNumber);
    }
}
