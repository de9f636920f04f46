using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.cache;

namespace IntegralVendor
{
    /// <summary>
    /// Instrument settings for this venue. Only the UNDEFINED type is configured here.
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
                new BaseInstrumentTypeSettings(BaseInstrumentType.UNDEFINED, 0.00001);
            settings.DefaultLotsCount = 10;
            // One lot is 1000 units, the same factor IntegralMsgProcessor uses for quantities sent
            // to and read from the venue.
            settings.LotSize = SettingsCapacity;
            settings.HistoryType = 1;

            FTypeSettings[BaseInstrumentType.UNDEFINED] = settings;
        }
    }
}
