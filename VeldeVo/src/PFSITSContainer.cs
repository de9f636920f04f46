/*
 * A container for a stream that, after the base class builds its per-instrument-type settings,
 * sets the history type used for currency instruments to 4; everything else is inherited.
 */
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.message;

namespace VeldeVo
{
    public class PFSITSContainer : BaseITSContainer
    {
        protected override void CreateTypeSettings()
        {
            base.CreateTypeSettings();
            FTypeSettings[BaseInstrumentType.CURRENCIES].HistoryType = 4;
        }

        public PFSITSContainer(com.bravoro.zendetro.commons.connection.IBaseStream stream)
            : base(stream)
        {
        }
    }
}
