/*
 * Message carrying only message code 10 and no data.
 */
namespace com.bravoro.zendetro.message
{
    public class PingFxMessage : Message
    {
        public PingFxMessage()
        {
            Code = 10;
        }
    }
}
