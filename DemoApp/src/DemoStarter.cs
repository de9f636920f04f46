/*
 * Supplies the BaseStarter hooks that create the application objects: one builds a new
 * BaseApplication, the other a TradePanel tied to the BaseApplication it is handed.
 */
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.panels;
namespace DemoApp
{
    public class DemoStarter : BaseStarter
    {
        public override void StartBaseApplicationInstance(IDataStreamHolder dataStreamHolder)
        {
            new BaseApplication();
        }
        
        public override void StartTradePanelInstance(BaseApplication baseApplication)
        {
            new TradePanel(baseApplication);
        }
    }
}
