using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.cache;

namespace IntegralVendor
{
    /// <summary>
    /// Instrument settings for this venue. Only the Forex type, the class its "AAA/BBB" symbols
    /// resolve to, is configured here.
    /// </summary>
    class IntegralContainer : BaseITSContainer
    {
        internal const int SettingsCapacity = 1000;

        public IntegralContainer(IBaseStream stream)
            : base(stream)
        {
        }

        protected override void CreateTypeSettings()
        {
            BaseInstrumentTypeSettings settings = 
                new BaseInstrumentTypeSettings(BaseInstrumentType.Forex, 0.00001);
            settings.DefaultLotsCount = 10;
            // One lot is 1000 units, the same factor IntegralMsgProcessor uses for quantities sent
            // to and read from the venue.
            settings.LotSize = SettingsCapacity;
            // The chart's bars come from the level-1 quotes (code 0); the venue sends no trades,
            // which code 1 would chart.
            settings.HistoryType = 0;

            FTypeSettings[BaseInstrumentType.Forex] = settings;
        }
    }
}
