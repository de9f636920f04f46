/*
 * Wraps content in a panel with a clickable header strip (a CollapserPanel) that collapses and
 * expands the body. Clicking the header sets Expanded, which raises a cancellable before-event,
 * runs DoExpand or DoCollapse, raises the after-event and then updates the header's collapsed
 * state. A control added with AddControl is only hidden and shown. Without one, the panel itself
 * shrinks to the header size and later restores the bounds saved in FRectangle. The Dock override
 * puts the header on the docked edge (or the opposite edge when ReversedHeader is set) and makes
 * it vertical for left and right docking.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// ExpandablePanel
	/// </summary>
	public class ExpandablePanel : BaseControlPanel
	{
		#region Declarations, Constructor and Dispose, initializecomponents
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Header strip. It is 18 pixels high at construction and becomes 19 after a Top, Bottom,
		/// Left or Right dock. Its width or height is what a collapsed panel shrinks to when no
		/// control was added.
		/// </summary>
		public CollapserPanel collapsePanel = new CollapserPanel();
		/// <summary>
		/// Holds only the last control passed to AddControl. Only this control is shown and hidden
		/// on expand and collapse, and while it is set the panel's own bounds are never changed by
		/// DoExpand or DoCollapse.
		/// </summary>
		private System.Windows.Forms.Control objControl = null;
		private bool FHeaderVisible = true;		
		/// <summary>
		/// Writing this public field directly skips the events, the DoExpand or DoCollapse call and
		/// the header update that the Expanded setter performs.
		/// </summary>
		public bool FExpanded = true;
		private bool FReversedHeader = false;
		private bool FReversedArrows = false;		
		/// <summary>
		/// Expanded bounds of the panel. DoCollapse saves them, DoExpand restores them, SetHeight
		/// edits them while collapsed, and PanelSize reports them while collapsed.
		/// </summary>
		private System.Drawing.Rectangle FRectangle;

		/// <summary>
		/// Baic contructor
		/// </summary>
		public ExpandablePanel()
		{
			InitializeComponent();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			// Taken after InitializeComponent, so it starts as the 432 by 208 designer size. An
			// expand that comes before any collapse restores these bounds.
			FRectangle = new System.Drawing.Rectangle(this.Location, this.Size);
			this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

			collapsePanel.Dock = System.Windows.Forms.DockStyle.Top;
			collapsePanel.Height = 18;
			
			collapsePanel.Cursor = System.Windows.Forms.Cursors.Hand;
			collapsePanel.ValueChanged += new System.EventHandler(button_Click);
			this.Controls.Add(this.collapsePanel);
		}

		/// <summary>
		/// Clicking button event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void button_Click(object sender, System.EventArgs e) 
		{
			// If a before-handler cancels, the Expanded setter returns before SetCollapsed is
			// called, so FExpanded keeps its old value.
			Expanded = !collapsePanel.Collapsed;
		}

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ExpandablePanel
			// 
			this.Name = "ExpandablePanel";
			this.Size = new System.Drawing.Size(432, 208);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Properties & Function declaration
		
		/// <summary>
		/// Show additional info property
		/// </summary>
		public bool HeaderVisible 
		{
			get 
			{
				return FHeaderVisible;
			}
			set 
			{
				// Only a collapsed panel is sized by its header. Hiding the header shrinks it to 0
				// on the docked axis, and showing the header restores the header's width or
				// height. An expanded panel keeps its size.
				if (!Expanded) 
				{
					if (this.Dock == System.Windows.Forms.DockStyle.Left || this.Dock == System.Windows.Forms.DockStyle.Right) 
					{
						this.Width = value ? collapsePanel.Width : 0;
					}
					else 
					{
						this.Height = value ? collapsePanel.Height : 0;
					}
				}
				FHeaderVisible = value;
				this.collapsePanel.Visible = value;
			}
		}

		/// <summary>
		/// Show properties with reverse sorting order
		/// </summary>
		public bool ReversedHeader 
		{
			get 
			{
				return FReversedHeader;
			}
			set 
			{
				if (FReversedHeader != value) 
				{
					FReversedHeader = value;
					// Assigning Dock its current value runs the Dock setter again, which moves the
					// header and the tracked control to the sides chosen by the new flag.
					this.Dock = this.Dock;
				}
			}
		}

		/// <summary>
		/// Show arrows with reverse sorting order
		/// </summary>
		public bool ReversedArrows 
		{
			get 
			{
				return FReversedArrows;
			}
			set 
			{
				if (FReversedArrows != value) 
				{
					FReversedArrows = value;
					// Runs the Dock setter again so the layout is rebuilt with the new flag.
					this.Dock = this.Dock;
				}
			}
		}

		/// <summary>
		/// Expanded property
		/// </summary>
		public bool Expanded 
		{
			get 
			{
				return this.FExpanded;
			}
			set 
			{
				if (this.FExpanded != value) 
				{
					if (value) 
					{
						// Handlers set Cancel to veto the change. A veto returns here and leaves
						// the panel, FExpanded and the header untouched.
						System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs(false);
						if (OnBeforeExpand != null) OnBeforeExpand(this, e);
						if (e.Cancel) return;

						this.DoExpand();

						// FExpanded is only updated after this event, so OnExpand and OnCollapse
						// handlers still read the old Expanded value.
						if (OnExpand != null) OnExpand(this, System.EventArgs.Empty);
					}
					else 
					{
						System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs(false);
						if (OnBeforeCollapse != null) OnBeforeCollapse(this, e);
						if (e.Cancel) return;

						this.DoCollapse();

						if (OnCollapse != null) OnCollapse(this, System.EventArgs.Empty);
					}

					this.FExpanded = value;
					this.collapsePanel.SetCollapsed(!this.FExpanded);					
				}
			}
		}

		/// <summary>
		/// Width of the panel without collapse panel
		/// </summary>
		public System.Drawing.Size PanelSize
		{ 
			get 
			{					
				// When expanded, the result is the panel size minus the header along the docked
				// axis; for example, Dock Top with Height 208 and a 19-pixel header gives a height
				// of 189. With Dock None or Fill nothing is subtracted. When collapsed, the result
				// is the bounds saved in FRectangle.
				return new System.Drawing.Size(Expanded ? 
					this.Dock == System.Windows.Forms.DockStyle.Left || this.Dock == System.Windows.Forms.DockStyle.Right ? this.Width - collapsePanel.Width : this.Width :
					this.FRectangle.Width,
					Expanded ?
					this.Dock == System.Windows.Forms.DockStyle.Top || this.Dock == System.Windows.Forms.DockStyle.Bottom ? this.Height - collapsePanel.Height : this.Height :
					this.FRectangle.Height
					);
			}			
		}

		/// <summary>
		/// Set size of panel
		/// </summary>
		/// <param name="height">Height of panel</param>
		public void SetHeight(int height) 
		{
			if (Expanded) 
			{
				this.Height = height;
			}
			else 
			{
				// While the panel is collapsed its visible height is the header's, so the new
				// height goes into the saved bounds. DoExpand restores those bounds when no
				// control was added.
				this.FRectangle = new System.Drawing.Rectangle(this.Location, new System.Drawing.Size(this.FRectangle.Width, height));
			}
		}

		/// <summary>
		/// Set header size
		/// </summary>
		public int HeaderSize 
		{
			set 
			{
			}
		}

		/// <summary>
		/// Collapse panels event
		/// </summary>
		public event System.ComponentModel.CancelEventHandler OnBeforeExpand;

		/// <summary>
		/// Expand panels event
		/// </summary>
		public event System.EventHandler OnExpand;

		/// <summary>
		/// Collapse panels event
		/// </summary>
		public event System.ComponentModel.CancelEventHandler OnBeforeCollapse;

		/// <summary>
		///Collapse panels event
		/// </summary>
		public event System.EventHandler OnCollapse;

		#endregion

		#region Protected functions and properties overrides
		/// <summary>
		/// Dock property
		/// </summary>
		public override System.Windows.Forms.DockStyle Dock 
		{
			get 
			{
				return base.Dock;
			}
			set 
			{ 
				{
					// Layout is suspended while the header and the tracked control are redocked,
					// and base.Dock is applied only after ResumeLayout.
					this.SuspendLayout();
					switch (value) 
					{
						case System.Windows.Forms.DockStyle.None :
						// None and Fill only move the header; its height and the tracked control's
						// docking are left as they are.
						case System.Windows.Forms.DockStyle.Fill :
							collapsePanel.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
							collapsePanel.Vertical = false;
							break;
						case System.Windows.Forms.DockStyle.Bottom :
							collapsePanel.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Top : System.Windows.Forms.DockStyle.Bottom;
							collapsePanel.Height = 19;
							if (objControl != null) objControl.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Top : System.Windows.Forms.DockStyle.Bottom;
							collapsePanel.Vertical = false;
							break;
						case System.Windows.Forms.DockStyle.Top :
							collapsePanel.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
							collapsePanel.Height = 19;
							collapsePanel.Vertical = false;
							// Sending the header to the back makes WinForms dock it first, so it
							// takes the edge before the tracked control docks beside it.
							collapsePanel.SendToBack();
							if (objControl != null) objControl.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
							break;
						case System.Windows.Forms.DockStyle.Left :
							collapsePanel.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Left;
							collapsePanel.Width = 19;
							collapsePanel.Vertical = true;
							collapsePanel.SendToBack();
							if (objControl != null) objControl.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Left;
							// A collapsed panel is collapsed again for the new layout.
							// CollapseKeepingBounds keeps that second collapse from replacing the
							// saved expanded bounds.
							if (!Expanded) {
								CollapseKeepingBounds();
							}
							break;
						case System.Windows.Forms.DockStyle.Right :
							collapsePanel.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Left : System.Windows.Forms.DockStyle.Right;
							collapsePanel.Width = 19;
							collapsePanel.Vertical = true;
							collapsePanel.SendToBack();							
							if (objControl != null) objControl.Dock = FReversedHeader ? System.Windows.Forms.DockStyle.Left : System.Windows.Forms.DockStyle.Right;
							if (!Expanded) {
								CollapseKeepingBounds();
							}
							break;
					}
					this.ResumeLayout();
					base.Dock = value;
				}
			}
		}

		/// <summary>
		/// Overrided string
		/// </summary>
		public override string Text 
		{
			get 
			{
				return this.collapsePanel.Text;
			}
			set 
			{
				// The panel's caption is stored in and shown by the header strip.
				collapsePanel.Text = value;
			}
		}

		/// <summary>
		/// Expanded code
		/// </summary>
		protected virtual void DoExpand() 
		{
			// With a tracked control, only its visibility changes. Otherwise the panel goes back
			// to the bounds saved at the last collapse.
			if (objControl != null)
				objControl.Visible = true;
			else
				this.SetBounds(FRectangle.X, FRectangle.Y, FRectangle.Width, FRectangle.Height);
		}

		/// <summary>
		/// Collapses again while keeping the expanded bounds that a later expand restores, which a
		/// second DoCollapse would otherwise overwrite with the header size.
		/// </summary>
		private void CollapseKeepingBounds()
		{
			System.Drawing.Rectangle saved = FRectangle;
			DoCollapse();
			FRectangle = saved;
		}

		/// <summary>
		/// Collapsed code
		/// </summary>
		protected virtual void DoCollapse() 
		{
			if (objControl != null)
				objControl.Visible = false;
			else 
			{
				// The bounds are saved before shrinking so that DoExpand can restore them.
				FRectangle = new System.Drawing.Rectangle(this.Location, this.Size);
				if (Dock == System.Windows.Forms.DockStyle.Left || Dock == System.Windows.Forms.DockStyle.Right)
				{
					// Left and Right docking collapse the width, and other docking collapses the
					// height. A hidden header collapses the panel to 0.
					this.Width = HeaderVisible ? collapsePanel.Width : 0;
				}
				else 
				{
					this.Height = HeaderVisible ? collapsePanel.Height : 0;
				}
			}
		}
		#endregion

		/// <summary>
		/// Set font
		/// </summary>
		/// <param name="font"></param>
		public void SetFont(System.Drawing.Font font)
		{
		}

		/// <summary>
		/// Add control to panel
		/// </summary>
		/// <param name="control"></param>
		public void AddControl(System.Windows.Forms.Control control) 
		{			
			// Each call docks the control at Top and makes it the tracked control. Controls added
			// earlier stay in Controls but are no longer hidden or shown.
			control.Dock = System.Windows.Forms.DockStyle.Top;
			this.Controls.Add(control);
			objControl = control;
		}
	}
}
