/*
 * Message with no fields, set apart only by its rule code.
 */
using System.Net.Sockets;

namespace com.bravoro.zendetro.message
{
  public class RuleMessage : Message
  {

    public RuleMessage()
    {
      Code = CODE_RULE;
    }
  }
}
