/*
 * Adds change notification, a transaction type and a last-item flag to the data-layer transaction,
 * plus display strings for name and status.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.Ralvavex
{
	[INotifyPropertyChanged]
	public partial class Transaction : Data.Models.Ralvavex.Transaction
	{
		[ObservableProperty]
		private TransactionType _transactionType;

		[ObservableProperty]
		private bool _isLast;
		public string FullName
		{
			get
			{
				// With neither ProductName nor OrderText the name stays null.
				string name = ProductName;

				if (!string.IsNullOrEmpty(OrderText))
				{
					// ProductName "Tea" with OrderText "A1" gives "Tea (A1)". With a null
					// ProductName the result is " (A1)", trimmed to "(A1)".
					name += $" ({OrderText})";
				}

				return name?.Trim();
			}
		}

		public string FullStatus
		{
			get
			{
				if (string.IsNullOrEmpty(SubStatus))
				{
					return Status;
				}

				// A non-empty SubStatus replaces Status entirely rather than being appended to it.
				return $"{SubStatus}";
			}
		}
	}
}
