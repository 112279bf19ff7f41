using System.Collections.ObjectModel;
using ELNORO.Ralvavex.Views.Ralvavex;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Plugin.Firebase.CloudMessaging;

#if ANDROID
using ELNORO.Ralvavex.Platforms.Android.Wrapper;
#endif

namespace ELNORO.Ralvavex.ViewModels.Ralvavex;

public partial class RalvavexViewModel : ViewModelBase
{
	private readonly IRepository _repository;
	private readonly IConnectivity _connectivity;
	private bool _initialized;
	private string? _action;
	private Data.Models.Ralvavex.RalvavexBonusPointTable? _ralvavexBonusPointTable;

	[ObservableProperty]
	private bool _isRefreshing;

	[ObservableProperty]
	private ObservableCollection<RalvavexPageItem> _pageItems;

	[ObservableProperty]
	private RalvavexPageItem? _selectedItem;

	private RalvavexViewModel(IRepository repository, IConnectivity connectivity, INavigationService navigationService, ISettingsService settingsService) : base(navigationService, settingsService)
	{
		_repository = repository;
		_connectivity = connectivity;

		Title = "Ralvavex";

		RegisterMessages();
		InitializePageItems();
	}

	public static async Task<RalvavexViewModel> CreateAsync(IRepository repository, IConnectivity connectivity, INavigationService navigationService, ISettingsService settingsService)
	{
		var viewModel = new RalvavexViewModel(repository, connectivity, navigationService, settingsService);

		await viewModel.InitializeAsync();

		return viewModel;
	}

	public override async Task AppearAsync()
	{
		await RegisterPushAsync();

		if (_action == nameof(RalvavexSection.Statement))
		{
			await Task.Delay(SettingsService.ShortDelay);

			_action = null;
			
			await NavigationService.NavigateToAsync(nameof(RalvavexSection.Statement));
		}

		if (_initialized)
			return;

		_initialized = true;

		if (DeviceInfo.Platform == DevicePlatform.iOS)
			await Task.Delay(SettingsService.ShortDelay);

		IsRefreshing = true;
	}

	public override void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		if (query is null)
			return;

		if (query.TryGetValue("ActionData", out object value))
			_action = value as string;
		else
			_action = null;

