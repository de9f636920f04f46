/*
 * Message carrying a broker dialog entry and a dialog id under the broker dialog code; the id is
 * passed separately and can differ from the entry's own DialogId.
 */
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.message
{
  public class BrokerDialogMessage : Message
  {
    public BrokerDialogMessage(int dialogId, BrokerDialogEntry dialog) {
      Code = CODE_BROKERDIALOG;
      this.dialogId = dialogId;
      this.dialog = dialog;
    }

    private int dialogId = -1;
    public int Id
    {
      get
      {
        return dialogId;
      }
      
      set {
        dialogId = value;
      }
    }

    private BrokerDialogEntry dialog;
    public BrokerDialogEntry Dialog
    {
      get
      {
        return dialog;
      }
      
      set {
        dialog = value;
      }
    }

  }
}
