/*
 * Loads the current car's invoice transactions and shows them as a capped points progress bar, a
 * pending-count message and a data grid sorted newest first. SetData runs when the page appears
 * and on pull-to-refresh. It waits for the app's background tasks, fetches one page of
 * transactions on a thread-pool thread, and passes them to BindData. BindData builds a new view
 * model and records the count and capped points in fields. User sorting in the grid is cancelled,
 * and the default sort is restored whenever the page is left.
 */
using ELNORO.Ralvavex.Models.Filter;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services;
using ELNORO.Ralvavex.Styles.Telerik;
using ELNORO.Ralvavex.ViewModels.InvoiceScan;
using ELNORO.Ralvavex.Views.Base;
using System.Diagnostics;

namespace ELNORO.Ralvavex.Views.InvoiceScan
{
    public partial class TransactionView : ContentPageBase
    {
        /// <summary>
        /// Both fields are set only by BindData, and only for a non-empty list, so an empty load
        /// keeps earlier values.
        /// </summary>
        private int transactionAmount;
        private int totalPoint;

        public TransactionView()
        {
            InitializeComponent();
            CardTypeLabel.Text = App.UserData.UserCar.CarTypeName;
        }

        private void BindData(List<InvoiceTransaction> checkList)
        {
            if (checkList != null && checkList.Count != 0)
            {
                // Total points across every listed transaction, e.g. 300 + 500 = 800.
                int currentquestPoint, currentTotalPoint = checkList.Sum((InvoiceTransaction x) => x.Points);
                int maxQuestPoint = App.InvoiceTransactions.GetBlock().MaxPoint;
                // Caps the shown points at the block maximum: with a maximum of 600 and a total of
                // 800, the quest points become 600 and progress is 1.0.
                if (currentTotalPoint >= maxQuestPoint)
                {
                    currentquestPoint = maxQuestPoint;
                }
                else
                {
                    currentquestPoint = currentTotalPoint;
                }
                QuestProgress.Maximum = maxQuestPoint;
                QuestProgress.Progress = currentquestPoint / (double)maxQuestPoint;
                QuestProgressLabel.Text = $"{currentquestPoint} 点 / {maxQuestPoint} 点";
                var list = checkList;
                // Counts only transactions whose Status equals this exact literal.
                QuestMessege1.Text = $"あと {list.Count((InvoiceTransaction x) => x.Status == "認識中")} 件取引がスキャンされています";
                BindingContext = new TransactionViewModel
                {
                    CurrentQuestPoint = currentquestPoint,
                    CurrentTotalPoint = currentTotalPoint,
                    MaxQuestPoint = maxQuestPoint,
                    TransactionsList = checkList
                };
                transactionAmount = checkList.Count();
                totalPoint = currentquestPoint;
            }
            else
            {
                // A null or empty list leaves the progress bar, its label and the binding context
                // unchanged.
                QuestMessege1.Text = "あと0件取引がスキャンされています";
            }
        }

        protected override async void OnAppearing()
        {
            SetData();
            base.OnAppearing();
        }

        public async void SetData()
        {
            try
            {
                AppLogService.WriteMeasureLog("各種データ修復処理　取引データ");
                // Both waits must finish first, so the completion check in
                // GetInvoiceTransactionsAsync can pass; a faulted task throws here and lands in
                // the catch.
                await Task.WhenAll(App.BackGroundTasks);
                await App.BackGroundTask;
                TransactionCountDataGrid.SortDescriptors.Clear();
                TransactionCountDataGrid.SortDescriptors.Add(new DataGridSortDescriptor(nameof(InvoiceTransaction.Timestamp), ListSortDirection.Descending));
                // Returns null while any background task has not run to completion, and BindData
                // treats that like an empty list.
                var checkList = await GetInvoiceTransactionsAsync();
                AppLogService.WriteMeasureLog("各種データ修復処理　取引データ終了");

                BindData(checkList);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        private async Task<List<InvoiceTransaction>> GetInvoiceTransactionsAsync(int pageNumber = 1)
        {
            var transactions = await Task.Run(() =>
            {
                // CarId falls back to 0 when it is null.
                return App.BackGroundTasks.Any(bg => bg.Status != TaskStatus.RanToCompletion)
                    ? null
                    : App.InvoiceTransactions.GetTransactions(App.UserData.CarId ?? 0, pageNumber);
            });

            return transactions;
        }

        private async void OnRefreshing(object sender, EventArgs e)
        {
            await Task.WhenAll(App.BackGroundTasks);
            SetData();
            RefreshView.IsRefreshing = false;
        }

        private async void OnLoadMoreButtonClicked(object sender, EventArgs e)
        {
        }

        protected override void OnDisappearing()
        {
            // Resets the grid to newest first and redraws it, so the next visit starts in that
            // order.
            TransactionCountDataGrid.SortDescriptors.Clear();
            TransactionCountDataGrid.SortDescriptors.Add(new DataGridSortDescriptor(nameof(InvoiceTransaction.Timestamp), ListSortDirection.Descending));
            TransactionCountDataGrid.RefreshView();
            base.OnDisappearing();
        }

        private void RadDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Cancels every sort the user starts, so the grid keeps the order set in code.
            e.Cancel = true;
            e.Handled = true;
            e.Cancel = true;
        }
    }
}
