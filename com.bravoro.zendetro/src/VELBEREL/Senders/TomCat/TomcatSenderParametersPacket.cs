/*
 * Declares an empty packet class whose only member is a parameterless constructor.
 */
using PTLRuntime;

namespace VELBEREL.Senders.TomCat
{
	public class TomcatSenderParametersPacket
	{

		public TomcatSenderParametersPacket()
		{
		}
	}
}
