/*
 * Runs the screen where a user pays out points to a German bank account. AppearAsync fetches the
 * user, point status and order restriction in parallel and either picks a CashbackState for the
 * first blocking case or sets the slider range. The slider, the plus/minus buttons and a repeating
 * hold timer then move SliderValue in steps of 10, and each move also refreshes RestPoints and
 * EuroAmount. The form fields are re-validated on every change. Submit validates again, re-fetches
 * the same data to catch changes since loading, and places the order through the repository. The
 * theme-change handler is added on construction and on appearance and removed on disappearance.
 */
using System.Timers;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Interfaces;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ELNORO.Ralvavex.ViewModels.Ralvavex;

public partial class CashbackViewModel : ViewModelBase
{
    [ObservableProperty] private bool _isRefreshing;
    [ObservableProperty] private double _sliderValue;
    [ObservableProperty] private double _minValue;
    [ObservableProperty] private double _maxValue;
    [ObservableProperty] private double _actPoints;
    [ObservableProperty] private double _restPoints;
    [ObservableProperty] private double _labelPosition;
    [ObservableProperty] private string _accountHolder;
    [ObservableProperty] private string _iban;
    [ObservableProperty] private bool _isConfirmed;
    [ObservableProperty] private bool _isSubmitEnabled;
    [ObservableProperty] private string _checkmarkImageSource;
    /// <summary>
    /// Selects which screen variant the view shows: the form, an error, or one of the blocking
    /// cases set in AppearAsync, plus whatever state CashbackOrder returns.
    /// </summary>
    [ObservableProperty] private CashbackState _currentState;
    [ObservableProperty] private int _remainingDays;
    [ObservableProperty] private string _serviceCenterMailLink;
    [ObservableProperty] private string _serviceCenterMail;
    [ObservableProperty] private string _serviceCenterCallLink;
    [ObservableProperty] private string _serviceCenterCall;
    [ObservableProperty] private string _accountHolderError;
    [ObservableProperty] private string _ibanError;
    [ObservableProperty] private string _termsError;

    private readonly IRepository _repository;
    /// <summary>
    /// Guards AppearAsync so the data loads once per instance; only RetryLoadDataAsync resets it.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Raises Elapsed on a thread-pool thread, so OnHoldTimerElapsed marshals its work to the main
    /// thread; each press sets the interval to StepIncreaseInterval.
    /// </summary>
    private readonly System.Timers.Timer _holdTimer = new(200);
    private bool _isIncrementing;
    private bool _isDecrementing;
    private int _holdDuration;
    /// <summary>
    /// Points added or removed per hold tick; it starts at 10 on each press and grows while the
    /// button is held.
    /// </summary>
    private int _currentStep = 10;
    /// <summary>
    /// Caps the hold step at a tenth of the slider range; for example, a range of 2500 to 5000 caps
    /// it at 250.
    /// </summary>
    private const double MaxStepFraction = 0.1;
    /// <summary>
    /// Hold-timer interval in milliseconds, so the step grows at most every 50 ms.
    /// </summary>
    private const int StepIncreaseInterval = 50;

    /// <summary>
    /// Converts points at 0.009 per point; for example, 2500 points give 22.5.
    /// </summary>
    public double EuroAmount => SliderValue * 0.009;

    public CashbackViewModel(IRepository repository, INavigationService navigationService,
        ISettingsService settingsService) : base(navigationService, settingsService)
    {
        _repository = repository;
        Title = "Punkte auszahlen";

        IsSubmitEnabled = false;
        CurrentState = CashbackState.Normal;

        // The link values carry the mailto: and tel: schemes so that TapLinkAsync can hand them
        // straight to Launcher.
        ServiceCenterMailLink = "mailto:" + SettingsService.ServiceCenterMail;
        ServiceCenterMail = SettingsService.ServiceCenterMail;
        ServiceCenterCallLink = "tel:" + SettingsService.ServiceCenterCall;
        ServiceCenterCall = SettingsService.ServiceCenterNr;

        if (Application.Current is not null)
        {
            Application.Current.RequestedThemeChanged += OnRequestedThemeChanged;
        }

        // This handler stays attached for the life of the instance; the timer only fires between a
        // button press and ButtonReleased.
        _holdTimer.Elapsed += OnHoldTimerElapsed;
    }

