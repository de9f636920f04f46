/*
 * Holds the session settings given at construction; they are read through a property, and by
 * subclasses through the protected field.
 */
namespace com.bravoro.zendetro.cache
{
	public class BaseItem
	{
		public SessionSettings SessionSettings
        {
            get
            {
                return this.sessionSettings;
            }
        }
		protected SessionSettings sessionSettings;

		public BaseItem(SessionSettings sessionSettings)
		{
			this.sessionSettings = sessionSettings;
		}
	}
}
