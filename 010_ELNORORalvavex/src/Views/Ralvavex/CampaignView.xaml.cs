/*
 * Shows a campaign page in a WebView and passes each navigation's URL to
 * CampaignViewModel.WebNavigate. When the URL contains "#participateaction", it first reads three
 * form values from the page with JavaScript. Otherwise the holder and IBAN are passed as null and
 * the check flag as false.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;

namespace ELNORO.Ralvavex.Views.Ralvavex;

public partial class CampaignView : Base.ContentPageBase
{
    public CampaignView(CampaignViewModel viewModel)
    {
        // The navigation handler later casts BindingContext back to CampaignViewModel.
        BindingContext = viewModel;
        InitializeComponent();
    }

    private async void WebView_OnNavigating(object? sender, WebNavigatingEventArgs e)
    {
        if (sender is WebView webView)
        {
            if (e?.Url != null)
            {
                string? webData = null;
                string? accountHolder = null;
                string? iban = null;
                bool check = false;
                string url = e.Url;
                if (url.Contains("#participateaction"))
                {
                    try
                    {
                        // The script joins holder, IBAN and checkbox state with '|', for example
                        // "A|B|true". If the script throws, webData stays null and all three
                        // values keep their defaults.
                        webData = await webView.EvaluateJavaScriptAsync(
                            "document.getElementById('accountHolderValue').value + '|' + document.getElementById('ibanValue').value + '|' + document.getElementById('checkValue').checked;");
                    }
                    catch (Exception)
                    {
                        //do nothing;
                    }

                    if (webData != null)
                    {
                        // With fewer than three parts, the missing index throws, and that field
                        // keeps its default.
                        var parts = webData.Split('|');
                        try
                        {
                            accountHolder = parts[0];
                        }
                        catch (Exception)
                        {
                            //do nothing;
                        }

                        try
                        {
                            iban = parts[1];
                        }
                        catch (Exception)
                        {
                            //do nothing;
                        }

                        try
                        {
                            // Lower-casing first means "True" or "true" sets check. Any other text
                            // leaves it false.
                            check = parts[2].ToLower().Equals("true");
                        }
                        catch (Exception)
                        {
                            //do nothing;
                        }
                    }
                }

                ((CampaignViewModel)BindingContext).WebNavigate(url, accountHolder, iban, check);
            }
        }
    }
}
