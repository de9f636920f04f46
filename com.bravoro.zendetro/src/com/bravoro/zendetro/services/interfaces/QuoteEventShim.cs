/*
 * Wraps a quote handler in a MarshalByRefObject. Create builds a shim holding the target and
 * returns a new delegate bound to the shim's FireQuoteEvent. Calls then reach the target through
 * the shim, and across application domains through a proxy to it.
 */
using System;

using com.bravoro.zendetro;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.services.interfaces
{
	public class QuoteEventShim : MarshalByRefObject
	{
	    private QuoteEventDelegate quoteEvent;
    
	    private QuoteEventShim(QuoteEventDelegate targetQuote)
	    {
	        quoteEvent = quoteEvent + targetQuote;
	    }
    
	    public void FireQuoteEvent(QuoteMessage newQuote)
	    {
	        // A null target leaves the field null, so firing then does nothing.
	        if (quoteEvent != null) {
	            quoteEvent(newQuote);
	        }
	    }
    
	    public static QuoteEventDelegate Create(QuoteEventDelegate target)
	    {
	        QuoteEventShim ev = new QuoteEventShim(target);
	        return new QuoteEventDelegate(ev.FireQuoteEvent);
	    }
	}
}
