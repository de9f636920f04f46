using System;
using System.Collections;
using CommonLib;

namespace com.bravoro.zendetro{
	public class RulesSet
	{
		public const string BRANDING_COMPANY_NAME			= "BRANDING_COMPANY_NAME";
		public const string BRANDING_COMPANY_URL			= "BRANDING_COMPANY_URL";
		public const string BRANDING_NET_NAME				= "BRANDING_NET_NAME";
		public const string BRANDING_DESCRIPTION			= "BRANDING_DESCRIPTION";
		public const string BRANDING_POWERED_BY				= "BRANDING_POWERED_BY";
		public const string BRANDING_NET_HELP				= "BRANDING_NET_HELP";
		public const string BRANDING_DISCLAMER				= "BRANDING_DISCLAMER";
		public const string BRANDING_DEPOSIT_URL			= "BRANDING_DEPOSIT_URL";
		public const string BRANDING_WITHDRAW_URL			= "BRANDING_WITHDRAW_URL";
		public const string BRANDING_DEMOREGISTRATION_URL	= "BRANDING_DEMOREGISTRATION_URL";
		public const string BRANDING_ANALYSIS_URL			= "BRANDING_ANALYSIS_URL";
		public const string BRANDING_CALENDER_URL			= "BRANDING_CALENDER_URL";
		public const string BRANDING_NET_DEFWORKSPACE		= "BRANDING_NET_DEFWORKSPACE";
        public const string BRANDING_NET_CONFIGURAION       = "BRANDING_NET_CONFIGURAION";
		public const string BRANDING_NET_OE_STYLE			= "BRANDING_NET_OE_STYLE";
		public const string BRANDING_NET_LOGIN_STYLE		= "BRANDING_NET_LOGIN_STYLE";
		public const string BRANDING_NET_FX_STYLE			= "BRANDING_NET_FX_STYLE";
		public const string RESOURCES_NET_LOGO				= "resources.whitelabel.loginlogo.bmp";
		public const string RESOURCES_NET_ICON				= "resources.Icon.ico";
		public const string RESOURCES_NET_BANNER			= "resources.whitelabel.banner.bmp";
		public const string RESOURCES_NET_BACKGROUND		= "resources.whitelabel.background.bmp";
		public const string RESOURCES_NET_BROKERIMAGE		= "resources.whitelabel.brokerinfo.bmp";
		public const string BRANDING_NET_LOGO				= "BRANDING_NET_LOGO";
		public const string BRANDING_NET_ICON				= "BRANDING_NET_ICON";
		public const string BRANDING_NET_BANNER				= "BRANDING_NET_BANNER";
		public const string BRANDING_NET_BACKGROUND			= "BRANDING_NET_BACKGROUND";
		public const string BRANDING_NET_BROKERIMAGE		= "BRANDING_NET_BROKERIMAGE";
		public const string FUNCTION_FULLY_BRANDED			= "FUNCTION_FULLY_BRANDED";
		public const string FUNCTION_NEWSADMIN				= "FUNCTION_NEWSADMIN";
		public const string FUNCTION_SETTINGSADMIN			= "FUNCTION_SETTINGSADMIN";
		public const string FUNCTION_USERSADMIN				= "FUNCTION_USERSADMIN";
		public const string FUNCTION_SERVICESADMIN			= "FUNCTION_SERVICESADMIN";
		public const string FUNCTION_POSITIONSADMIN			= "FUNCTION_POSITIONSADMIN";
		public const string FUNCTION_TABLESADMIN			= "FUNCTION_TABLESADMIN";
		public const string FUNCTION_CACHEADMIN				= "FUNCTION_CACHEADMIN";
		public const string FUNCTION_ROLESADMIN				= "FUNCTION_ROLESADMIN";
		public const string FUNCTION_PRICESADMIN			= "FUNCTION_PRICESADMIN";
		public const string FUNCTION_MANUAL					= "FUNCTION_MANUAL";
		public const string FUNCTION_LOCK					= "FUNCTION_LOCK";
		public const string FUNCTION_CONNECTIONSSADMIN		= "FUNCTION_CONNECTIONSSADMIN";
		public const string FUNCTION_ROUTESADMIN			= "FUNCTION_ROUTESADMIN";
		public const string FUNCTION_LEVEL2					= "FUNCTION_LEVEL2";
		public const string FUNCTION_CHART					= "FUNCTION_CHART";
		public const string FUNCTION_CHAT					= "FUNCTION_CHAT";
		public const string FUNCTION_NEWS					= "FUNCTION_NEWS";
		public const string FUNCTION_ALERTS					= "FUNCTION_ALERTS";
		public const string FUNCTION_QUOTES					= "FUNCTION_QUOTES";
		public const string FUNCTION_BASKET					= "FUNCTION_BASKET";
		public const string FUNCTION_OPTIONS				= "FUNCTION_OPTIONS";
		public const string FUNCTION_SHOW_ORDERS			= "FUNCTION_SHOW_ORDERS";
		public const string FUNCTION_SHOW_POSITIONS			= "FUNCTION_SHOW_POSITIONS";
		public const string FUNCTION_ACCOUNTS				= "FUNCTION_ACCOUNTS";
		public const string FUNCTION_CLOSE_POSITIONS_DISABLE= "FUNCTION_CLOSE_POSITIONS_DISABLE";
		public const string FUNCTION_BETTING				= "FUNCTION_BETTING";
		public const string FUNCTION_USERS_INSTEAD_ACCOUNT	= "FUNCTION_USERS_INSTEAD_ACCOUNT";
		public const string FUNCTION_LINKING				= "FUNCTION_LINKING";
		public const string FUNCTION_FULLACCOUNTSTRING		= "FUNCTION_FULLACCOUNTSTRING";
		public const string FUNCTION_REPORT					= "FUNCTION_REPORT";
		public const string FUNCTION_INSTRUMENT_LOOKUP		= "FUNCTION_INSTRUMENT_LOOKUP";
		public const string FUNCTION_BUILDER				= "FUNCTION_BUILDER";
		public const string FUNCTION_VELBEREL					= "FUNCTION_VELBEREL";
		public const string FUNCTION_EXTENDED_PERIODS		= "FUNCTION_EXTENDED_PERIODS";
		public const string FUNCTION_CHANGE_PASSWORD		= "FUNCTION_CHANGE_PASSWORD";
		public const string FUNCTION_MULTI_CONNECTION		= "FUNCTION_MULTI_CONNECTION";
		public const string FUNCTION_NEWS_SEARCH		= "FUNCTION_NEWS_SEARCH";
		public const string FUNCTION_TRADING				= "FUNCTION_TRADING";
		public const string FUNCTION_PARTIAL_CLOSE			= "FUNCTION_PARTIAL_CLOSE";
		public const string FUNCTION_MUTUAL_CLOSE			= "FUNCTION_MUTUAL_CLOSE";
		public const string VALUE_MINIMALLOT				= "VALUE_MINIMALLOT";
		public const string VALUE_MAXIMUMLOT				= "VALUE_MAXIMUMLOT";
		public const string VALUE_LOTSTEP					= "VALUE_LOTSTEP";
		public const string FUNCTION_SLTP					= "FUNCTION_SLTP";
		public const string FUNCTION_TRAILING_STOP			= "FUNCTION_TRAILING_STOP";
		public const string VALUE_MARKET_RANGE				= "VALUE_MARKET_RANGE";
		public const string FUNCTION_BINDEDORDERS			= "FUNCTION_BINDEDORDERS";
		public const string FUNCTION_ALL_MARKET_TIF			= "FUNCTION_ALL_MARKET_TIF";
		public const string FUNCTION_REMOVE_QUOTECASHITEM	= "FUNCTION_REMOVE_QUOTECASHITEM";
		public const string FUNCTION_FOREX_MODE				= "FUNCTION_FOREX_MODE";
		public const string FUNCTION_FIXEDLOTFX					= "FUNCTION_FIXEDLOTFX";
		public const string FUNCTION_ADD_INSTRUMENTS		= "FUNCTION_ADD_INSTRUMENTS";

