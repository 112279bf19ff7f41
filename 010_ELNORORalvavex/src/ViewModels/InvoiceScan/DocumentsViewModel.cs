/*
 * Backs a page where a user collects the PDF or JPEG pages of one receipt from the camera, the
 * photo library or the file picker, reorders them by dragging, deletes them in edit mode, opens
 * them in a viewer and hands them back to the previous page. Navigation parameters read in
 * ApplyQueryAttributes set the action, the starting list and the input popup flag, and AppearAsync
 * then acts on them after a delay. Every source reads its files into InvoiceFile byte arrays and
 * passes them to AddFilesToDocuments. That method detects each file's real type from its content
 * and applies the one-PDF-or-many-JPEGs rule and the total size limit. CheckDocumentInput then
 * recomputes which inputs and commands are enabled from the first document in DocumentList.
 */
using System.Collections.ObjectModel;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MimeDetective;
using MimeDetective.Definitions;
using MimeDetective.Storage;
using NativeMedia;
using IMediaFile=NativeMedia.IMediaFile;

namespace ELNORO.Ralvavex.ViewModels.InvoiceScan;

/// <summary>
///   The view model for the Documents page.
/// </summary>
public partial class DocumentsViewModel : ViewModelBase
{
    /// <inheritdoc />
    public DocumentsViewModel(IRepository repository, INavigationService navigationService,
        ISettingsService settingsService)
        : base(navigationService, settingsService)
    {
        // The repository is used later to turn files into SortDocumentData and to load a
        // document's bytes for the viewers.
        _repository = repository;
        Title = "Dokumente";
        IsEditMode = false;
        // Starts empty; ApplyQueryAttributes may replace it with a list passed in as QueryData.
        DocumentList = new ObservableCollection<SortDocumentData>();
        // Both types are allowed until CheckDocumentInput narrows them from the first document in
        // the list.
        _selectInputInitData = new SelectInputInitData
        {
            Images = true,
            Pdf = true
        };
        // The inspector knows only the PDF and JPEG definitions, so SetMimeTypes can only ever
        // find one of these two types; any other content falls back to application/octet-stream.
        List<Definition> definitions = [];
        definitions.AddRange(DefaultDefinitions.FileTypes.Documents.PDF());
        definitions.AddRange(DefaultDefinitions.FileTypes.Images.JPEG());
        _inspector = new ContentInspectorBuilder
        {
            Definitions = definitions,
            Parallel = true
        }.Build();
        // One group with the three input sources, all disabled here; SetDocumentInput enables them
        // once CheckDocumentInput has run. It always reads only the group at index 0.
        InputItemList =
        [
            new SelectListGroup([
                new Select
                {
                    Type = Select.SelectType.Scan, Enabled = false, Description = "Mit Kamera abfotografieren",
                    Image = "r_scannen.png", Name = "Beleg einscannen"
                },
                new Select
                {
                    Type = Select.SelectType.File, Enabled = false, Description = "Beleg als Datei hochladen",
                    Image = "r_datei_auswaehlen.png", Name = "Beleg auswählen"
                },
                new Select
                {
                    Type = Select.SelectType.Image, Enabled = false, Description = "Beleg aus Fotomediathek hochladen",
                    Image = "r_foto_auswaehlen.png", Name = "Beleg auswählen"
                }
            ], "Bitte wählen Sie")
        ];
    }

    /// <inheritdoc />
    public override async Task AppearAsync()
    {
        // Waits SettingsService.LongDelay before it shows the popup or starts an action.
        await Task.Delay(SettingsService.LongDelay);
        // One-shot flag: the input popup opens on the first appearance only, and only for a new
        // list.
        if (_showInputSelect)
        {
            _showInputSelect = false;
            ShowPopup = true;
        }

        // _action comes from the ActionData navigation parameter and is cleared on every path, so
        // each action runs once per appearance.
        if (_action == "ScanInvoice")
        {
            if (!MediaGallery.CheckCapturePhotoSupport())
            {
                await Shell.Current.DisplayAlert("Fehler", "Keine Kamera vorhanden", "Okay");
                _action = null;
                return;
            }

            // If the camera permission is not granted the action ends quietly, with no message.
            var status = await Permissions.RequestAsync<Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                _action = null;
                return;
            }

            await ScanPage();
        }

