/*
 * Shows legal texts as swipeable HTML pages built from Term records. Each time the view appears, a
 * settings flag decides whether the terms come fresh from the repository or from its cache. Pages
 * is then rebuilt as the imprint, the privacy statement, two terms-and-conditions pages and any
 * addition terms. WebNavigateAsync handles link taps inside those pages: the imprint anchor jumps
 * back to the first page, and absolute non-file links open outside the app.
 */
using ELNORO.Data.Models.Legal;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ELNORO.Ralvavex.ViewModels.More;
public partial class LegalViewModel : ViewModelBase
{
  [ObservableProperty]
  private bool _isBusy;

  [ObservableProperty]
  private int _currentPosition;

  [ObservableProperty]
  private ObservableCollection<HtmlWebViewSource> _pages;

  private readonly IRepository _repository;

  /// <summary>
  /// A tapped URL containing #impressum is cancelled and the carousel moves to page 0, which
  /// UpdateData always fills with the imprint. Absolute URLs with any scheme except file are
  /// cancelled and handed to the system launcher, and all other navigations go ahead in the web
  /// view.
  /// </summary>
  [RelayCommand]
  private Task WebNavigateAsync(WebNavigatingEventArgs param)
  {
    if (param != null && param.Url.Contains("#impressum"))
    {
      param.Cancel = true;
      CurrentPosition = 0;
    }
    else if (param != null && Uri.TryCreate(param.Url, UriKind.Absolute, out Uri? uri) && uri.Scheme != Uri.UriSchemeFile)
    {
      param.Cancel = true;
      Launcher.OpenAsync(new Uri(param.Url));
    }
    return Task.CompletedTask;
  }

  public LegalViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
  {
    _repository = repository;
    Title = "Rechtliches";
  }

  public override async Task AppearAsync()
  {
    if (DeviceInfo.Platform == DevicePlatform.iOS)
    {
      await Task.Delay(SettingsService.ShortDelay);
    }
    IsBusy = true;
    List<Term>? data;
    if (!SettingsService.TermsAndConditions)
    {
      // Load newest terms and conditions
      data = await _repository.GetUpdatedTermsAndConditions();
    }
    else
    {
      // Load terms and conditions from cache
      data = _repository.GetTermsAndConditions()?.Value;
    }
    // A null result still produces the four fixed pages, each showing the placeholder text.
    UpdateData(data);
    IsBusy = false;
  }

  private void UpdateData(List<Term>? list)
  {
    Title = "Rechtliches";
    List<HtmlWebViewSource> data = new()
    {
        new HtmlWebViewSource{ Html = GetImprint(list)},
        new HtmlWebViewSource{ Html = GetPrivacyStatement(list)},
        new HtmlWebViewSource{ Html = GetWelvaZoTermsAndConditions(list)},
        new HtmlWebViewSource{ Html = GetRalvavexTermsAndConditions(list)}
      };
    List<HtmlWebViewSource>? additional = GetAdditionalTerms(list);
    if (additional != null) data.AddRange(additional);
    Pages = new ObservableCollection<HtmlWebViewSource>(data);
  }

  private string GetImprint(List<Term>? list)
  {
    Term? data = list?.FirstOrDefault(e => e.Type == TermType.Imprint);
    // When no term of this type exists, the page shows 'Wird aktualisiert...' instead of a heading
    // and text.
    return (data != null ? $"<h1>{data.Name}</h1>{data.Text}<p>" : "Wird aktualisiert...").AddHtmlBodyUtf8();
  }

  private string GetPrivacyStatement(List<Term>? list)
  {
    Term? data = list?.FirstOrDefault(e => e.Type == TermType.PrivacyProtection);
    // The [#Impressum#] marker in ImprintReference becomes a link whose URL contains #impressum,
    // and WebNavigateAsync intercepts that link to show the imprint page. A null reference adds
    // nothing.
    return (data != null ? $"<h1>{data.Name}</h1>{(data.ImprintReference?.Replace("[#Impressum#]", @"<a href=""some://dummy/url/#impressum"">Impressum</a>") ?? string.Empty)}{data.Text}" : "Wird aktualisiert...").AddHtmlBodyUtf8();
  }

  private string GetWelvaZoTermsAndConditions(List<Term>? list)
  {
    Term? data = list?.FirstOrDefault(e => e.Type == TermType.PlattformAGB);
    return (data != null ? "<h1>" + data.Name + "</h1>" + data.Text : "Wird aktualisiert...").AddHtmlBodyUtf8();
  }

  private string GetRalvavexTermsAndConditions(List<Term>? list)
  {
    Term? data = list?.FirstOrDefault(e => e.Type == TermType.RalvavexAGB);
    return (data != null ? "<h1>" + data.Name + "</h1>" + data.Text : "Wird aktualisiert...").AddHtmlBodyUtf8();
  }

  /// <summary>
  /// Returns null rather than an empty list when the input is null or holds no Addition terms. The
  /// list is only created on the first match, so UpdateData appends pages only when at least one
  /// exists.
  /// </summary>
  private List<HtmlWebViewSource>? GetAdditionalTerms(List<Term>? list)
  {
    IEnumerable<Term>? data = list?.Where(e => e.Type == TermType.Addition);
    List<HtmlWebViewSource>? results = null;
    if (data != null)
    {
      foreach (Term element in data)
      {
        if (results == null) results = new List<HtmlWebViewSource>();
        results.Add(new HtmlWebViewSource { Html = $"<h1>{element.Name}</h1>{element.Text}<p>".AddHtmlBodyUtf8() });
      }
    }
    return results;
  }
}
