using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;
	using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.controls.panels
{
	// Delegate QuoteListener (for the NewQuote event)
	public delegate void NewQuoteHandler( QuoteMessage quote );
}