		/// <summary>
		/// Miscellaneous rules, checked last after the branding and specific rule sets.
		/// </summary>
		private Hashtable specMisc=new Hashtable();

		private Hashtable brendingRuleSet = null;
		/// <summary>
		/// Shared static scratch value for number parsing, so GetRuleValue is not safe to call from
		/// several threads at once.
		/// </summary>
		private static double dummy_cValue;

		/// <summary>
		/// Internal method to add a rule to the miscellary rule set
		/// </summary>
		public void addRule(string name, string val, bool canUpdate)
		{
			if (canUpdate || !specMisc.Contains(name)) 
			{
				specMisc[name]=val;
			}

		}
		/// <summary>
		/// call this method to initialize the rule set
		/// </summary>
		public void ReinitRules()
		{
			// Clearing first means only the defaults added here survive a reinit.
			specMisc.Clear();
			addRule(FUNCTION_REMOVE_QUOTECASHITEM, "1", false);
		}
		/// <summary>
		/// Returns whether the rule is switched on, or null if the rule set does not contain it
		/// </summary>
		public static object CheckRule(string name, Hashtable ruleSet)
		{
			if (ruleSet!=null && ruleSet.ContainsKey(name)) 
			{
				string val=ruleSet[name].ToString();
				// Only "1", "2", "4", "8" or "true" in any case count as on; any other present
				// value counts as off, not as missing.
				return val=="2" || val=="4" || val=="8" ||val=="1" || val.ToLower()=="true";
			}
			return null;
		}
		/// <summary>
		/// Returns the rule value as float if it is numeric, else as string, or null if the rule set does not contain it
		/// </summary>
		public static object GetRuleValue(string name, Hashtable ruleSet)
		{
			if (ruleSet!=null && ruleSet.ContainsKey(name)) 
			{
				string val=ruleSet[name].ToString();
				// Numeric text is returned as a float, so for example "0.10" comes back as 0.1 and
				// not as the original string.
				if (Utils.TryParseDouble(val, ref dummy_cValue))
					return (float)dummy_cValue;
				else
					return val;
			}
			return null;
		}
		/// <summary>
		/// Gets/Sets the branding rule set. <see cref="brendingRuleSet"/>
		/// </summary>
		public Hashtable BrendingRules
		{
			get { return brendingRuleSet; }
			set { brendingRuleSet = value; }
		}
		/// <summary>
		/// Check if the rule value exists and returns the string value of the rule
		/// Method check all the rule sets - global + user & specific rules + specific misc rules
		/// </summary>
		/// <param name="name">the name of the requested rule</param>
		/// <param name="specRuleSet">a ruleset of specific rules. It can be a user rule set is it exists.</param>
		/// <returns>bool</returns>
		public bool isAllowed(string name, Hashtable specRuleSet)
		{
			object checkResult;
			if ((checkResult=CheckRule(name, brendingRuleSet))!=null)
				return (bool)checkResult;

			if ((checkResult=CheckRule(name, specRuleSet))!=null)
				return (bool)checkResult;

			if ((checkResult=CheckRule(name, specMisc))!=null)
				return (bool)checkResult;
			
			return false;
		}
		/// <summary>
		/// Check if the rule value exists and returns the float value of the rule
		/// Method check all the rule sets - global + user & specific rules + specific misc rules
		/// </summary>
		/// <param name="name">the name of the requested rule</param>
		/// <param name="specRuleSet">a ruleset of specific rules. It can be a user rule set is it exists.</param>
		/// <returns>float</returns>
		public float getRuleFloatValue(string name, Hashtable specRuleSet)
		{
			object checkResult;
			if ((checkResult=GetRuleValue(name, brendingRuleSet))!=null)
				return checkResult is float ? (float)checkResult : 0;

			if ((checkResult=GetRuleValue(name, specRuleSet))!=null)
				return checkResult is float ? (float)checkResult : 0;

			if ((checkResult=GetRuleValue(name, specMisc))!=null)
				return checkResult is float ? (float)checkResult : 0;
			
			// Returns 0 when no set holds the rule.
			return 0;
		}
		/// <summary>
		/// Check if the rule value exists and returns the string value of the rule
		/// Method check all the rule sets - global + user & specific rules + specific misc rules
		/// </summary>
		/// <param name="name">the name of the requested rule</param>
		/// <param name="specRuleSet">a ruleset of specific rules. It can be a user rule set is it exists.</param>
		/// <returns>string</returns>
		public string getRuleStringValue(string name, Hashtable specRuleSet)
		{
			object checkResult;
			if ((checkResult=GetRuleValue(name, brendingRuleSet))!=null)
				return checkResult.ToString();

			if ((checkResult=GetRuleValue(name, specRuleSet))!=null)
				return checkResult.ToString();

			if ((checkResult=GetRuleValue(name, specMisc))!=null)
				return checkResult.ToString();
			
			return "";
		}
		/// <summary>
		/// Return if the specific rule exists in the set of rules
		/// </summary>
		/// <param name="name">rule name</param>
		/// <returns>true if exists</returns>
		public bool IsRuleExists(string name)
		{
			if (brendingRuleSet!=null && brendingRuleSet.ContainsKey(name))
			{
				return true;
			}
			if (specMisc!=null && specMisc.ContainsKey(name))
			{
				return true;
			}
			return false;
		}
	}
}
