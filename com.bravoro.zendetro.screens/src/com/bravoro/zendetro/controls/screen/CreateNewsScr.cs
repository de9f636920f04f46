/*
 * Builds a fixed-size form for writing a news story, with subject, content and source fields and
 * an upper-case check box, and shows it only to accounts allowed the news admin function. The
 * constructor creates the content box and the buttons, lays out all controls, then calls Show,
 * which checks the permission first. The Create button is enabled only while all three text fields
 * hold text. Create and Cancel clicks are routed to the virtual createNews and exit methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
	public class CreateNewsScr : Form
	{
		private BaseApplication	m_Application;
				
		#region UI elements
				
		private TextBox m_Subject = new TextBox();
		private TextBox m_Content;
		private TextBox m_Source = new TextBox();
		
		/// <summary>
		/// Created at field initialization, before the constructor body runs.
		/// </summary>
		private CheckBox m_makeUpper = CreateCheckBox("", false);
		
		private Button m_Create;
		private Button m_Cancel;
		
		/// <summary>
		/// Must run before drawCreateNewsScreen, which uses m_Content, m_Create and m_Cancel; those
		/// fields are null until this runs.
		/// </summary>
		private void createControlElements()
		{
			TextBox tb = new TextBox();
			tb.Multiline = true;
			tb.WordWrap = true;
			tb.ScrollBars = ScrollBars.Both;
			this.m_Content = tb;	
			
			this.m_Create = new Button();
			this.m_Create.Text = Resources.getResource("Post news");
			this.m_Cancel = new Button();
			this.m_Cancel.Text = Resources.getResource("Cancel");
		}
		#endregion
		
        public static CheckBox CreateCheckBox(String text, Boolean checkedStatus)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Text = text;
            checkBox.Checked = checkedStatus;
            return checkBox;
        }
		
		/// <summary>
		/// Hides Form.Show, so the permission check applies only when the call goes through a
		/// CreateNewsScr reference. When the function is not allowed, a message box appears and the
		/// form stays hidden.
		/// </summary>
		public void Show() {
			if (BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_NEWSADMIN", null))
				base.Show();
			else
				MessageBox.Show(this, Resources.getResource("News administraion is not allowed for your account"), "Authentication error");
		}
		
		public CreateNewsScr(BaseApplication application)
		{
			this.createControlElements();
			this.Icon = Resources.getIcon("resources.panels.icons.news.ico");
			this.Text = Resources.getResource("Create News Story");
			
			m_Application = application;
			
			// Layout errors are swallowed, so the form is still sized and shown, with only the
			// controls added before the failure.
			try {
				this.drawCreateNewsScreen();
			} catch (Exception) {
			}
			
			this.Size = new Size(420, 350);
			this.Location = new Point(300, 200);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			
			this.Show();
		}
		
		private void drawCreateNewsScreen()
		{
			Label label;
			
			// subject
			label = new Label();
			label.Text = Resources.getResource("news.subject") + "*";
			label.SetBounds(10, 30, 80, 15);
			this.Controls.Add(label);
			this.m_Subject.SetBounds(100, 30, 300, 20);
			this.m_Subject.TextChanged += new EventHandler(this.textValueChanged);
			this.Controls.Add(this.m_Subject);
			
			// content
			label = new Label();
			label.Text = Resources.getResource("news.content") + "*";
			label.SetBounds(10, 55, 80, 15);
			this.Controls.Add(label);
			this.m_Content.SetBounds(100, 55, 300, 200);
			this.m_Content.TextChanged += new EventHandler(this.textValueChanged);
			this.Controls.Add(this.m_Content);
			
			// source
			label = new Label();
			label.Text = Resources.getResource("news.source") + "*";
			label.SetBounds(10, 260, 80, 15);
			this.Controls.Add(label);
			this.m_Source.SetBounds(100, 260, 80, 20);
			this.m_Source.TextChanged += new EventHandler(this.textValueChanged);
			this.Controls.Add(this.m_Source);
			
			// makeUpper
			label = new Label();
			label.Text = Resources.getResource("news.make_upper");
			label.SetBounds(190, 260, 150, 15);
			this.Controls.Add(label);
			this.m_makeUpper.SetBounds(350, 260, 50, 20);
			this.Controls.Add(this.m_makeUpper);
						
			this.m_Create.SetBounds(100, 285, 180, 20);
			// Starts disabled; textValueChanged enables it once subject, content and source are
			// all filled, the three fields marked with "*".
			this.m_Create.Enabled = false;
			this.Controls.Add(this.m_Create);
			this.m_Cancel.SetBounds(300, 285, 100, 20);
			this.Controls.Add(this.m_Cancel);
						
			this.m_Create.Click += new EventHandler(this.createNews);
			this.m_Cancel.Click += new EventHandler(this.exit);
			
			this.StartPosition = FormStartPosition.CenterScreen;
		}
		
		/// <summary>
		/// Does nothing here. The Create click handler calls this virtual method, so a derived
		/// class can supply the posting.
		/// </summary>
		public virtual void createNews()
		{
		}
			
		public virtual void textValueChanged(Object event_sender, System.EventArgs e)
		{
			// Whitespace counts as text, so a field holding only spaces passes this check.
			if (!this.m_Subject.Text.Equals("") && !this.m_Content.Text.Equals("") && !this.m_Source.Text.Equals("")) {
				this.m_Create.Enabled = true;
			} else {
				this.m_Create.Enabled = false;
			}
		}
			
		public virtual void exit()
		{
			// Hides rather than closes, so the form and the text entered in it remain and can be
			// shown again.
			this.Hide();
		}
		
		/// <summary>
		/// Adapts the Click event signature to the parameterless virtual exit; the createNews pair
		/// below does the same.
		/// </summary>
		private void exit(Object sender, EventArgs a)
		{
			this.exit();
		}
		
		private void createNews(Object sender, EventArgs a)
		{
			this.createNews();
		}
	}
}
