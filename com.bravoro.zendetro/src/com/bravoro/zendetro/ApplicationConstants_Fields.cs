/*
 * Shared application constants: reconnect attempts and pause, an order decision time, a ping
 * delay, and the property key names for login, password, server URL, session id, pin and offline
 * directory.
 */
namespace com.bravoro.zendetro
{

	public class ApplicationConstants_Fields 
	{
	    public const int ORDER_DECISION_TIME = 15;

	    public const int RECONNECT_ATTEMPTS = 5;

	    public const int RECONNECT_PAUSE = 20;
	    
	    public const long PING_DELAY = 10000;

	    public const string PROPERTY_LOGIN = "login";

	    public const string PROPERTY_PASSWORD = "password";

	    public const string PROPERTY_SERVER_URL = "server_url";

	    public const string PROPERTY_SESSIONID = "sessionid";
		
		public const string PROPERTY_PIN = "pin";
	    
		public const string PROPERTY_OFFLINE_DIR = "offlineDir";
	}
}
