/*
 * Pairs a cash item with the tester panel a script runs on. Both are public, mutable fields, set
 * together by the constructor.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;
using PTLCompilerServices;

namespace Testing
{
    class ScriptBinding
    {
        public CashItem Item;
        public TesterPanel TesterView;

        public ScriptBinding(CashItem cashItem, TesterPanel testerPanel)
        {
            Item = cashItem;
            TesterView = testerPanel;
        }
    }
}
