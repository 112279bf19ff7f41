/*
 * Shows the reward catalogue as named groups and loads the reward images afterwards. Cached
 * rewards are set in the constructor and on each RewardsChangedMessage. The first appearance
 * raises IsRefreshing, whose refresh calls UpdateData with forceUpdate equal to _initialized.
 * SetData turns the repository lists into RewardListViewGroup items, flags the last reward of each
 * group and starts GetImages, which fills each Reward.Image in turn.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;

namespace ELNORO.Ralvavex.ViewModels.Rewards;

public partial class RewardsViewModel : ViewModelBase
{
    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private ObservableCollection<RewardListViewGroup>? _rewardItems;

    private readonly IRepository _repository;
    /// <summary>
    /// Set on the first appearance and also passed as the forceUpdate flag, so only a refresh
    /// before that appearance asks without forcing.
    /// </summary>
    private bool _initialized;

    public RewardsViewModel(IRepository repository, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        Title = "Prämien";

        // The cached rewards are shown at once; the server is asked on the first appearance.
        SetData(_repository.GetRewards()?.Value);

        WeakReferenceMessenger.Default.Register<RewardsChangedMessage>(this, (_, _) => SetData(_repository.GetRewards()?.Value));
    }

    [RelayCommand]
    private async Task LinkTappedAsync() => await Launcher.OpenAsync(ELNORO.Ralvavex.Services.Settings.SettingsService.RalvavexShopUrl);

    [RelayCommand]
    private async Task UpdateDataAsync()
    {
        // A refresh that starts while a load runs is dropped; the running load's finally block
        // then clears IsRefreshing.
        if (IsBusy) return;
        await UpdateData(_initialized);
    }

    public override async Task AppearAsync()
    {
        if (_initialized) return;
        _initialized = true;
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Task.Delay(SettingsService.ShortDelay);
        }
        // Setting IsRefreshing starts the view's refresh, which loads through UpdateDataAsync.
        IsRefreshing = true;
    }

    private async Task UpdateData(bool forceUpdate = false)
    {
        IsBusy = true;
        try
        {
            // A null result leaves the shown groups unchanged, because SetData returns on null.
            SetData(await _repository.GetUpdatedRewards(forceUpdate));
        }
        finally
        {
            IsRefreshing = false;
            IsBusy = false;
        }
    }

    private void SetData(List<RewardList>? data)
    {
        if (data == null) return;
        List<RewardListViewGroup> groups = new();
        // Groups with a null Rewards list are left out; an empty list still gives an empty group.
        foreach (RewardList group in data.Where(g => g.Rewards != null))
        {
            // Only the final reward of a group is flagged, for example the third of three.
            if (group.Rewards.Count > 0)
                group.Rewards.Last().IsLast = true;
            groups.Add(new RewardListViewGroup(group.Name, group.Rewards));
        }
        RewardItems = new ObservableCollection<RewardListViewGroup>(groups);
        GetImages();
    }

    /// <summary>
    /// async void so the images fill in one at a time after the list is shown. ImageBig, as on the
    /// Ralvavex page: the image cache keeps one picture per ImageId.
    /// </summary>
    private async void GetImages()
    {
        // Rewards without ImageBig are skipped, and the fetches run one after another, each
        // awaited before the next starts.
        foreach (Reward reward in RewardItems!.SelectMany(g => g).Where(r => !string.IsNullOrEmpty(r.ImageBig)))
        {
            byte[]? image = await _repository.GetImageAsync(reward.ImageId, reward.ImageBig);
            if (image != null)
            {
                reward.Image = image;
            }
        }
    }
}
