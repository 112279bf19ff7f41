/*
 * Drives the receipt tab of the full app through AppSession the way a user would. Each test logs
 * in on a fresh session whose photo gallery and file picker read prepared temp folders, then taps
 * commands, answers dialogs and waits for the expected page model on top. The helpers build on one
 * another: opening the tab menu, starting a new receipt's documents page, filling it from the
 * gallery or the files, and finishing it to the submit page. Results are checked in the view
 * models and in the in-process server's store, which is read under its Sync lock.
 */
using System.Reflection;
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
    /// <summary>
    /// Gallery image content; opened pages are compared with these bytes exactly.
    /// </summary>
    private static readonly byte[] Jpeg = [0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0x00, 0xFF, 0xD9];
    /// <summary>
    /// A minimal PDF; the viewer test expects these same bytes back.
    /// </summary>
    private static readonly byte[] Pdf = "%PDF-1.4\n1 0 obj<</Type/Catalog>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n"u8.ToArray();

    private static string Folder(params (string Name, byte[] Data)[] files)
    {
        // Each call makes a new temp folder, so files written by earlier tests are not seen.
        var folder = Directory.CreateTempSubdirectory("ralvavex-files-").FullName;
        foreach (var (name, data) in files) File.WriteAllBytes(Path.Combine(folder, name), data);
        return folder;
    }

    /// <summary>Logged in, gallery a1.jpg and a2.jpg (different bytes), file picker beleg.pdf and beleg.txt.</summary>
    private static async Task<AppSession> StartAsync()
    {
        // Both folders are static and are set before the session starts; the assembly runs tests
        // one at a time, so each test sees its own folders. The second image has two more bytes
        // than the first, so a viewer can tell page 2 from page 1.
        MediaGallery.GalleryFolder = Folder(("a1.jpg", Jpeg), ("a2.jpg", [.. Jpeg, 0xFF, 0xD9]));
        Host.Device.FilesFolder = Folder(("beleg.pdf", Pdf), ("beleg.txt", "hello receipt"u8.ToArray()));
        var s = await AppSession.StartAsync();
        var login = await s.PageModelAsync<ViewModels.User.LoginViewModel>();
        await s.DoAsync(() => { login.UserName = "4711001"; login.Password = "Ralvavex#1"; });
        await s.TapAsync(login.LoginTappedCommand);
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/"));
        return s;
    }

    private static async Task<InvoiceScanViewModel> MenuAsync(AppSession s)
    {
        // The absolute route selects the tab from any page, so the helpers can be called again in
        // the middle of a test.
        await s.DoAsync(() => Shell.Current.GoToAsync("//Tabs/Invoice"));
        return await s.PageModelAsync<InvoiceScanViewModel>();
    }

    /// <summary>
    /// Flattens all groups and takes the first entry of the given type; First throws if there is
    /// none.
    /// </summary>
    private static Select Entry(IEnumerable<SelectListGroup> groups, Select.SelectType type) => groups.SelectMany(g => g).First(i => i.Type == type);

    /// <summary>"Beleg einreichen" on the tab: the documents page of a new receipt.</summary>
    private static async Task<DocumentsViewModel> NewReceiptAsync(AppSession s)
    {
        var menu = await MenuAsync(s);
        await s.TapAsync(menu.GetPageDetailsCommand, Entry(menu.ItemList, Select.SelectType.Add));
        return await s.PageModelAsync<DocumentsViewModel>();
    }

    /// <summary>The documents page takes the picked images once it has appeared again.</summary>
    private static async Task FromGalleryAsync(AppSession s, DocumentsViewModel docs)
    {
        // The count is read before picking because the list changes only after the page reappears.
        // The wait ends on a new count or on the error page; if neither comes, UntilAsync times
        // out after 20 seconds.
        var count = docs.DocumentList.Count;
        await s.TapAsync(docs.SelectInputItemCommand, Entry(docs.InputItemList, Select.SelectType.Image));
        await s.TapAsync((await s.PageModelAsync<SelectInvoiceImageViewModel>()).SelectInvoiceCommand);
        await s.UntilAsync(() => docs.DocumentList.Count != count || s.Top.BindingContext is DocumentsErrorViewModel);
    }

    private static async Task<DocumentsErrorViewModel> FromFilesAsync(AppSession s, DocumentsViewModel docs)
    {
        // The picker offers both files in the folder, and beleg.txt is refused, so this helper
        // waits for the error page.
        await s.TapAsync(docs.SelectInputItemCommand, Entry(docs.InputItemList, Select.SelectType.File));
        await s.TapAsync((await s.PageModelAsync<SelectInvoiceViewModel>()).SelectInvoiceCommand);
        return await s.PageModelAsync<DocumentsErrorViewModel>();
    }

    /// <summary>A new receipt of the two gallery images, finished: the submit page.</summary>
    private static async Task<SubmitInvoiceViewModel> DraftAsync(AppSession s)
    {
        // Two gallery pages, so a draft made here has DocumentCount 2.
        var docs = await NewReceiptAsync(s);
        await FromGalleryAsync(s, docs);
        await s.TapAsync(docs.FinishedDocumentsTapCommand);
        return await s.PageModelAsync<SubmitInvoiceViewModel>();
    }

    /// <summary>
    /// Formats each document as "Order:Page", for example "0:Seite 1", so order and page label are
    /// checked together.
    /// </summary>
    private static List<string> Pages(DocumentsViewModel docs) => [.. docs.DocumentList.Select(d => $"{d.Order}:{d.Page}")];

    [Fact]
    public async Task A_new_receipt_takes_gallery_pages_to_reorder_delete_and_view_a_PDF_file_and_refuses_a_text_file()
    {
        await using var s = await StartAsync();
        var docs = await NewReceiptAsync(s);
        await FromGalleryAsync(s, docs);
        var (first, second) = (docs.DocumentList[0], docs.DocumentList[1]);

        // Dragging the second page over the first swaps them. Order and label follow the position,
        // not the document.
        await s.TapAsync(docs.DocumentDragStartingCommand, second);
        await s.TapAsync(docs.DocumentDragOverCommand, first);
        Assert.Equal([second.Id, first.Id], docs.DocumentList.Select(d => d.Id));
        Assert.Equal(["0:Seite 1", "1:Seite 2"], Pages(docs));

        // In edit mode a tap asks whether to delete; "1" confirms, and the remaining page becomes
        // "0:Seite 1".
        await s.TapAsync(docs.EditDocumentsTapCommand);
        await s.TapAsync(docs.DocumentTapCommand, second);
        Assert.Contains("Dokument löschen?", await s.AnswerAsync("1"));
        Assert.Equal([first.Id], docs.DocumentList.Select(d => d.Id));
        Assert.Equal(["0:Seite 1"], Pages(docs));

        // The edit command is tapped again before this tap, which then opens the page instead of
        // asking to delete. That page holds the shorter gallery bytes.
        await s.TapAsync(docs.EditDocumentsTapCommand);
        await s.TapAsync(docs.DocumentTapCommand, first);
        Assert.Equal(Jpeg, (await s.PageModelAsync<ImageViewModel>()).Image);
        // A double tap zooms the page in, the next one back out.
        var zoom = s.OnUi(() => s.Top.GetVisualTreeDescendants().OfType<Controls.PinchToZoomContainer>().Single());
        foreach (var scale in new[] { 4d, 1d })
        {
            // SendTapped is non-public, so it is invoked by reflection with the container as
            // sender. The scale is polled, first for 4 and then for 1.
            await s.DoAsync(() => typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(zoom.GestureRecognizers.OfType<TapGestureRecognizer>().Single(), [zoom, null]));
            await s.UntilAsync(() => zoom.Content.Scale == scale);
        }

        // A second new receipt from the file picker takes the PDF and lists the text file in the
        // error.
        docs = await NewReceiptAsync(s);
        var error = await FromFilesAsync(s, docs);
        Assert.Contains("'beleg.txt' ist weder PDF noch JPG", error.ErrorText);
        await s.TapAsync(error.CloseTappedCommand);
        Assert.Equal("application/pdf", Assert.Single(docs.DocumentList).MimeType);
        // Once a PDF is taken, no further documents can be added. Tapping the PDF opens the viewer
        // on its exact bytes.
        Assert.False(docs.AddDocumentsEnabled);
        await s.TapAsync(docs.DocumentTapCommand, docs.DocumentList[0]);
        Assert.Equal(Pdf, (await s.PageModelAsync<PdfViewerViewModel>()).PdfDocumentStream);
    }

    [Fact]
    public async Task A_saved_draft_is_listed_with_its_document_count_and_reopens_with_its_pages_until_deleted()
    {
        await using var s = await StartAsync();
        var submit = await DraftAsync(s);
        // Saving leads to the saved list, and the tab menu's Submitting entry then counts the
        // draft.
        await s.TapAsync(submit.SaveInvoiceScanTapCommand);
        var saved = await s.PageModelAsync<SavedInvoiceScansViewModel>();
        var draft = Assert.Single(saved.ItemList);
        Assert.Equal(2, draft.DocumentCount);
        var menu = await MenuAsync(s);
        Assert.Equal(1, Entry(menu.ItemList, Select.SelectType.Submitting).ItemCount);

        await s.TapAsync(menu.GetPageDetailsCommand, Entry(menu.ItemList, Select.SelectType.Submitting));
        saved = await s.PageModelAsync<SavedInvoiceScansViewModel>();
        await s.TapAsync(saved.InvoiceScanDataSelectedCommand, saved.ItemList[0]);
        submit = await s.PageModelAsync<SubmitInvoiceViewModel>();
        // The reopened draft keeps its process number and its pages in order; index 1 holds the
        // longer image.
        Assert.Equal(draft.ProcessNumber, submit.InvoiceScanData.ProcessNumber);
        await s.TapAsync(submit.DocumentsTapCommand);
        var docs = await s.PageModelAsync<DocumentsViewModel>();
        Assert.Equal(["0:Seite 1", "1:Seite 2"], Pages(docs));
        await s.TapAsync(docs.DocumentTapCommand, docs.DocumentList[1]);
        Assert.Equal([.. Jpeg, 0xFF, 0xD9], (await s.PageModelAsync<ImageViewModel>()).Image);

        // Two steps back leave the image viewer and the documents page.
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
        // The in-process server's store is read under its Sync lock.
        lock (s.Store.Sync)
            Assert.Equal(2, s.Store.ByCard("4711001").Invoices.Single(i => i.ProcessNumber == result.ProcessNumber).Documents.Count);

        // Shown again, the page does not send the receipt again.
        lock (s.Store.Sync) s.Store.Offline.InvoiceScanOffline = true;
        // With the server now in maintenance, a second send would give another text, so the
        // unchanged thanks text shows nothing was sent again.
        await s.TapAsync(result.AppearAsyncCommand);
        Assert.StartsWith("Vielen Dank! Ihr Beleg wird derzeit bearbeitet.", result.ResultMessage);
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
        // The 100-day range from 400 to 300 days back is expected to be empty, and the end date
        // keeps the value that was set.
        await s.UntilAsync(() => !list.IsRefreshing);
        Assert.Empty(list.ItemList);
        Assert.Equal(DateTime.Today.AddDays(-300), list.EndDate.Date);

        await s.DoAsync(() => { list.EndDate = DateTime.Today; list.StartDate = DateTime.Today.AddDays(-60); });
        // The last 60 days are expected to hold six sent receipts in the server's data.
        await s.UntilAsync(() => list.ItemList.Count == 6);

        await s.TapAsync(list.ShowInfoCommand);
        await s.PageModelAsync<TransactionLegendViewModel>();
        await s.DoAsync(() => Shell.Current.GoToAsync(".."));

        // Receipt R-558120 shows its points and item names, and its PDF button opens bytes that
        // start with %PDF.
        await s.TapAsync(list.GetTransactionDetailsCommand, list.ItemList.Single(t => t.InvoiceNumber == "R-558120"));
        var detail = await s.PageModelAsync<TransactionViewModel>();
        Assert.Equal(2600, detail.Transaction.Points);
        Assert.Equal(["Ralvadur Plus 5 l", "Ralvafix 1 l"], detail.Transaction.InvoiceItems.Select(i => i.Name));
        await s.TapAsync(detail.ShowInvoiceTappedCommand);
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString((await s.PageModelAsync<PdfViewerViewModel>()).PdfDocumentStream));
        await s.DoAsync(() => Shell.Current.GoToAsync("../.."));

        list = await s.PageModelAsync<TransactionsViewModel>();
        // A receipt with two children opens with ShowSplit set. The child with status "1" opens
        // its own detail, which points back to the parent's process number.
        await s.TapAsync(list.GetTransactionDetailsCommand, list.ItemList.Single(t => t.ChildTransactions?.Count == 2));
        var parent = await s.PageModelAsync<TransactionViewModel>();
        Assert.True(parent.ShowSplit);
        var child = parent.Transaction.ChildTransactions.Single(c => c.Status == "1");
        await s.TapAsync(parent.GetTransactionDetailsCommand, child);
        detail = await s.PageModelAsync<TransactionViewModel>();
        Assert.Equal(700, detail.Transaction.Points);
        Assert.Equal(parent.Transaction.ProcessNumber, detail.Transaction.ParentProcessNumber);
    }

    [Fact]
    public async Task Pages_are_judged_by_their_bytes_and_the_first_decides_between_one_PDF_and_JPEGs()
    {
        await using var s = await StartAsync();
        // A .jpg file that holds no image bytes is added after start. It is refused while the two
        // real images are kept.
        File.WriteAllBytes(Path.Combine(MediaGallery.GalleryFolder, "b-foto.jpg"), "no image"u8.ToArray());
        var docs = await NewReceiptAsync(s);
        await FromGalleryAsync(s, docs);
        var error = await s.PageModelAsync<DocumentsErrorViewModel>();
        Assert.Contains("'b-foto.jpg' ist weder PDF noch JPG", error.ErrorText);
        await s.TapAsync(error.CloseTappedCommand);
        Assert.Equal(2, docs.DocumentList.Count);
        // The file entry stays enabled, yet the PDF is then refused because the first document was
        // a JPG.
        Assert.True(Entry(docs.InputItemList, Select.SelectType.File).Enabled);

        error = await FromFilesAsync(s, docs);
        Assert.Contains("Ihr erstes ausgewähltes Dokument war ein JPG, die PDF Dateien wurden daher nicht übernommen.", error.ErrorText);
        Assert.Contains("'beleg.txt' ist weder PDF noch JPG", error.ErrorText);
        await s.TapAsync(error.CloseTappedCommand);
        Assert.Equal(["image/jpeg", "image/jpeg"], docs.DocumentList.Select(d => d.MimeType));
    }

    [Fact]
    public async Task After_a_delete_added_pages_are_numbered_on_from_the_remaining_ones()
    {
        await using var s = await StartAsync();
        var docs = await NewReceiptAsync(s);
        await FromGalleryAsync(s, docs);
        // After deleting one of two pages, edit mode is left before picking more.
        await s.TapAsync(docs.EditDocumentsTapCommand);
        await s.TapAsync(docs.DocumentTapCommand, docs.DocumentList[0]);
        await s.AnswerAsync("1");
        await s.TapAsync(docs.EditDocumentsTapCommand);
        await FromGalleryAsync(s, docs);
        // The two new pages follow the one left, so orders run 0 to 2 with labels Seite 1 to 3.
        Assert.Equal(["0:Seite 1", "1:Seite 2", "2:Seite 3"], Pages(docs));
    }

    [Fact]
    public async Task Maintenance_a_refused_receipt_and_a_refused_token_are_told_and_the_receipt_stays_unsent()
    {
        await using var s = await StartAsync();
        var submit = await DraftAsync(s);
        // With maintenance on before the tap, the app shows a dialog and stays on the submit page.
        lock (s.Store.Sync) s.Store.Offline.InvoiceScanOffline = true;
        await s.TapAsync(submit.SubmitInvoiceScanTapCommand);
        Assert.Contains("Wartungsmodus", await s.AnswerAsync());
        Assert.IsType<SubmitInvoiceViewModel>(s.Top.BindingContext);
        lock (s.Store.Sync) s.Store.Offline.InvoiceScanOffline = false;

        // The server's state changes while the user reads the confirmation.
        async Task<SubmittingInvoiceViewModel> SubmitAsync(Action whileConfirming)
        {
            // whileConfirming runs under the store lock while the confirmation dialog is open, so
            // the server changes between the tap and the answer.
            await s.TapAsync(submit.SubmitInvoiceScanTapCommand);
            lock (s.Store.Sync) whileConfirming();
            await s.AnswerAsync("1");
            var result = await s.PageModelAsync<SubmittingInvoiceViewModel>();
            await s.UntilAsync(() => result.ShowResult);
            return result;
        }

        async Task ReopenAsync(SubmittingInvoiceViewModel result)
        {
            // Clears both server flags, then goes through the result page's Submitting entry to
            // the single saved draft and reopens it. The reopened page replaces submit for the
            // next round.
            lock (s.Store.Sync) (s.Store.Offline.InvoiceScanOffline, s.Store.ByCard("4711001").User.RalvavexInputBan) = (false, false);
            await s.TapAsync(result.ItemSelectedCommand, Entry(result.ItemList, Select.SelectType.Submitting));
            var saved = await s.PageModelAsync<SavedInvoiceScansViewModel>();
            await s.TapAsync(saved.InvoiceScanDataSelectedCommand, Assert.Single(saved.ItemList));
            submit = await s.PageModelAsync<SubmitInvoiceViewModel>();
        }

        var result = await SubmitAsync(() => s.Store.Offline.InvoiceScanOffline = true);
        Assert.Contains("im Wartungsmodus", result.ResultMessage);
        Assert.Equal("konnte nicht übermittelt werden.", result.ResultSubmitMessage);
        await ReopenAsync(result);

        // With an input ban, the receipt counts as sent but the result text says it could not be
        // processed.
        result = await SubmitAsync(() => s.Store.ByCard("4711001").User.RalvavexInputBan = true);
        Assert.StartsWith("Wir konnten Ihren eingereichten Beleg nicht verarbeiten.", result.ResultMessage);
        Assert.Equal("wurde übermittelt.", result.ResultSubmitMessage);
        await ReopenAsync(result);

        // Clearing the server's tokens refuses the app's token. The result is a technical error,
        // the draft stays the only cached scan, and the server has no invoice with its process
        // number.
        result = await SubmitAsync(s.Store.Tokens.Clear);
        Assert.StartsWith("Entschuldigung - es ist ein technischer Fehler aufgetreten.", result.ResultMessage);
        Assert.Equal("konnte nicht übermittelt werden.", result.ResultSubmitMessage);
        Assert.Single(s.Services.GetRequiredService<IRepository>().GetInvoiceScanCacheData());
        lock (s.Store.Sync) Assert.DoesNotContain(s.Store.ByCard("4711001").Invoices, i => i.ProcessNumber == result.ProcessNumber);
    }
}
