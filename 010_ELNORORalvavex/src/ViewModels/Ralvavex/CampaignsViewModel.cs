/*
 * Keeps the campaign list for display, merged with the campaigns the user has joined. The cached
 * list shows at construction and again whenever a CampaignsChangedMessage arrives. The first
 * appearance only sets IsRefreshing, and the refresh command then fetches fresh campaigns and
 * joined campaigns from the repository. Joined campaigns arriving as "ActionData" from the
 * campaign page are folded into the list currently shown. UpdateModel is the one place that marks
 * joined and last items and replaces CampaignList.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using Microsoft.Maui.Networking;
using Campaign = ELNORO.Ralvavex.Models.Ralvavex.Campaign;

namespace ELNORO.Ralvavex.ViewModels.Ralvavex;

public partial class CampaignsViewModel : ViewModelBase
{
    private readonly IRepository _repository;
    private readonly IConnectivity _connectivity;
    /// <summary>
    /// Kept across updates: a null result from GetJoinedCampaigns does not clear it, so joins
    /// reported by the campaign page stay marked.
    /// </summary>
    private List<JoinedCampaign>? _joinedCampaigns;
    /// <summary>
    /// Set on the first appearance before any await, so a second appearance does nothing and later
    /// refreshes ask for a forced update.
    /// </summary>
    private bool _initialized;

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private ObservableCollection<Campaign>? _campaignList;

    [ObservableProperty]
    private Campaign? _selectedItem;

    public CampaignsViewModel(IRepository repository, IConnectivity connectivity, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        _connectivity = connectivity;
        Title = "Ralvavex Aktionen";

        // Cached campaigns are shown at once; UpdateCampaigns elsewhere reports a new cache.
        WeakReferenceMessenger.Default.Register<CampaignsChangedMessage>(this, (_, _) => UpdateModel(_repository.GetCampaigns()?.Value));

        UpdateModel(_repository.GetCampaigns()?.Value);
    }

    public override async Task AppearAsync()
    {
        if (_initialized)
            return;

        _initialized = true;

        if (DeviceInfo.Platform == DevicePlatform.iOS)
            await Task.Delay(SettingsService.ShortDelay);

        IsRefreshing = true;
    }

    /// <summary>
    /// The campaign page returns the joined campaigns as "ActionData" after a successful join.
    /// </summary>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query is null)
            return;

        if (query.TryGetValue("ActionData", out object value) && value is List<JoinedCampaign> joinedCampaigns)
        {
            _joinedCampaigns = joinedCampaigns;
            UpdateModel(CampaignList?.ToList());
        }

        // Clearing a writable query keeps the same ActionData from being applied again.
        if (!query.IsReadOnly) query.Clear();
    }

    [RelayCommand]
    private async Task GetCampaignDetailsAsync(Campaign? value)
    {
        // The selection is reset before navigating, so the same row can be tapped again.
        SelectedItem = null;

        if (value == null)
            return;

        await NavigationService.NavigateToAsync("Campaign", new ShellNavigationQueryParameters
        {
            { "Campaign", value }
        });
    }

    [RelayCommand]
    private async Task UpdateDataAsync()
    {
        if (IsBusy)
            return;

        // A refresh before the first appearance passes false; every refresh after it passes true.
        await UpdateData(_initialized);
    }

    private async Task UpdateData(bool forceUpdate)
    {
        try
        {
            if (await CheckConnectivity(_connectivity))
            {
                IsBusy = true;

                var campaigns = await _repository.GetUpdatedCampaigns(forceUpdate);
                _joinedCampaigns = await _repository.GetJoinedCampaigns() ?? _joinedCampaigns;

                UpdateModel(campaigns);
            }
        }
        catch (Exception) { }
        finally
        {
            // Runs even when offline or when the load throws, so the refresh indicator stops and
            // the list keeps its last contents.
            IsBusy = false;
            IsRefreshing = false;
        }
    }

    private void UpdateModel(List<Campaign>? campaigns)
    {
        if (campaigns is null)
            return;

        foreach (var campaign in campaigns)
            campaign.Joined = campaign.Joined || _joinedCampaigns?.Any(j => j.Id == campaign.Id) == true;

        if (campaigns.Count > 0)
            campaigns.Last().IsLast = true;

        CampaignList = new ObservableCollection<Campaign>(campaigns);
    }
}
