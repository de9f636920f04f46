/*
 * An empty internal class whose only member is a parameterless constructor.
 */
namespace App.Studies.Stick {
	internal class SupportBase {
		public SupportBase() {
		}
	}
}
