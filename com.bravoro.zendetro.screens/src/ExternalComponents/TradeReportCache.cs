/*
 * Starts an empty string-keyed store of TradeReport objects; the counter is static, so creating
 * any instance resets it for all.
 */
using System;
using System.Collections.Generic;
using Bootstrap;
using Testing;
using App.Designers;

namespace ExternalComponents {
	class TradeReportCache {

		private Dictionary<String, TradeReport> cache;
		private static int counter;

		private StrategyResultHandler strategyResultHandler;
		private IdHandler idHandler;
		private ActionHandler2 actionHandler;

		public TradeReportCache() {
			counter = 0;
			cache = new Dictionary<String, TradeReport>();
		}		
	}
}