    [RelayCommand]
    private async Task Submit()
    {
        // Validation runs first so that all three error messages show before any network call, and
        // an empty message means the field passed.
        ValidateAll();

        if (!(string.IsNullOrEmpty(AccountHolderError) &&
              string.IsNullOrEmpty(IbanError) && string.IsNullOrEmpty(TermsError)))
        {
            return;
        }
        
        try
        {
            // The platform check comes first, so no user, status or restriction request is made
            // while the platform is offline or unreachable.
            WelvaZoOffline welvaZoStatus = await _repository.GetPlatformStatus(false);

            if (!welvaZoStatus.Connectivity || welvaZoStatus.PlatformOffline)
            {
                await Shell.Current.DisplayAlert(
                    "Cashback",
                    welvaZoStatus.DisplayText + $" Sollte das Problem weiterhin bestehen, wenden Sie sich bitte an unser Service Center unter {SettingsService.ServiceCenterNr}.",
                    "Okay");
                return;
            }

            Task<IUser> userTask = _repository.GetUpdatedUser();
            Task<ELNORO.Data.Models.Ralvavex.Status?> statusTask = _repository.GetUpdatedStatus(true);
            Task<ELNORO.Data.Models.Ralvavex.ResponseData.ArticleOrderRestrictionResponseData?> restrictionTask =
                _repository.GetCashbackOrderRestriction();

            // If any of the three tasks faults, WhenAll throws and the catch below sets the Error
            // state; the awaits that follow only read results that are already complete.
            await Task.WhenAll(userTask, restrictionTask, statusTask);
            IUser? user = await userTask;
            ELNORO.Data.Models.Ralvavex.Status? status = await statusTask;
            ELNORO.Data.Models.Ralvavex.ResponseData.ArticleOrderRestrictionResponseData? restriction = await restrictionTask;

            // The restriction is checked again at submit time, so a payout made since the screen
            // loaded blocks this one.
            if (restriction is null || !restriction.Valid || restriction.WaitingDays > 0 ||
                restriction.AllowedQuantity <= 0)
            {
                await Shell.Current.DisplayAlert("Cashback",
                    $"Das Einlösen von Punkten ist nur alle 180 Tage möglich. Bitte warten Sie {restriction?.WaitingDays} Tage bis zur nächsten Einlösung! Bei Fragen wenden Sie sich bitte an unser Service Center unter {SettingsService.ServiceCenterNr}.",
                    "Okay");
                return;
            }
            
            if(user is null || !user.RalvavexBurn)
            {
                await Shell.Current.DisplayAlert(
                    "Cashback",
                    "Sie sind aktuell nicht berechtigt Prämien zu bestellen. Bitte wenden Sie sich an Ihren Ralvavex Bonusverantwortlichen. Bei Fragen wenden Sie sich bitte an unser Service Center unter " + SettingsService.ServiceCenterNr + ".",
                    "Okay");
                return;
            }

            int availablePoints = status?.AvailablePoints ?? 0;
            // The amount is compared in whole points against the fresh status, so a balance that
            // dropped below the chosen amount since loading stops the order.
            if (availablePoints < (int)SliderValue)
            {
                await Shell.Current.DisplayAlert(
                    "Cashback",
                    $"Ihr Punktestand hat sich geändert. Sie verfügen derzeit über {availablePoints:N0} Punkte, die Sie einlösen können. Bei Fragen wenden Sie sich bitte an unser Service Center unter {SettingsService.ServiceCenterNr}.",
                    "Okay");
                return;
            }

            // The busy flag is raised only once all checks pass; finally always clears it, even
            // after an early return.
            IsRefreshing = true;

            // The cent amount is rounded rather than truncated so the floating error of the 0.009
            // factor cannot cost a cent; 2500 points give 22.5, which becomes 2250.
            CurrentState =
                await _repository.CashbackOrder(Iban, (int)SliderValue, (long)Math.Round(EuroAmount * 100));
        }
        catch (Exception)
        {
            // Any exception from the status check, the fetches or the order call ends here,
            // including a failed alert.
            CurrentState = CashbackState.Error;
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    private async Task TapLinkAsync(string url)
    {
        // The url comes from the view, for example the mailto: and tel: links built in the
        // constructor.
        await Launcher.OpenAsync(url);
    }

    [RelayCommand]
    private async Task ShopLinkTappedAsync() => await Launcher.OpenAsync(ELNORO.Ralvavex.Services.Settings.SettingsService.RalvavexShopUrl);

    [RelayCommand]
    private async Task ShowTermsAsync()
    {
        var navigationParameters = new ShellNavigationQueryParameters
        {
            { "PdfUrl", ELNORO.Ralvavex.Services.Settings.SettingsService.CashbackTermsUrl }
        };

        // The terms document is passed under the key PdfUrl, which the PdfViewer route reads.
        await NavigationService.NavigateToAsync("PdfViewer", navigationParameters);
    }

    [RelayCommand]
    private async Task CloseTappedAsync()
    {
        await NavigationService.NavigateToAsync("../");
    }
    
    [RelayCommand]
    private Task BackTappedAsync()
    {
        // Returns from a result or error state to the form without reloading data.
        CurrentState = CashbackState.Normal;
        return Task.CompletedTask;
    }
    
    [RelayCommand]
    private async Task ShowInfoAsync()
    {
        await NavigationService.NavigateToAsync("CashbackInfoView");
    }

    [RelayCommand]
    private void ToggleIsConfirmed()
    {
        IsConfirmed = !IsConfirmed;
    }

    [RelayCommand]
    private async Task RetryLoadDataAsync()
    {
        // The flag is cleared first because AppearAsync returns at once while it is set.
        _initialized = false;
        await AppearAsync();
    }

    [RelayCommand]
    private void PlusButtonPressed()
    {
        // One step is applied at once, so a short tap moves the value by 10 even if the timer
        // never fires.
        IncrementValueOnce();

        _isIncrementing = true;
        _isDecrementing = false;
        // The step and hold counter are reset so each new press starts slow again.
        _currentStep = 10;
        _holdDuration = 0;
        _holdTimer.Interval = StepIncreaseInterval;
        _holdTimer.Start();
    }

    [RelayCommand]
    private void MinusButtonPressed()
    {
        DecrementValueOnce();

        _isIncrementing = false;
        _isDecrementing = true;
        _currentStep = 10;
        _holdDuration = 0;
        _holdTimer.Interval = StepIncreaseInterval;
        _holdTimer.Start();
    }

    [RelayCommand]
    private void ButtonReleased()
    {
        _isIncrementing = false;
        _isDecrementing = false;
        // Stopping the timer here ends repetition; a tick already queued on the main thread still
        // applies once, but with both flags false it leaves the value unchanged.
        _holdTimer.Stop();
        _currentStep = 10;
        _holdDuration = 0;
    }

    public override async Task AppearAsync()
    {
        // The theme handler removed in DisappearAsync follows the theme again.
        if (Application.Current is not null)
        {
            Application.Current.RequestedThemeChanged -= OnRequestedThemeChanged;
            Application.Current.RequestedThemeChanged += OnRequestedThemeChanged;
        }

        // The data loads only once per instance; RetryLoadDataAsync clears the flag to load again.
        if (_initialized)
        {
            return;
        }

        _initialized = true;

        UpdateCheckmarkImage();

        // On iOS, loading waits for SettingsService.ShortDelay before the busy flag is set.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
            await Task.Delay(SettingsService.ShortDelay);

        IsRefreshing = true;

        try
        {
            Task<IUser> userTask = _repository.GetUpdatedUser();
            Task<ELNORO.Data.Models.Ralvavex.Status?> statusTask = _repository.GetUpdatedStatus(true);
            Task<ELNORO.Data.Models.Ralvavex.ResponseData.ArticleOrderRestrictionResponseData?> restrictionTask =
                _repository.GetCashbackOrderRestriction();
            
            await Task.WhenAll(userTask, restrictionTask, statusTask);
            IUser? user = await userTask;
            ELNORO.Data.Models.Ralvavex.Status? status = await statusTask;
            ELNORO.Data.Models.Ralvavex.ResponseData.ArticleOrderRestrictionResponseData? restriction = await restrictionTask;


            // Any missing response counts as a load error before the business checks run, so those
            // checks can dereference all three safely.
            if (user == null || restriction == null || status == null)
            {
                CurrentState = CashbackState.ErrorUserData;
                return;
            }
            
            if(!user.RalvavexBurn)
            {
                CurrentState = CashbackState.RalvavexBurnError;
                return;
            }
            
            int availablePoints = status.AvailablePoints ?? 0;
            ActPoints = availablePoints;
            // Checks run in a fixed order: burn permission, then the 2500-point minimum, then the
            // restriction, and the first failure decides the state.
            if (availablePoints < 2500)
            {
                CurrentState = CashbackState.NotEnoughPoints;
                return;
            }
        
            if (!restriction.Valid || restriction.WaitingDays > 0 || restriction.AllowedQuantity <= 0)
            {
                CurrentState = CashbackState.WaitUntilNext;
                // RemainingDays is only set in this case and feeds the waiting-state view.
                RemainingDays = restriction.WaitingDays;
                return;
            }

            // The bounds are set before SliderValue because OnSliderValueChanged clamps against
            // them; with both still at 0 the slider value would clamp to 0.
            MinValue = 2500;
            // The maximum is floored to a multiple of 10 to match the slider step; 12345 points
            // give 12340, and anything above 500000 is capped there.
            double calculatedMaxValue = Math.Floor(availablePoints / 10.0) * 10;
            if (calculatedMaxValue > 500000)
            {
                calculatedMaxValue = 500000;
            }
            MaxValue = calculatedMaxValue;
            if (MaxValue < MinValue)
            {
                MaxValue = MinValue;
            }
            SliderValue = MinValue; 
            // These updates are repeated here because assigning the same SliderValue as before
            // (for example on a retry) does not run OnSliderValueChanged.
            RestPoints = ActPoints - SliderValue;
            OnPropertyChanged(nameof(EuroAmount));

            CurrentState = CashbackState.Normal;
        }
        catch (Exception)
        {
            CurrentState = CashbackState.ErrorUserData;
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    public override Task DisappearAsync()
    {
        // The handler added in the constructor is removed here; AppearAsync adds it again.
        if (Application.Current is not null)
        {
            Application.Current.RequestedThemeChanged -= OnRequestedThemeChanged;
        }

        return base.DisappearAsync();
    }
    
    
    partial void OnSliderValueChanged(double value)
    {
        // Snaps to a multiple of 10 using banker's rounding, so 2505 becomes 2500 and 2515 becomes
        // 2520, and then clamps to the range.
        double steppedValue = Math.Round(value / 10) * 10;
        steppedValue = Math.Max(MinValue, Math.Min(MaxValue, steppedValue));

        RestPoints = ActPoints - steppedValue;
        OnPropertyChanged(nameof(RestPoints));
        OnPropertyChanged(nameof(EuroAmount));

        // Writing the snapped value back runs this handler once more; the second pass finds the
        // value unchanged and stops.
        if (!SliderValue.Equals(steppedValue))
        {
            SliderValue = steppedValue;
        }
    }
    
    partial void OnAccountHolderChanged(string? value)
    {
        // Each edit re-validates all three fields, so error messages update as the user types.
        ValidateAll();
    }

    partial void OnIbanChanged(string? value)
    {
        ValidateAll();
    }

    partial void OnIsConfirmedChanged(bool value)
    {
        ValidateAll();
    }
    
    private bool ValidateIBAN(string? iban, out string? errorMessage)
    {
        if (string.IsNullOrWhiteSpace(iban))
        {
            errorMessage = "Bitte geben Sie eine gültige IBAN an.";
            return false;
        }

        // Spaces are removed and the text is upper-cased so that grouped or lower-case input
        // passes the checks below.
        iban = iban.Replace(" ", "").ToUpper();

        if (!iban.StartsWith("DE"))
        {
            errorMessage = "Die Auszahlung ist nur auf ein deutsches Bankkonto möglich.";
            return false;
        }

        // A German IBAN is 22 characters long.
        if (iban.Length != 22)
        {
            errorMessage = "Bitte geben Sie eine gültige IBAN an.";
            return false;
        }

        try
        {
            // This is the standard IBAN mod-97 check: the first four characters move to the end
            // and each letter becomes two digits (A is 10, so D is 13 and E is 14). A valid IBAN
            // leaves remainder 1.
            string rearrangedIban = iban[4..] + iban[..4];
            string numericIban = string.Concat(rearrangedIban.Select(c =>
                char.IsLetter(c) ? (c - 'A' + 10).ToString() : c.ToString()));
            System.Numerics.BigInteger numericValue = System.Numerics.BigInteger.Parse(numericIban);
            if (numericValue % 97 != 1)
            {
                errorMessage = "Bitte geben Sie eine gültige IBAN an.";
                return false;
            }
        }
        catch
        {
            errorMessage = "Bitte geben Sie eine gültige IBAN an.";
            return false;
        }

        // Success returns an empty message, which ValidateAll stores as IbanError and Submit reads
        // as valid.
        errorMessage = string.Empty;
        return true;
    }

    private void ValidateAll()
    {
        string? accountHolderError = string.IsNullOrWhiteSpace(AccountHolder) ? "Bitte geben Sie einen Kontoinhaber an." : string.Empty;
        string? ibanError = ValidateIBAN(Iban, out string? errorMessage) ? string.Empty : errorMessage;
        string? termsError = IsConfirmed ? string.Empty : "Bitte akzeptieren Sie die Teilnahmebedingungen.";

        // Each error property is written only when its text changes.
        if (AccountHolderError != accountHolderError)
        {
            AccountHolderError = accountHolderError;
        }

        if (IbanError != ibanError)
        {
            IbanError = ibanError;
        }

        if (TermsError != termsError)
        {
            TermsError = termsError;
        }
    }

    private void UpdateCheckmarkImage()
    {
        AppTheme theme = Application.Current?.RequestedTheme ?? Microsoft.Maui.ApplicationModel.AppTheme.Light;

        // Only iOS switches to a dark checkmark for the dark theme; every other platform keeps the
        // light image.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            CheckmarkImageSource = theme == Microsoft.Maui.ApplicationModel.AppTheme.Dark ? "checkmark_dark.png" : "checkmark.png";
        }
        else if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            CheckmarkImageSource = "checkmark.png";
        }
        else
        {
            CheckmarkImageSource = "checkmark.png";
        }
    }

    private void IncrementValueOnce()
    {
        double calculatedValue = SliderValue + 10;
        // The value is clamped to MaxValue, so at the top of the range a press leaves it
        // unchanged.
        if (calculatedValue > MaxValue) calculatedValue = MaxValue;
        SliderValue = calculatedValue;
        RestPoints = ActPoints - SliderValue;
        OnPropertyChanged(nameof(RestPoints));
        OnPropertyChanged(nameof(EuroAmount));
    }

    private void DecrementValueOnce()
    {
        double calculatedValue = SliderValue - 10;
        if (calculatedValue < MinValue) calculatedValue = MinValue;
        SliderValue = calculatedValue;
        RestPoints = ActPoints - SliderValue;
        OnPropertyChanged(nameof(RestPoints));
        OnPropertyChanged(nameof(EuroAmount));
    }

    private void OnHoldTimerElapsed(object sender, ElapsedEventArgs e)
    {
        // Elapsed runs off the UI thread, so all state changes happen on the main thread and do
        // not race with the press and release commands.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _holdDuration++;
            int maxStep = (int)((MaxValue - MinValue) * MaxStepFraction);
            if (maxStep < 10) maxStep = 10;

            // For the first ten ticks the step stays at 10; from tick 11 it grows by 10 per tick
            // up to maxStep, so with a 250 cap it reaches 250 at tick 34.
            if (_holdDuration > 10)
            {
                _currentStep = Math.Min(_currentStep + 10, maxStep);
            }

            double calculatedValue = SliderValue;
            if (_isIncrementing)
            {
                calculatedValue += _currentStep;
                if (calculatedValue > MaxValue) calculatedValue = MaxValue;
            }
            else if (_isDecrementing)
            {
                calculatedValue -= _currentStep;
                if (calculatedValue < MinValue) calculatedValue = MinValue;
            }

            // This assignment also passes through OnSliderValueChanged, which snaps and clamps it
            // again.
            SliderValue = calculatedValue;
            RestPoints = ActPoints - SliderValue;
            OnPropertyChanged(nameof(RestPoints));
            OnPropertyChanged(nameof(EuroAmount));
        });
    }

    private void OnRequestedThemeChanged(object sender, AppThemeChangedEventArgs e)
    {
        // Keeps the checkmark matched to the theme while the handler is attached.
        UpdateCheckmarkImage();
    }
}
