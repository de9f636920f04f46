/*
 * Message asking to remove a position balance, identified only by an instrument id.
 */
namespace com.bravoro.zendetro.message
{
  public class RemovePositionBalanceMessage : Message
  {    

    public RemovePositionBalanceMessage()
    {
      Code = CODE_REMOVE_POSITIONBALANCE;
    }

    private int instrumentId;
    public virtual int InstrumentId {
      get {
        return instrumentId;
      }
      set {
        instrumentId = value;
      }
    }

    /// <summary>
    /// Copies only the instrument id; the cast throws InvalidCastException if msg is some other
    /// message type.
    /// </summary>
    public override void CopyMessageTo(Message msg) {
      RemovePositionBalanceMessage removePositionBalance =
          (RemovePositionBalanceMessage) msg;
      removePositionBalance.instrumentId = instrumentId;
    }
  }
}
