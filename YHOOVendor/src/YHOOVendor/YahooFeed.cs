/*
 * Specializes the Yahoo finance stream so that its downloader is a GoogleStockSource. On Connect
 * it logs that source in first and then runs the base connect. During data transfer it advertises
 * allowed periods 1440 and 10080, and after each quote refresh it forwards news items to
 * listeners.
 */
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.xmlmessage;
using YahooStocks;
using Message = com.bravoro.zendetro.message.Message;

namespace YHOOVendor
{
    class YahooFeed : @abstract.YahooFinanceStream
    {
        internal YahooFeed()
        {
            Downloader = new GoogleStockSource();
        }

        GoogleStockSource symbolParser
        {
            // The cast throws InvalidCastException if Downloader has been replaced by another
            // type.
            get { return (GoogleStockSource)Downloader; }
        }

        public override void InitRules(RulesSet ruleSet)
        {
            base.InitRules(ruleSet);
            // Adds a FUNCTION_NEWS rule on top of the base rules, matching the news forwarded in
            // UpdateQuotes.
            ruleSet.addRule("FUNCTION_NEWS", "1", true);
        }

        public override bool Connect(Hashtable parameters)
        {
            // A missing key becomes an empty string, so Login always receives non-null text.
            var user = parameters.ContainsKey("user") ? (string)parameters["user"] : "";
            var password = parameters.ContainsKey("password") ? (string)parameters["password"] : "";
            symbolParser.Login(user, password);
            return base.Connect(parameters);
        }

        protected override void DataTransfer()
        {
            var datasource = new AllowedPeriods(new[] { 1440, 10080 });
            RaiseVendorMessage(datasource.AllowedPeriodsTable());
            PropertyMessage message = new PropertyMessage();
            message.Name = "finishblocktransfer";
            message.Value = "true";
            // This property is sent after the periods table, which marks the block transfer as
            // finished.
            NotifyListeners(message);
        }

        protected override void UpdateQuotes(object state)
        {
            // The base quote update runs first; news is fetched only after it returns.
            base.UpdateQuotes(state);
            List<NewsMessage> newsMessages = symbolParser.GetNewsItems();
            foreach (Message message in newsMessages)
            {
                NotifyListeners(message);
            }
        }
    }
}
