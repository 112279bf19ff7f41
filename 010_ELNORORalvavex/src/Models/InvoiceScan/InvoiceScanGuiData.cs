/*
 * Holds display data for one invoice scan process, copied from its cache record. It pairs that
 * record with its sorted documents, and holds an uploaded file as raw bytes with content type and
 * name. The generated properties raise change notifications for binding.
 */
using System;
using System.Collections.Generic;

using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.InvoiceScan
{
	public partial class InvoiceScanGuiData : ObservableObject
	{
		[ObservableProperty]
		private Guid _processId;

		[ObservableProperty]
		private DateTime _date;

		[ObservableProperty]
		private int _documentCount;

		public string ProcessNumber
		{
			get
			{
				// Takes the first 8 characters of the Guid's default hyphenated text and
				// uppercases them, so 3f2a9c1e-... shows as 3F2A9C1E.
				return ProcessId.ToString().Substring(0, 8).ToUpper();
			}
		}

		public InvoiceScanGuiData() { }

		/// <summary>
		/// A null data argument throws on the first member access.
		/// </summary>
		public InvoiceScanGuiData(ELNORO.Ralvavex.Models.Cache.InvoiceScanCacheData data)
		{
			ProcessId = data.ProcessId;
			Date = data.Date;
			DocumentCount = data.DocumentCount;
		}
	}

	public class InvoiceScanGuiDataWithDocuments
	{
		public InvoiceScanGuiData InvoiceScanData { get; set; }
		public List<SortDocumentData> Documents { get; set; }

		/// <summary>
		/// Stores both references as given, without copying the list.
		/// </summary>
		public InvoiceScanGuiDataWithDocuments(InvoiceScanGuiData invoiceScanGuiData, List<SortDocumentData> documents)
		{
			InvoiceScanData = invoiceScanGuiData;
			Documents = documents;
		}
	}

	public class InvoiceFile
	{
		public string ContentType { get; set; }
		public byte[] Data { get; set; }
		public string FileName { get; set; }
	}
}
