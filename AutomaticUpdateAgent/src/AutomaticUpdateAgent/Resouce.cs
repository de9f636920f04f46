using AutomaticUpdateAgent.Properties;

namespace AutomaticUpdateAgent
{
    /// <summary>
    /// The agent's own texts (button captions, error messages); a key without a text comes back
    /// as itself.
    /// </summary>
    public class Resouce
    {
        public static string GetString(string name)
        {
            string value = null;
            try
            {
                value = Resources.ResourceManager.GetString(name, Resources.Culture);
            }
            catch
            {
            }
            return value != null ? value : name;
        }
    }
}
