/*
 * Bundles two XML documents given at construction with a title, an optional comment and the local
 * creation time; GetReport returns the first (tradeStatistic) and GetDocument the second
 * (tradeDetails).
 */
using System;
using System.Xml;

namespace Bootstrap {
	class TradeReport {

		public String Title;
		public DateTime CreatedAt;

		private XmlDocument CachedForControl;
		private XmlDocument CachedResponse;

		public String Comment = "";

		public TradeReport(XmlDocument tradeStatistic, XmlDocument tradeDetails) {
			CachedForControl = tradeStatistic;
			CachedResponse = tradeDetails;
			Title = "";
			CreatedAt = DateTime.Now;
		}

		/// <summary>The trade statistics (the report shown).</summary>
		public XmlDocument GetReport() {
			return CachedForControl;
		}

		/// <summary>The trade details (the full response).</summary>
		public XmlDocument GetDocument() {
			return CachedResponse;
		}
	}
}