		if (!query.IsReadOnly) query.Clear();
	}

	[RelayCommand]
	public async Task GetDetailsAsync(RalvavexPageItem? value)
	{
		SelectedItem = null;

		if (value == null)
			return;

		switch (value.Type)
		{
			case RalvavexPageItemType.Campaigns:
				await NavigationService.NavigateToAsync(nameof(RalvavexSection.Campaigns));
				break;
			case RalvavexPageItemType.Cashback:
				await NavigationService.NavigateToAsync(nameof(RalvavexSection.Cashback));
				break;
			case RalvavexPageItemType.BonusPointTable when value.IsVisible:
				await NavigationService.NavigateToAsync("PdfViewer", new ShellNavigationQueryParameters() { { "PdfUrl", _ralvavexBonusPointTable!.PdfUrl } });
				break;
			case RalvavexPageItemType.BonusPointTable:
				break;
			case RalvavexPageItemType.Reward:
				await NavigationService.NavigateToAsync("//Tabs/Rewards");
				break;
			case RalvavexPageItemType.Status:
				await NavigationService.NavigateToAsync("Statement");
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	[RelayCommand]
	public async Task UpdateDataAsync()
	{
		if (IsBusy)
			return;

		_repository.UpdateAppContentPages(forceUpdate: true, message: true);

		await UpdateDataAsync(_initialized);
	}

	#region private methods

	private async Task InitializeAsync()
	{
		var status = _repository.GetStatus();

		if (status?.Value != null)
			UpdateStatusData(status.Value);

		var rewards = _repository.GetRewards();

		if (rewards?.Value != null)
			await UpdateRewardDataAsync(rewards.Value);
	}

	private void InitializePageItems()
	{
		PageItems = [
			new RalvavexPageItem(){ Type = RalvavexPageItemType.Status, IsVisible = true, Text01 = "Punkteverfall", Text02 = "i.A.", Text03 = "i.A.", Text04 = "i.A."},
			new RalvavexPageItem(){ Type = RalvavexPageItemType.Campaigns, IsVisible = true},
			new RalvavexPageItem(){ Type = RalvavexPageItemType.Cashback, IsVisible = true},
			new RalvavexPageItem(){ Type = RalvavexPageItemType.BonusPointTable, IsVisible = false },
			new RalvavexPageItem(){ Type = RalvavexPageItemType.Reward, IsVisible = true },
		];
	}

	private async Task UpdateDataAsync(bool forceUpdate)
	{
		try
		{
			if (await CheckConnectivity(_connectivity))
			{
				IsBusy = true;

				var status = await _repository.GetUpdatedStatus(forceUpdate);
				
				UpdateStatusData(status);

				var rewards = await _repository.GetUpdatedRewards(forceUpdate);

				await UpdateRewardDataAsync(rewards);

				await UpdateBonusPointTableAsync();

				await MainThread.InvokeOnMainThreadAsync(() =>
				{
					PageItems = new(PageItems);
					(Application.Current?.MainPage as Views.Base.ContentPageBase)?.ForceLayoutUpdate();
				});
			}
		}
		catch (Exception) { }
		finally
		{
			IsBusy = false;
			IsRefreshing = false;
		}
	}

	private void UpdateStatusData(Data.Models.Ralvavex.Status? statusData)
	{
		if (statusData is null)
			return;

		var statusPageItem = PageItems.First(p => p.Type == RalvavexPageItemType.Status);

		statusPageItem.Text01 = "Punkteverfall " + statusData.PointsToExpireDate?.ToShortDateString();
		statusPageItem.Text02 = statusData.AvailablePoints?.ToString("N0") ?? "0";
		statusPageItem.Text03 = statusData.PointsToExpire?.ToString("N0") ?? "0";
		statusPageItem.Text04 = statusData.ActualTier;
	}

	private async Task UpdateRewardDataAsync(List<RewardList>? rewardData)
	{
		if (rewardData is null)
			return;

		var monthlyReward = rewardData.FirstOrDefault(g => g.Name.Equals("Monatsprämie"));

		if (monthlyReward?.Rewards != null)
		{
			var reward = monthlyReward.Rewards.FirstOrDefault();

			if (reward is null)
				return;

			var pageItem = PageItems.First(p => p.Type == RalvavexPageItemType.Reward);

			pageItem.Image = await _repository.GetImageAsync(reward.ImageId, reward.ImageBig);
			pageItem.Text01 = reward.ArticleName;
			pageItem.Text02 = reward.DisplayPoints;
		}
	}

	private async Task UpdateBonusPointTableAsync()
	{
		if (_ralvavexBonusPointTable == null || string.IsNullOrWhiteSpace(_ralvavexBonusPointTable.PdfUrl))
			_ralvavexBonusPointTable = await _repository.GetBonusPointsTable();

		var bonusPointTable = PageItems.First(p => p.Type == RalvavexPageItemType.BonusPointTable);

		bonusPointTable.IsVisible = !string.IsNullOrWhiteSpace(_ralvavexBonusPointTable?.PdfUrl);
	}

	private void RegisterMessages()
	{
		// The repository reports a refreshed status (e.g. after a cashback order) with this message.
		WeakReferenceMessenger.Default.Register<StatusChangedMessage>(this, (_, _) => UpdateStatusData(_repository.GetStatus()?.Value));

		WeakReferenceMessenger.Default.Register<LoginMessage>(this, async (_, _) =>
		{
			if (DeviceInfo.Platform == DevicePlatform.iOS)
				await Task.Delay(SettingsService.ShortDelay);

			IsRefreshing = true;

			await RegisterPushAsync();
		});
	}

	private async Task RegisterPushAsync()
	{
		if (_repository.TokenValid() == false || CrossFirebaseCloudMessaging.IsSupported == false)
			return;

		var permitStatus = await Permissions.CheckStatusAsync<NotificationPermission>();

		if (permitStatus != PermissionStatus.Granted && SettingsService.LastPushPermission == DateTime.MinValue)
		{
			permitStatus = await Permissions.RequestAsync<NotificationPermission>();
			SettingsService.LastPushPermission = DateTime.Now;
		}

		if (permitStatus == PermissionStatus.Granted)
		{
			var token = await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
			Helper.RegisterPush(token, SettingsService, _repository);
		}
		else
		{
			SettingsService.LastPushReg = DateTime.MinValue;
		}
	}

	#endregion
}
