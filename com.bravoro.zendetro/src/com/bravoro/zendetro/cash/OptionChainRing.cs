/*
 * Holds the latest vanilla put and call quotes for one strike of one underlier.
 */
using com.bravoro.zendetro.message;
namespace com.bravoro.zendetro.cash
{
	public class OptionChainRing
	{
		float strikePrice;
		public float StrikePrice {get {return strikePrice;}}

		Quote4Message optionPut;
		public Quote4Message OptionPut
		{
			 get { return optionPut;}
			// Does not replace the held message. The message created in the constructor is passed
			// to value.CopyMessageTo, so the getter keeps returning the same object. A null value
			// throws.
			set
			{
				value.CopyMessageTo(optionPut); 
			}
		}

		Quote4Message optionCall;
		public Quote4Message OptionCall
		{
			get { return optionCall;}
			set
			{
				value.CopyMessageTo(optionCall);
			}
		}
		public string Underlier {get {return underlier;}}
		private string underlier = "";

		public OptionChainRing(float strikePrice, string underlier) 
		{
			this.strikePrice = strikePrice;
			this.optionPut = new Quote4Message();
			this.optionCall = new Quote4Message();
			this.underlier = underlier;
		}
		public OptionChainRing GetClone()
		{
			// The clone's setters pass this ring's messages to CopyMessageTo together with the
			// clone's own fresh instances.
			OptionChainRing result = new OptionChainRing(StrikePrice, underlier);
			result.OptionCall = OptionCall;
			result.OptionPut = OptionPut;
			return result;
		}
		public void Update(Quote4Message option)
		{
			// Any other PutCall value is ignored.
			if(option.PutCall == Quote4Message.OPTION_PUT_VANILLA) OptionPut = option;
			if(option.PutCall == Quote4Message.OPTION_CALL_VANILLA) OptionCall = option;
		}
		public int[] GetPutCall
		{
			get 
			{
				// Both fields are set in the constructor and never reassigned, so this first
				// branch is the one taken.
				if(OptionPut != null && OptionCall != null) 
				{
					int[] result = new int[2];
					result[0] = Quote4Message.OPTION_PUT_VANILLA;
					result[1] = Quote4Message.OPTION_CALL_VANILLA;
					return result;
				}
				if(OptionPut != null) 
				{
					int[] result = new int[1];
					result[0] = Quote4Message.OPTION_PUT_VANILLA;
					return result;
				}
				if(OptionCall != null) 
				{
					int[] result = new int[1];
					result[0] = Quote4Message.OPTION_CALL_VANILLA;
					return result;
				}
				return new int[0];
			}
		}
	}
}