        if (_action == "SelectInvoice") await AddFiles();

        if (_action == "SelectInvoiceImage") await AddImages();

        _action = null;
    }

    /// <inheritdoc />
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Defaults for a plain navigation with no ActionData: treat the list as new and offer the
        // input popup.
        _showInputSelect = true;
        _newList = true;
        if (query != null)
        {
            if (query.TryGetValue("ActionData", out var data))
            {
                _action = data as string;
                // Only the action "New" keeps the defaults; any other action, such as ScanInvoice,
                // means the page returns to an existing list without the popup.
                if (_action == "New")
                {
                    _showInputSelect = true;
                    _newList = true;
                }
                else
                {
                    _showInputSelect = false;
                    _newList = false;
                }
            }

            // An existing list passed in always wins. It is copied into a new collection, and the
            // popup is suppressed.
            if (query.TryGetValue("QueryData", out var queryData))
                if (queryData is List<SortDocumentData> existingData)
                {
                    DocumentList = new ObservableCollection<SortDocumentData>(existingData);
                    _showInputSelect = false;
                    _newList = false;
                }

            // The dictionary is emptied after it is read, when it is writable, so the same
            // parameters are not acted on a second time.
            if (!query.IsReadOnly) query.Clear();
        }

        // Enables or disables the inputs and commands for the list just set up.
        CheckDocumentInput();
    }

    /// <summary>
    /// Takes one photo per call and adds it at once through AddFilesToDocuments, so the type and
    /// size rules run after every page. It then recurses while the user picks "Seite hinzufügen".
    /// Each photo stays open until the pages captured after it are finished.
    /// </summary>
    private async Task ScanPage()
    {
        var photo = await MediaGallery.CapturePhotoAsync();
        // A cancelled camera gives no photo: the capture ends without asking for another page.
        if (photo == null) return;
        using (photo)
        {
            using var cts = new CancellationTokenSource();

            // A failed read leaves data null, and that page is dropped without a message.
            byte[] data = null;
            try
            {
                using var memoryStream = new MemoryStream();
                await using var stream = await photo.OpenReadAsync();
                await stream.CopyToAsync(memoryStream, cts.Token);
                data = memoryStream.ToArray();
            }
            catch
            {
                // ignored
            }

            if (data != null)
            {
                var file = new InvoiceFile
                {
                    Data = data,
                    ContentType = photo.ContentType,
                    FileName = photo.NameWithoutExtension +
                               (!string.IsNullOrWhiteSpace(photo.Extension) ? "." + photo.Extension : string.Empty)
                };
                await AddFilesToDocuments([file]);
            }

            // On iOS the code pauses LongDelay before it shows the action sheet, just as it does
            // before the error navigation in AddFilesToDocuments.
            if (DeviceInfo.Platform == DevicePlatform.iOS) await Task.Delay(SettingsService.LongDelay);

            var choice = await Shell.Current.DisplayActionSheet("Beleg erfassen", "Abbrechen",
                null,
                "Seite hinzufügen", "Beleg vollständig erfasst");
            if (choice.Equals("Seite hinzufügen")) await ScanPage();
        }
    }

    /// <summary>
    /// Lets the user pick up to 10 images from the gallery. Failures in the picker or in reading a
    /// file are swallowed, and such files are skipped. All readable files are then added in one
    /// batch.
    /// </summary>
    private async Task AddImages()
    {
        var fileData = new List<InvoiceFile>();
        IMediaFile[] files = null;
        using (var pickCts = new CancellationTokenSource())
        {
            try
            {
                var photoResult = await MediaGallery.PickAsync(new MediaPickRequest(10, MediaFileType.Image),
                    pickCts.Token);
                // A cancelled pick gives a null result or no files, so files stays null and an
                // empty list is passed on, which only refreshes the input state.
                files = photoResult?.Files?.ToArray();
            }
            catch
            {
                // ignored
            }
        }

        if (files != null)
        {
            foreach (var file in files)
            {
                using var cts = new CancellationTokenSource();

                byte[] data = null;
                try
                {
                    using var memoryStream = new MemoryStream();
                    await using var stream = await file.OpenReadAsync();
                    await stream.CopyToAsync(memoryStream, cts.Token);
                    data = memoryStream.ToArray();
                }
                catch
                {
                    // ignored
                }

                if (data != null)
                {
                    var invoiceFile = new InvoiceFile
                    {
                        Data = data,
                        ContentType = file.ContentType,
                        FileName = file.NameWithoutExtension +
                                   (!string.IsNullOrWhiteSpace(file.Extension)
                                       ? "." + file.Extension
                                       : string.Empty)
                    };
                    fileData.Add(invoiceFile);
                }

                // Each media file is disposed as soon as its bytes are copied.
                file.Dispose();
                data = null;
            }
        }

        await AddFilesToDocuments(fileData);
    }

    /// <summary>
    /// Builds the picker filter from _selectInputInitData. With an empty list it offers PDF and
    /// JPEG; once the first document is a JPEG it offers only JPEG. Filters are given only for iOS
    /// and Android.
    /// </summary>
    private async Task AddFiles()
    {
        var iosFileTypes = new List<string>();
        var androidFileTypes = new List<string>();

        if (_selectInputInitData.Pdf)
        {
            iosFileTypes.Add("com.adobe.pdf");
            androidFileTypes.Add("application/pdf");
        }

        if (_selectInputInitData.Images)
        {
            iosFileTypes.Add("public.jpeg");
            androidFileTypes.Add("image/jpeg");
        }

        var fileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
        {
            { DevicePlatform.iOS, iosFileTypes.ToArray() },
            { DevicePlatform.Android, androidFileTypes.ToArray() }
        });

        // The picker's reported content type is kept here but is replaced by content detection in
        // SetMimeTypes.
        var fileList = await FilePicker.PickMultipleAsync(new PickOptions
        {
            PickerTitle = "Bitte wählen Sie Ihren Beleg",
            FileTypes = fileTypes
        });
        var fileData = new List<InvoiceFile>();
        // A cancelled picker returns null: nothing is added then.
        foreach (var file in fileList ?? [])
        {
            using var cts = new CancellationTokenSource();

            byte[] data = null;
            try
            {
                using var memoryStream = new MemoryStream();
                await using var stream = await file.OpenReadAsync();
                await stream.CopyToAsync(memoryStream, cts.Token);
                data = memoryStream.ToArray();
            }
            catch
            {
                // ignored
            }

            if (data != null)
            {
                // Unlike the camera and gallery paths, the picker's file name is used as it is.
                var invoiceFile = new InvoiceFile
                {
                    Data = data,
                    ContentType = file.ContentType,
                    FileName = file.FileName
                };
                fileData.Add(invoiceFile);
            }

            data = null;
        }

        await AddFilesToDocuments(fileData);
    }

    /// <summary>
    /// Appends the accepted files after the existing documents, then trims the whole list to the
    /// type rule and the size limit. It collects every problem into one text and shows that text on
    /// the DocumentsError page.
    /// </summary>
    private async Task AddFilesToDocuments(List<InvoiceFile> files)
    {
        if (files != null && files.Any())
        {
            // Must run before the type check below, so that the check works on the detected type
            // and not the type the source reported.
            SetMimeTypes(files);

            // New documents are numbered on from the current count. For example, with 2 pages
            // already present, the next two files get Order 2 and 3.
            var count = DocumentList.Count;
            var errorText = string.Empty;
            foreach (var f in files)
            {
                var m = f.ContentType.ToLower();
                if (m.Equals("application/pdf") || m.Equals("image/jpeg"))
                {
                    var document = f.FileToSortDocument(count, _repository);
                    DocumentList.Add(document);
                    count++;
                }
                else
                {
                    errorText += "Der Dateityp des Dokument '" + f.FileName +
                                 "' ist weder PDF noch JPG. Das Dokument wurde daher nicht übernommen.\n\n";
                }
            }

            // The type rule looks at the whole list and is driven by its first item. If that item
            // is a PDF and there are two or more items, only the PDF stays. If it is a JPEG, only
            // items of the same MIME type stay.
            var size = 0;
            var tmpList = DocumentList;
            if (tmpList.Count > 1)
            {
                var first = tmpList.First();
                if (first.MimeType.ToLower().Equals("application/pdf"))
                {
                    tmpList = [first];
                    errorText +=
                        "Sie können nur ein PDF oder ein oder mehrere JPG Dateien verwenden!\n\nIhr erstes ausgewähltes Dokument war ein PDF, die anderen Dateien wurden daher nicht übernommen.\n\n";
                }
                else
                {
                    tmpList =
                    [
                        ..tmpList.Where(f => f.MimeType.Equals(first.MimeType))
                    ];
                    if (tmpList.Count != DocumentList.Count)
                        errorText +=
                            "Sie können nur ein PDF oder ein oder mehrere JPG Dateien verwenden!\n\nIhr erstes ausgewähltes Dokument war ein JPG, die PDF Dateien wurden daher nicht übernommen.\n\n";
                }
            }

            // Rebuilds the list in order and keeps a running byte total. The first item that takes
            // the total past FileSize MB (25 × 1024 × 1024 = 26,214,400 bytes) ends the loop, so
            // later items are dropped even if they are small. For example, with 10, 10 and 10 MB
            // the third file is dropped.
            DocumentList = [];
            foreach (var t in tmpList)
            {
                size += t.Size;
                if (size <= (FileSize * 1024 * 1024)) DocumentList.Add(t);
                else
                {
                    errorText +=
                        $"Es wurden nicht alle Dokumente übernommen!\n\nDie maximale Größe aller Dateien darf {FileSize} MB nicht überschreiten. Bitte verringern Sie die Größe Ihrer Dokumente.\n\n";
                    break;
                }
            }

            // If there is any error text, the trimmed list built above is kept and the error page
            // is shown.
            if (!string.IsNullOrWhiteSpace(errorText))
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS) await Task.Delay(SettingsService.LongDelay);

                await NavigationService.NavigateToAsync("DocumentsError",
                    new ShellNavigationQueryParameters
                    {
                        { "ErrorText", errorText }
                    });
            }
            else
            {
                // With no error the list passes both rules unchanged, and tmpList holds the same
                // items.
                DocumentList = tmpList;
            }
        }

        CheckDocumentInput();
    }

    /// <summary>
    /// Overwrites each file's ContentType with the first match from the inspector. A file with no
    /// match, or a definition without a MIME type, becomes application/octet-stream and is later
    /// rejected as neither PDF nor JPG.
    /// </summary>
    private void SetMimeTypes(List<InvoiceFile> files)
    {
        foreach (var f in files)
        {
            var matches = _inspector.Inspect(f.Data);
            if (matches.Any())
            {
                var match = matches.First();
                f.ContentType = match.Definition.File.MimeType ?? "application/octet-stream";
            }
            else
            {
                f.ContentType = "application/octet-stream";
            }
        }
    }

    /// <summary>
    /// Derives the allowed inputs from the first document. A PDF first blocks any further input. A
    /// JPEG first allows only more JPEGs. An empty list allows both and also leaves edit mode. Must
    /// run after every change to DocumentList so the command states and popup items stay in step.
    /// </summary>
    private void CheckDocumentInput()
    {
        if (DocumentList.Any())
        {
            if (DocumentList.First().MimeType.ToLower().Equals("application/pdf"))
            {
                _selectInputInitData.Images = false;
                _selectInputInitData.Pdf = false;
            }
            else
            {
                _selectInputInitData.Images = true;
                _selectInputInitData.Pdf = false;
            }
        }
        else
        {
            _selectInputInitData.Images = true;
            _selectInputInitData.Pdf = true;
            IsEditMode = false;
        }

        // Setting these flags re-evaluates CanExecute for the add, edit and finished commands
        // through NotifyCanExecuteChangedFor.
        AddDocumentsEnabled = _selectInputInitData.Images || _selectInputInitData.Pdf;
        EditDocumentsEnabled = DocumentList.Any();
        SetDocumentInput();
    }

    /// <summary>
    /// Scanning and picking from the gallery always produce images, so they follow the Images flag.
    /// The file picker can supply either type and is enabled if either flag is set.
    /// </summary>
    private void SetDocumentInput()
    {
        foreach (var item in InputItemList[0])
            switch (item.Type)
            {
                case Select.SelectType.Scan:
                    item.Enabled = _selectInputInitData.Images;
                    break;
                case Select.SelectType.File:
                    item.Enabled = _selectInputInitData.Images || _selectInputInitData.Pdf;
                    break;
                case Select.SelectType.Image:
                    item.Enabled = _selectInputInitData.Images;
                    break;
                // Any Select type other than the three created in the constructor throws.
                default: throw new ArgumentOutOfRangeException();
            }
    }

    private bool AddDocumentCanExecute()
    {
        return AddDocumentsEnabled;
    }

    private bool EditDocumentsCanExecute()
    {
        return EditDocumentsEnabled;
    }

    #region Commands

    [RelayCommand]
    private Task CloseTappedAsync()
    {
        ShowPopup = false;
        return Task.CompletedTask;
    }


    /// <summary>
    /// Each choice navigates to a route of the same name as the action strings handled in
    /// AppearAsync. It then closes the popup and clears the selection, so the same item can be
    /// chosen again.
    /// </summary>
    [RelayCommand]
    private async Task SelectInputItemAsync(Select appItem)
    {
        if (appItem != null)
        {
            switch (appItem.Type)
            {
                case Select.SelectType.Scan:
                    await NavigationService.NavigateToAsync("ScanInvoice");
                    break;
                case Select.SelectType.File:
                    await NavigationService.NavigateToAsync("SelectInvoice");
                    break;
                case Select.SelectType.Image:
                    await NavigationService.NavigateToAsync("SelectInvoiceImage");
                    break;
            }

            ShowPopup = false;
            SelectedInputItem = null;
        }
    }

    /// <summary>
    /// Remembers the dragged item for DocumentDragOverAsync; a drag-over before any drag start
    /// would find no item to compare.
    /// </summary>
    [RelayCommand]
    private Task DocumentDragStartingAsync(SortDocumentData item)
    {
        _itemBeingDragged = item;
        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task DocumentDragOverAsync(SortDocumentData item)
    {
        // Hovering over the dragged item itself, recognised by an equal Order, changes nothing.
        if (item.Order != _itemBeingDragged.Order)
        {
            if (DocumentList.Any())
            {
                var draggedIndex = DocumentList.IndexOf(_itemBeingDragged);
                var targetIndex = DocumentList.IndexOf(item);

                DocumentList.Move(draggedIndex, targetIndex);
                // Renumbers all items after the move (Order 0-based, the "Seite n" label 1-based,
                // as FileToSortDocument numbers them), so both always match the position in the list.
                foreach (var d in DocumentList)
                {
                    var order = DocumentList.IndexOf(d);
                    d.Order = order;
                    d.Page = $"Seite {order + 1}";
                }
            }
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task DocumentTapAsync(SortDocumentData item)
    {
        // In edit mode a tap asks to delete the document. Otherwise a tap opens the stored bytes
        // in the PDF or image viewer, chosen by the document's MIME type.
        if (DocumentList.Any())
        {
            if (IsEditMode)
            {
                var yes = await Shell.Current.DisplayAlert("Dokument", "Dokument löschen?", "Löschen",
                    "Abbrechen");
                if (yes)
                {
                    var index = DocumentList.IndexOf(item);
                    // Items after the removed one shift up and are renumbered as after a move;
                    // removing the last item re-enables both input types and ends edit mode through
                    // CheckDocumentInput.
                    DocumentList.RemoveAt(index);
                    foreach (var d in DocumentList)
                    {
                        var order = DocumentList.IndexOf(d);
                        d.Order = order;
                        d.Page = $"Seite {order + 1}";
                    }

                    CheckDocumentInput();
                }
            }
            else
            {
                // The bytes are loaded from the repository by the document's Id; if nothing is
                // stored, the tap does nothing.
                DocumentTempCacheData data = _repository.GetInvoiceScanDocumentTempCacheData(item.Id);
                if (data != null)
                {
                    if (item.MimeType.ToLower().Equals("application/pdf"))
                        await NavigationService.NavigateToAsync("PdfViewer",
                            new ShellNavigationQueryParameters
                            {
                                { "PdfData", data.Data }
                            });
                    else
                        await NavigationService.NavigateToAsync("ImageViewer",
                            new ShellNavigationQueryParameters
                            {
                                { "ImageData", data.Data }
                            });
                }
            }
        }
    }

    [RelayCommand(CanExecute = nameof(AddDocumentCanExecute))]
    private Task AddDocumentTapAsync()
    {
        ShowPopup = true;
        return Task.CompletedTask;
    }

    [RelayCommand(CanExecute = nameof(EditDocumentsCanExecute))]
    private Task EditDocumentsTapAsync()
    {
        IsEditMode = !IsEditMode;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Shares the edit command's CanExecute, so finishing is possible only while the list has at
    /// least one document.
    /// </summary>
    [RelayCommand(CanExecute = nameof(EditDocumentsCanExecute))]
    private async Task FinishedDocumentsTapAsync()
    {
        // Returns a plain List copy of the documents to the previous page under the DocumentsData
        // key.
        await NavigationService.NavigateToAsync("..",
            new ShellNavigationQueryParameters
            {
                { "DocumentsData", DocumentList.ToList() }
            });
    }

    [RelayCommand]
    private async Task CancelDocumentsTapAsync()
    {
        var confirmed = await Shell.Current.DisplayAlert("Dokumente",
            "Wollen Sie wirklich abbrechen? Änderungen an Ihren Dokumenten gehen verloren!", "Ja", "Nein");
        if (confirmed)
        {
            // A new list goes back two levels and drops the documents. An existing list goes back
            // one level with ActionData=Cancel.
            if (_newList)
                await NavigationService.NavigateToAsync("../../");
            else
                await NavigationService.NavigateToAsync("../?ActionData=Cancel");
        }
    }

    #endregion

    #region Privates

    /// <summary>
    ///   Gets or sets the document list.
    /// </summary>
    [ObservableProperty] private ObservableCollection<SortDocumentData> _documentList;

    /// <summary>
    ///   Gets or sets the is edit mode flag.
    /// </summary>
    [ObservableProperty] private bool _isEditMode;

    /// <summary>
    ///   Gets or sets the add documents enabled flag.
    /// </summary>
    [NotifyCanExecuteChangedFor(nameof(AddDocumentTapCommand))] [ObservableProperty]
    private bool _addDocumentsEnabled;

    /// <summary>
    ///   Gets or sets the edit documents enabled flag.
    /// </summary>
    [NotifyCanExecuteChangedFor(nameof(FinishedDocumentsTapCommand))]
    [NotifyCanExecuteChangedFor(nameof(EditDocumentsTapCommand))]
    [ObservableProperty]
    private bool _editDocumentsEnabled;

    /// <summary>
    ///   Gets or sets the show popup flag.
    /// </summary>
    [ObservableProperty] private bool _showPopup;

    /// <summary>
    ///   Gets or sets the input item list.
    /// </summary>
    [ObservableProperty] private ObservableCollection<SelectListGroup> _inputItemList;

    /// <summary>
    ///   Gets or sets the selected input item.
    /// </summary>
    [ObservableProperty] private Select _selectedInputItem;

    /// <summary>
    /// Shared by AddFiles, CheckDocumentInput and SetDocumentInput as the current rule for which
    /// file types may still be added.
    /// </summary>
    private readonly SelectInputInitData _selectInputInitData;
    /// <summary>
    /// Limit in megabytes on the total size of all documents, checked against the sum of each
    /// document's Size.
    /// </summary>
    private const int FileSize = 25;
    private readonly IContentInspector _inspector;
    private readonly IRepository _repository;
    private SortDocumentData _itemBeingDragged;
    /// <summary>
    /// Set by ApplyQueryAttributes and consumed by AppearAsync to open the input popup once.
    /// </summary>
    private bool _showInputSelect;
    /// <summary>
    /// Pending action from the ActionData parameter; AppearAsync runs it and resets it to null.
    /// </summary>
    private string _action;
    /// <summary>
    /// Tells CancelDocumentsTapAsync whether the list was started on this page or passed in.
    /// </summary>
    private bool _newList;

    #endregion
}
