/*
 * Draws and drives a panel for one connection, painting its background, name, logo, state icon and
 * state text itself while showing or hiding child login controls to match the current state.
 * UpdateConnectionState derives State from ConnectingNow, errorMessage and Connection.Connected,
 * and every State assignment runs switchState and a repaint. Mouse moves and clicks are hit-tested
 * against the rectangle fields through TestMove to drive hover highlights, tooltips, the remember
 * toggle, the settings and close events, error dismissal and toggling Active. Populate copies
 * login data into the text boxes, and every later edit is written back through UpdateConnection.
 * The owner must assign the image fields and Connection before setting Init, and calls Tick
 * periodically and TransferData on traffic to blink the connected icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;


using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// Panel showing the state and login details of one connection.
	/// </summary>
	public class ConnectionPanelBase : UserControl
	{
		/// <summary>
		/// Read without null checks by UpdateConnectionState, painting, tooltips, Populate and
		/// UpdateConnection, so it must be assigned before any of these run; only the two-argument
		/// constructor assigns it.
		/// </summary>
		public Connection Connection;
		public ConnectionInfo ConnectionInfo;

		/// <summary>
		/// None of the images are loaded here; OnPaintBackground draws BackGroundActive while
		/// Active is true and BackGround otherwise, so all of them must be set before Init is.
		/// </summary>
		public Image BackGround;
		public Image BackGroundActive;
		public Image ImageSettingsButton;
		public Image ImageCloseButton;
		public Image ImageSettingsButtonPassive;
		public Image ImageCloseButtonPassive;
		public Image ImageDisconnectedState;
		public Image ImageConnectedStatePassive;
		public Image ImageConnectedStateActive;
		public Image ImageErrorState;
		public Image ImageError;

		/// <summary>
		/// Until this is true OnPaintBackground draws nothing, which lets the owner fill in the
		/// images and Connection first.
		/// </summary>
		public bool Init;

		/// <summary>
		/// Client-pixel areas used both for drawing and hit-testing; OnResize moves the settings
		/// and close X positions to follow the right edge, while the others stay fixed.
		/// </summary>
		public Rectangle RectangleSettingsButton=new Rectangle( 450,2,16,16);
		public Rectangle RectangleCloseButton=new Rectangle( 469,2,16,16);
		public Rectangle RectangleStateButton=new Rectangle( 20,3,16,16);
		public Rectangle RectangleConnectionName=new Rectangle( 37,3,90,16);
		public Rectangle RectangleRemember=new Rectangle( 360,43,70,16);
		public Rectangle RectangleMessage=new Rectangle( 130,12,200,48);
		public Rectangle RectangleLogo=new Rectangle( 30,26,32,32);

		/// <summary>
		/// The error branch of painting changes sfCenter's flags temporarily, so it is shared state
		/// between the title and the message.
		/// </summary>
		StringFormat sfCenter=new StringFormat();
		StringFormat sfNearLine=new StringFormat();

		/// <summary>
		/// Left column for the field captions drawn in the Connected and Disconnected states.
		/// </summary>
		private int x=155;

		public string Login="";
		public string Traffic="";
		public string ConnectionName="";

		/// <summary>
		/// Hit area under the mouse at the last move, compared by value against the rectangle
		/// fields; Empty when the mouse is over none of them.
		/// </summary>
		private Rectangle moveRect=Rectangle.Empty;

		/// <summary>
		/// Contructor.
		/// </summary>
		public ConnectionPanelBase()
		{
			// Runs first so the child controls exist before their fonts are replaced below.
			InitializeComponent();

			activeCheckBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
			loginTextBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
			passwordTextBox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
			// Switches off the Font scaling set in InitializeComponent, so the hard-coded pixel
			// rectangles stay aligned with the child control positions.
			this.AutoScaleMode=AutoScaleMode.None;

			sfCenter.Alignment=StringAlignment.Center;
			sfCenter.LineAlignment=StringAlignment.Center;
			sfCenter.Trimming=StringTrimming.Character;
			sfCenter.FormatFlags=StringFormatFlags.NoWrap;

			sfNearLine.Alignment=StringAlignment.Near;
			sfNearLine.LineAlignment=StringAlignment.Near;
			sfNearLine.Trimming=StringTrimming.Character;
			sfNearLine.FormatFlags=StringFormatFlags.NoWrap;

			hideLabel.Text = Resources.getResource("Hide");
			cancelConnectingLabel.Text=Resources.getResource("cancel");

			// Hover changes call Refresh on the whole control, so double buffering keeps those
			// repaints from flickering.
			DoubleBuffered=true;

			// state starts as Connected, so this initially hides the login fields; the
			// two-argument constructor then computes the real state.
			switchState(state);
			// default to making the panel behave like a checkbox
			SingleMode=false;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="connectionInfo"></param>
		/// <param name="connection"></param>
		public ConnectionPanelBase(ConnectionInfo connectionInfo, Connection connection) : this()
		{

			Connection=connection;
			ConnectionInfo=connectionInfo;
			// Must come after Connection is assigned, because it reads Connection.Connected.
			UpdateConnectionState();

			this.loginTextBox.Enabled= connection.AllowLogin;
			passwordTextBox.Enabled= connection.AllowLogin;
			rememberCheckbox.Enabled= connection.AllowLogin;

			// Fills the fields and sets populated, after which edits flow back into Connection.
			Populate();
		}

		/// <summary>
		/// Update this connection control based on information in the connection class.
		/// </summary>
		public void UpdateConnectionState()
		{
			// Safe to call from a worker thread: BeginInvoke queues the call on the UI thread and
			// returns immediately, so State is changed later, not before this returns.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ThreadStart(UpdateConnectionState));
				return;
			}

			// Precedence is connecting, then error, then the connection's string; any Connected
			// value other than "connected.ok" counts as Disconnected. Example: ConnectingNow true
			// with errorMessage set gives Connecting. Each branch goes through the State setter,
			// so a repaint happens even when the state is unchanged.
			if (ConnectingNow)
				State=ConnectionControlState.Connecting;
			else if (errorMessage!=null)
				State=ConnectionControlState.Error;
			else if (Connection.Connected=="connected.ok")
				State=ConnectionControlState.Connected;
			else if (Connection.Connected=="disconnected")
				State=ConnectionControlState.Disconnected;
			else
				State=ConnectionControlState.Disconnected;
		}

		/// <summary>
		/// All custom drawing lives here rather than in OnPaint; child controls paint on top of it.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (!Init)
				return;

			// Fills the whole client area first so the strip outside the 65-pixel-high background
			// image shows BackColor.
			e.Graphics.FillRectangle(new SolidBrush(BackColor), ClientRectangle);


			// Background image is stretched to the client width minus 5 by 65 pixels; for the
			// designer size 569x72 that is 564x65.
			Rectangle rect=ClientRectangle;
			rect.Width-=5;
			rect.Height=65;
			
			if (active)
				e.Graphics.DrawImage(BackGroundActive, rect);
			else
				e.Graphics.DrawImage(BackGround, rect);

			// title text
			e.Graphics.DrawString(Connection.Name, Font, Brushes.Black, RectangleConnectionName, sfCenter);

			// Settings and close icons light up only when hovered and Disconnected, the same
			// conditions under which OnMouseDown acts on them.
			if (allowEditing)
			{
				if (moveRect==RectangleSettingsButton && state==ConnectionControlState.Disconnected)
					e.Graphics.DrawImageUnscaled(ImageSettingsButton, RectangleSettingsButton);
				else
					e.Graphics.DrawImageUnscaled(ImageSettingsButtonPassive, RectangleSettingsButton);

				if (moveRect==RectangleCloseButton && state==ConnectionControlState.Disconnected)
					e.Graphics.DrawImageUnscaled(ImageCloseButton, RectangleCloseButton);
				else
					e.Graphics.DrawImageUnscaled(ImageCloseButtonPassive, RectangleCloseButton);
			}

			e.Graphics.DrawImageUnscaled(ConnectionInfo.Logo, RectangleLogo);

			// tickCount selects the active icon; TransferData sets it and the next Tick clears it,
			// which makes the icon blink on traffic.
			if (state==ConnectionControlState.Connected)
			{
				e.Graphics.DrawImageUnscaled(tickCount ? ImageConnectedStateActive : ImageConnectedStatePassive, RectangleStateButton);

				e.Graphics.DrawString(Resources.getResource("log_in")+":",Font,Brushes.Black,x,20);
				e.Graphics.DrawString(Resources.getResource("loginScreenMultistation.traffic"),Font,Brushes.Black,x,42);

				// Values are drawn in a fixed column at x 219, to the right of the captions drawn
				// at x.
				e.Graphics.DrawString(Connection.OrdersLogin, Font, Brushes.Black, 219, 20);
				e.Graphics.DrawString(Traffic,Font,Brushes.Black,219,42);
			}
			else if (state==ConnectionControlState.Error)
			{
				e.Graphics.DrawImageUnscaled(ImageErrorState, RectangleStateButton);
				// Temporarily replaces NoWrap so the error text can wrap inside RectangleMessage;
				// the flags are restored because the title drawing shares sfCenter.
				sfCenter.FormatFlags=StringFormatFlags.NoClip;
				e.Graphics.DrawString(errorMessage, Font, Brushes.Black, RectangleMessage, sfCenter);
				sfCenter.FormatFlags=StringFormatFlags.NoWrap;
			}
			else if (state==ConnectionControlState.Connecting)
			{
				// While connecting, the passive icon is shown and animationPictureBox, made
				// visible by switchState, gives the progress picture.
				e.Graphics.DrawImageUnscaled(ImageConnectedStatePassive, RectangleStateButton);
				e.Graphics.DrawString(Resources.getResource("login_scr.connecting"), this.Font,Brushes.Black, 197, 32);				
			}
			else if (state==ConnectionControlState.Disconnected)
			{
				e.Graphics.DrawImageUnscaled(ImageDisconnectedState, RectangleStateButton);
                e.Graphics.DrawString(Resources.getResource("log_in")+":", Font,Brushes.Black, x, 20);
                e.Graphics.DrawString(Resources.getResource("login_scr.password"), Font, Brushes.Black, x, 42);
				e.Graphics.DrawString(Resources.getResource("loginScreenMultistation.remember"), Font,Brushes.Black, RectangleRemember);
			}

		}

		/// <summary>
		/// Rebuilds the traffic text from the connection's counters and invalidates only the area
		/// around it; then, if a blink is pending, clears it and invalidates the state icon so it
		/// goes back to passive.
		/// </summary>
		public virtual void Tick()
		{
			if (state==ConnectionControlState.Connected)
			{
				Traffic=Resources.getResource("In")+": "+Connection.MsgIn+" "+
					Resources.getResource("Out")+": "+Connection.MsgOut;

				// Covers x 204 to 354 and y 42 to 62, which includes the traffic value drawn at
				// 219,42.
				Invalidate(new Rectangle(204,42,150,20));
			}

			if (tickCount)
			{
				tickCount=false;
				this.Invalidate(RectangleStateButton);
			}
		}

		/// <summary>
		/// Sets the blink flag and repaints synchronously; further calls before the next Tick do
		/// nothing because the flag is already set.
		/// </summary>
		public virtual void TransferData()
		{
			if (!tickCount)
			{
				tickCount=true;
				this.Refresh();
			}
		}

		// returns Rectangle.Empty if no moveRect
		private Rectangle TestMove(Point point)
		{
			// The first match wins where areas overlap, in the order settings, close, remember,
			// state, logo, name. Callers compare the returned field value with ==.
			if (RectangleSettingsButton.Contains(point))
				return RectangleSettingsButton;

			if (RectangleCloseButton.Contains(point))
				return RectangleCloseButton;

			if (RectangleRemember.Contains(point))
				return RectangleRemember;

			if (RectangleStateButton.Contains(point))
				return RectangleStateButton;

			if (RectangleLogo.Contains(point))
				return RectangleLogo;

			if (RectangleConnectionName.Contains(point))
				return RectangleConnectionName;

			return Rectangle.Empty;
		}
		
		#region Control events
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// This local shadows the hover field, so a click leaves the hover state unchanged.
			Rectangle moveRect=TestMove(e.Location);

			// The remember caption toggles the checkbox only while Disconnected; in other states
			// the click falls through to the checks below.
			if (moveRect==RectangleRemember && state==ConnectionControlState.Disconnected)
			{
				rememberCheckbox.Checked=!rememberCheckbox.Checked;
				return;
			}

			if (moveRect==RectangleSettingsButton && allowEditing && state==ConnectionControlState.Disconnected)
			{
				if (ShowSettings!=null)
					ShowSettings(this);
				return;
			}

			if (moveRect==RectangleCloseButton && allowEditing && state==ConnectionControlState.Disconnected)
			{
				if (ClosePanel!=null)
					ClosePanel(this);
				return;
			}

			// A click anywhere dismisses the error view, but errorMessage is left as is, so a
			// later UpdateConnectionState returns to Error unless the owner clears it.
			if (state==ConnectionControlState.Error)
			{
				// pressing error panel causes it to switch to disconnected mode
				State=ConnectionControlState.Disconnected;
				return;
			}

			// In single mode clicking the active panel keeps it active, like a radio button;
			// otherwise each click toggles it.
			if (singleMode && active)
				return;

			Active=!active;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clears the hover so highlighted buttons are repainted passive once the mouse leaves.
			if (!moveRect.IsEmpty)
			{
				moveRect=Rectangle.Empty;
				Refresh();
			}

			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Last tooltip text applied, used to skip repeated SetToolTip calls with the same text.
		/// </summary>
		private string tt;

		private void SetTooltip(string txt)
		{
			// Does nothing until SetToolTip(ToolTip) has supplied a tooltip.
			if (null!=toolTip && tt!=txt)
			{
				toolTip.SetToolTip(this, txt);
				tt=txt;
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (e.Button==MouseButtons.Left)
				// If in move operation don't do anything here.
				// Drag events will be dispatched by windows control.
				return;

			// Work is done only when the hovered area changes.
			Rectangle move=TestMove(e.Location);

			if (move!=moveRect)
			{
				// The field keeps the raw hit area, while the local move is cleared when that area
				// is inactive in the current state. Example: over the close button while
				// Connected, moveRect is the close area but move is Empty, so the cursor is the
				// default and the tooltip is cleared.
				moveRect=move;

				if (moveRect==RectangleRemember && state!=ConnectionControlState.Disconnected)
				{
					move=Rectangle.Empty;
				}
				if (moveRect==RectangleSettingsButton)
				{
					if (state!=ConnectionControlState.Disconnected || !allowEditing)
						move=Rectangle.Empty;
					else
						SetTooltip(
							Resources.getResource("loginScreenMultistation.showConnectionSettings"));
				}

				if (moveRect==RectangleCloseButton)
				{
					if (state!=ConnectionControlState.Disconnected || !allowEditing)
						move=Rectangle.Empty;
					else
						SetTooltip(
							Resources.getResource("loginScreenMultistation.removeConnection"));
				}

				if (moveRect==RectangleStateButton)
				{
					// The connection's state string is itself used as a resource key for the
					// tooltip text.
					SetTooltip(Resources.getResource("loginScreenMultistation.connectionsState")+" "+Resources.getResource(Connection.Connected));
				}

				if (moveRect==RectangleConnectionName)
				{
					SetTooltip(Resources.getResource("loginScreenMultistation.connectionsName")+" "+Connection.Name);
				}

				if (moveRect==RectangleLogo)
				{
					SetTooltip(Resources.getResource("loginScreenMultistation.connectionsProtocol")+" "+Connection.OrdersVendor);
				}

				if (moveRect==RectangleRemember)
				{
					SetTooltip(Resources.getResource("loginScreenMultistation.passwordWillBeSaved"));
				}

				// State, name and logo areas always get the hand cursor; settings, close and
				// remember only when they are usable.
				if (move!=Rectangle.Empty)
				{
					Cursor=Cursors.Hand;					
				}
				else
				{
					Cursor=Cursors.Default;
					SetTooltip("");
				}

				Refresh();
			}
		}

		/// <summary>
		/// Wired to hideLabel in InitializeComponent, so clicking that link dismisses the error
		/// view.
		/// </summary>
		private void cancelConnectingClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// short click just changes to the 'disconnected' state
			State=ConnectionControlState.Disconnected;
		}

		private void activeCheckBox_CheckedChanged(object sender,EventArgs e)
		{
			// initComplete is false until Active has been set once, and while its setter runs, so
			// clicks are ignored before the owner first assigns Active, and so are changes made by
			// the setter itself.
			if (!initComplete)
				return;

			// Stops the setter from writing back to the checkbox that just changed.
			silenceEvents=true;
			Active=activeCheckBox.Checked;
			silenceEvents=false;
		}

		private void activeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (!initComplete)
				return;

			silenceEvents=true;
			Active=activeRadioButton.Checked;
			silenceEvents=false;
		}

		private void loginTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// User hits enter in the login textbox: move down to password textbox
			if (e.KeyCode==Keys.Return)
			{
				// Keeps the Return key from reaching the text box once focus has moved.
				e.SuppressKeyPress=true;
				passwordTextBox.Focus();
			}
		}

		private void passwordTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// User hits enter in password textbox: click the connect button
			if (e.KeyCode==Keys.Return && Action!=null)
			{
				e.SuppressKeyPress=true;
				// Only raised when subscribed; with no handler, Return passes through to the text
				// box.
				Action();
			}
		}

		private void textBox_Enter(object sender, EventArgs e)
		{
			// entering a login field in single mode selects this panel
			if (singleMode && !active)
				Active=true;
		}

		#endregion
		#region events

		/// <summary>
		/// Action comes from Return in the password box, ActiveChanged from the Active setter,
		/// ShowSettings and ClosePanel from icon clicks, CancelConnect from the cancel link and
		/// SwapPanels from a drag-drop.
		/// </summary>
		public event ActionHandler Action;
		public event ConnectionPanelHandler ActiveChanged;
		public event ConnectionPanelHandler ShowSettings;
		public event ConnectionPanelHandler ClosePanel;

		public event ConnectionResultDelegate CancelConnect;
		public event PanelSwapHandler SwapPanels;

		#endregion

		#region properties

		/// <summary>
		/// Read directly by painting and mouse handling; only the State setter also restyles the
		/// children.
		/// </summary>
		private ConnectionControlState state=ConnectionControlState.Connected;

		[Browsable(false)]
		public ConnectionControlState State
		{
			get { return state; }
			// Always restyles and repaints, even when the value is unchanged.
			set { 
				state=value; 
				switchState(state);
				Refresh(); 
			}
		}
		#endregion


		#region properties

		/// <summary>
		/// Inputs to UpdateConnectionState; changing them does not affect the view until that
		/// method is called.
		/// </summary>
		public bool ConnectingNow=false;
		public string errorMessage=null;

		public virtual bool Active
		{
			get { return active; }
			set
			{
				active=value;

				// Blocks the CheckedChanged handlers, which the Checked assignments below trigger,
				// from calling back into this setter.
				initComplete=false;

				// In single mode ActiveChanged is raised only on activation; in checkbox mode it
				// is raised on every change.
				if (singleMode)
				{
					if (!silenceEvents)
						this.activeRadioButton.Checked=value;

					if (value && ActiveChanged!=null)
						ActiveChanged(this);
				}
				else
				{
					if (!silenceEvents)
						this.activeCheckBox.Checked=value;

					if (ActiveChanged!=null)
						ActiveChanged(this);
				}

				initComplete=true;

				this.Refresh();
			}
		}

		/// <summary>
		/// When false, the settings and close icons are not drawn and their clicks are ignored.
		/// </summary>
		public virtual bool AllowEditing
		{
			get { return allowEditing; }
			set
			{
				allowEditing= value;
				this.Refresh();
			}			
		}

		/// <summary>
		/// Must be called for any hover tooltip to appear, because it also stores t for SetTooltip.
		/// </summary>
		public void SetToolTip(ToolTip t)
		{
			toolTip=t;

			t.SetToolTip(cancelConnectingLabel, Resources.getResource("loginScreenMultistation.cancelConnecting"));
			t.SetToolTip(hideLabel, Resources.getResource("loginScreenMultistation.hideErrorMessage"));
			t.SetToolTip(rememberCheckbox, Resources.getResource("loginScreenMultistation.passwordWillBeSaved"));
			t.SetToolTip(activeCheckBox, Resources.getResource("loginScreenMultistation.changeConnectionActivity"));
		}

		#endregion properties

		public void OnlyOneConnection(bool value)
		{
			// Hides the container holding the active checkbox and radio button.
			enableControlPanel.Visible=!value;
		}

		protected bool active=false;
		protected bool allowEditing=true;
		private bool initComplete=false;
		private bool silenceEvents=false;		// used when property is set in code instead of check box
		private ToolTip toolTip;

		/// <summary>
		/// Blink flag for the connected icon, not a counter.
		/// </summary>
		private bool tickCount=false;
		/// <summary>
		/// Guards UpdateConnection while Populate fills the controls.
		/// </summary>
		private bool populated=false;

		/// <summary>
		/// Handle the special case where the user wants the panel to behave like a
		/// radio button rather than a checkbox
		/// </summary>
		protected bool singleMode=false;
		/// <summary>
		/// Chooses radio-button or checkbox behaviour; in checkbox mode the radio button is visible
		/// only while the panel is active.
		/// </summary>
		public bool SingleMode
		{
			get {
				return singleMode;
			}
			set
			{
				singleMode=value;

				if (singleMode)
				{
					this.activeCheckBox.Visible=false;
					this.activeRadioButton.Visible=true;
				}
				else
				{
					this.activeCheckBox.Visible=true;
					// only show radio button selected for selected panel
					this.activeRadioButton.Visible=active;
				}

			}
		}

		/// <summary>
		/// Fill the login controls from the connection.
		/// </summary>
		public virtual void Populate()
		{
			// Without the guard, setting the login text fires UpdateConnection, which copies the
			// still-old password box into Connection.OrdersPassword before the next line reads it.
			populated=false;
			loginTextBox.Text=Connection.OrdersLogin;
			passwordTextBox.Text=Connection.OrdersPassword;
			rememberCheckbox.Checked=Connection.SavePassword;
			populated=true;
		}

		/// <summary>
		/// Store the login controls' values in the connection.
		/// </summary>
		public virtual void UpdateConnection()
		{
			// Ignores edits until Populate has run once.
			if (!populated)
				return;

			Connection.OrdersLogin=loginTextBox.Text;
			Connection.OrdersPassword=passwordTextBox.Text;
			Connection.SavePassword=rememberCheckbox.Checked;
		}

		#region tree events

		private void enter_TextChanged(object sender, EventArgs e)
		{
			// Both text boxes use this handler, so every keystroke is written into Connection.
			UpdateConnection();
		}

		private void remember_CheckedChange(object sender, EventArgs e)
		{
			UpdateConnection();
		}
		
		private void showDetailsLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{

			// Wired to cancelConnectingLabel; raises CancelConnect for this connection but leaves
			// State to whoever handles the event.
			if (CancelConnect!=null)
			{					
				CancelConnect(Connection);
			}
		}
		
		private void ConnectionPanel_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Accepts only a dragged ConnectionPanelBase; any other data leaves Effect unchanged.
			if (e.Data.GetDataPresent(typeof(ConnectionPanelBase)))
			{
				// Don't allow drag to self.
				if (this==(ConnectionPanelBase)e.Data.GetData(typeof(ConnectionPanelBase)))
				{
					e.Effect=DragDropEffects.None;
					return;
				}

				e.Effect=DragDropEffects.All;
			}
		}

		private void ConnectionPanel_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ConnectionPanelBase)) && SwapPanels!=null)
			{
				// Passes the dragged panel first and this panel, the drop target, second.
				SwapPanels((ConnectionPanelBase)e.Data.GetData(typeof(ConnectionPanelBase)),this);
			}
		}
		#endregion tree events
		#region size methods

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Example for width 569: close X 543 and settings X 524, 19 pixels apart, the same gap
			// as the initial rectangles.
			RectangleCloseButton.X=this.ClientRectangle.Width-10-16;
			RectangleSettingsButton.X=this.ClientRectangle.Width-10-16-10-3-6;
			this.Refresh();
		}

		#endregion size methods

		#region restyle

		/// <summary>
		/// Change layout depending on what state we're in.
		/// </summary>
		/// <param name="state"></param>
		private void switchState(ConnectionControlState state)
		{
			try
			{
				// Only Disconnected shows the login fields, Connecting shows the animation and
				// cancel link, and Error shows the hide link; a value outside these four cases
				// changes nothing.
				switch (state)
				{
					case ConnectionControlState.Disconnected:
						this.loginTextBox.Visible = true;
						this.passwordTextBox.Visible = true;
						this.rememberCheckbox.Visible = true;
						hideLabel.Visible=false;
						animationPictureBox.Visible=false;
                        cancelConnectingLabel.Visible=false;
						break;

					case ConnectionControlState.Connected:
						this.loginTextBox.Visible = false;
						this.passwordTextBox.Visible = false;
						this.rememberCheckbox.Visible = false;
						hideLabel.Visible=false;
						animationPictureBox.Visible=false;
                        cancelConnectingLabel.Visible=false;
						break;

					case ConnectionControlState.Connecting:
						this.loginTextBox.Visible = false;
						this.passwordTextBox.Visible = false;
						this.rememberCheckbox.Visible = false;
						hideLabel.Visible=false;
						animationPictureBox.Visible=true;
						cancelConnectingLabel.Visible=true;
						break;

					case ConnectionControlState.Error:
						this.loginTextBox.Visible = false;
						this.passwordTextBox.Visible = false;
						this.rememberCheckbox.Visible = false;
						hideLabel.Visible=true;
						animationPictureBox.Visible=false;
						cancelConnectingLabel.Visible=false;
						break;
				}
			} catch (Exception) {}
		}
		#endregion restyle

		#region Component Designer generated code

		private IContainer components;
		private LinkLabel cancelConnectingLabel;
		private PictureBox animationPictureBox;
		private LinkLabel hideLabel;
		private TextBox loginTextBox;
		private CheckBox rememberCheckbox;
		private TextBox passwordTextBox;
		private CheckBox activeCheckBox;
		private RadioButton activeRadioButton;
		private Panel enableControlPanel;

		protected override void Dispose(bool disposing)
		{
			// Disposes only the designer container; images and fonts assigned elsewhere are not
			// released here.
			if (disposing && components!=null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and places the child controls; hideLabel's click goes to cancelConnectingClick
		/// and cancelConnectingLabel's click goes to showDetailsLabel_LinkClicked.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources=new ComponentResourceManager(typeof(ConnectionPanelBase));
			this.cancelConnectingLabel=new LinkLabel();
			this.animationPictureBox=new PictureBox();
			this.hideLabel=new LinkLabel();
			this.loginTextBox=new TextBox();
			this.rememberCheckbox=new CheckBox();
			this.passwordTextBox=new TextBox();
			this.activeCheckBox=new CheckBox();
			this.activeRadioButton=new RadioButton();
			this.enableControlPanel=new Panel();
			((ISupportInitialize)this.animationPictureBox).BeginInit();
			this.enableControlPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelConnectingLabel
			// 
			this.cancelConnectingLabel.BackColor=Color.Transparent;
			this.cancelConnectingLabel.Image=(Image)resources.GetObject("cancelConnectingLabel.Image");
			this.cancelConnectingLabel.ImageAlign=ContentAlignment.MiddleLeft;
			this.cancelConnectingLabel.Location=new Point(357, 31);
			this.cancelConnectingLabel.Name="cancelConnectingLabel";
			this.cancelConnectingLabel.Padding=new Padding(18, 0, 0, 0);
			this.cancelConnectingLabel.Size=new Size(135, 13);
			this.cancelConnectingLabel.TabIndex=29;
			this.cancelConnectingLabel.TabStop=true;
			this.cancelConnectingLabel.Text="Hnvtyf ffd";
			this.cancelConnectingLabel.TextAlign=ContentAlignment.MiddleLeft;
			this.cancelConnectingLabel.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.showDetailsLabel_LinkClicked);
			// 
			// animationPictureBox
			// 
			this.animationPictureBox.BackColor=Color.Transparent;
			this.animationPictureBox.Cursor=Cursors.Hand;
			this.animationPictureBox.Image=(Image)resources.GetObject("animationPictureBox.Image");
			this.animationPictureBox.Location=new Point(158, 20);
			this.animationPictureBox.Name="animationPictureBox";
			this.animationPictureBox.Size=new Size(32, 32);
			this.animationPictureBox.TabIndex=28;
			this.animationPictureBox.TabStop=false;
			// 
			// hideLabel
			// 
			this.hideLabel.BackColor=Color.Transparent;
			this.hideLabel.Image=(Image)resources.GetObject("hideLabel.Image");
			this.hideLabel.ImageAlign=ContentAlignment.MiddleLeft;
			this.hideLabel.Location=new Point(358, 31);
			this.hideLabel.Name="hideLabel";
			this.hideLabel.Padding=new Padding(18, 0, 0, 0);
			this.hideLabel.Size=new Size(134, 13);
			this.hideLabel.TabIndex=27;
			this.hideLabel.TabStop=true;
			this.hideLabel.Text="Hide";
			this.hideLabel.TextAlign=ContentAlignment.MiddleLeft;
			this.hideLabel.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.cancelConnectingClick);
			// 
			// loginTextBox
			// 
			this.loginTextBox.BorderStyle=BorderStyle.FixedSingle;
			this.loginTextBox.Location=new Point(222, 16);
			this.loginTextBox.Name="loginTextBox";
			this.loginTextBox.Size=new Size(112, 20);
			this.loginTextBox.TabIndex=22;
			this.loginTextBox.TextChanged+=new EventHandler(this.enter_TextChanged);
			this.loginTextBox.KeyDown+=new KeyEventHandler(this.loginTextBox_KeyDown);
			this.loginTextBox.Enter+=new EventHandler(this.textBox_Enter);
			// 
			// rememberCheckbox
			// 
			this.rememberCheckbox.AutoEllipsis=true;
			this.rememberCheckbox.BackColor=Color.Transparent;
			this.rememberCheckbox.Cursor=Cursors.Hand;
			this.rememberCheckbox.Location=new Point(346, 42);
			this.rememberCheckbox.Name="rememberCheckBox";
			this.rememberCheckbox.Size=new Size(14, 16);
			this.rememberCheckbox.TabIndex=26;
			this.rememberCheckbox.UseVisualStyleBackColor=false;
			this.rememberCheckbox.CheckedChanged+=new EventHandler(this.remember_CheckedChange);
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.BorderStyle=BorderStyle.FixedSingle;
			this.passwordTextBox.Location=new Point(222, 38);
			this.passwordTextBox.Name="passwordTextBox";
			this.passwordTextBox.PasswordChar='*';
			this.passwordTextBox.Size=new Size(112, 20);
			this.passwordTextBox.TabIndex=24;
			this.passwordTextBox.TextChanged+=new EventHandler(this.enter_TextChanged);
			this.passwordTextBox.KeyDown+=new KeyEventHandler(this.passwordTextBox_KeyDown);
			this.passwordTextBox.Enter+=new EventHandler(this.textBox_Enter);
			// 
			// activeCheckBox
			// 
			this.activeCheckBox.BackColor=Color.Transparent;
			this.activeCheckBox.Cursor=Cursors.Hand;
			this.activeCheckBox.Location=new Point(1, 1);
			this.activeCheckBox.Name="activeCheckBox";
			this.activeCheckBox.Size=new Size(13, 13);
			this.activeCheckBox.TabIndex=25;
			this.activeCheckBox.UseVisualStyleBackColor=false;
			this.activeCheckBox.CheckedChanged+=new EventHandler(this.activeCheckBox_CheckedChanged);
			// 
			// activeRadioButton
			// 
			this.activeRadioButton.AutoSize=true;
			this.activeRadioButton.BackColor=Color.Transparent;
			this.activeRadioButton.Checked=true;
			this.activeRadioButton.Cursor=Cursors.Hand;
			this.activeRadioButton.Location=new Point(1, 1);
			this.activeRadioButton.Name="activeRadioButton";
			this.activeRadioButton.Size=new Size(14, 13);
			this.activeRadioButton.TabIndex=30;
			this.activeRadioButton.TabStop=true;
			this.activeRadioButton.UseVisualStyleBackColor=false;
			this.activeRadioButton.Visible=false;
			this.activeRadioButton.CheckedChanged+=new EventHandler(this.activeRadioButton_CheckedChanged);
			// 
			// enableControlPanel
			// 
			this.enableControlPanel.BackColor=Color.Transparent;
			this.enableControlPanel.Controls.Add(this.activeCheckBox);
			this.enableControlPanel.Controls.Add(this.activeRadioButton);
			this.enableControlPanel.Location=new Point(9, 38);
			this.enableControlPanel.Name="enableControlPanel";
			this.enableControlPanel.Size=new Size(16, 16);
			this.enableControlPanel.TabIndex=31;
			// 
			// ConnectionPanelBase
			// 
			this.AutoScaleDimensions=new SizeF(6F, 13F);
			this.AutoScaleMode=AutoScaleMode.Font;
			this.Controls.Add(this.enableControlPanel);
			this.Controls.Add(this.animationPictureBox);
			this.Controls.Add(this.loginTextBox);
			this.Controls.Add(this.rememberCheckbox);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.hideLabel);
			this.Controls.Add(this.cancelConnectingLabel);
			this.Name="ConnectionPanelBase";
			this.Size=new Size(569, 72);
			this.DragDrop+=new DragEventHandler(this.ConnectionPanel_DragDrop);
			this.DragEnter+=new DragEventHandler(this.ConnectionPanel_DragEnter);
			((ISupportInitialize)this.animationPictureBox).EndInit();
			this.enableControlPanel.ResumeLayout(false);
			this.enableControlPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}

}
