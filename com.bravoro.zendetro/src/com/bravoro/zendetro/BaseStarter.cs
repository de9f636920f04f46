/*
 * Abstract launcher that starts an application from a data stream holder, then a trade panel for
 * that application.
 */
using com.bravoro.zendetro.gui;

namespace com.bravoro.zendetro {
    public abstract class BaseStarter {
        public abstract void StartBaseApplicationInstance(IDataStreamHolder h);

        public abstract void StartTradePanelInstance(BaseApplication app);
    }

}
