/*
 * Holds two integer constants and an empty public constructor, with no instance state.
 */
namespace Quadaria.Utilities
{
	internal sealed class Hash
	{
        private const int PRIME1 = 65521;
        private const int PRIME2 = 5552;

		public Hash()
		{
		}
	}
}
