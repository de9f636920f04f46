namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Base Panel
	/// </summary>
	public class BaseControlPanel : System.Windows.Forms.UserControl, com.bravoro.zendetro.message.IMessageListener, com.bravoro.zendetro.message.IQuoteListener
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructors
		/// <summary>
		/// Public constructor
		/// </summary>
		public BaseControlPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Message reccieved
		/// </summary>
		/// <param name="message">Message to reccieve</param>
		public virtual void newMessage(com.bravoro.zendetro.message.Message message){}

		/// <summary>
		/// Quote received
		/// </summary>
		/// <param name="message">Quote message</param>
		public virtual void newQuote(com.bravoro.zendetro.message.QuoteMessage message){}
	}
}
