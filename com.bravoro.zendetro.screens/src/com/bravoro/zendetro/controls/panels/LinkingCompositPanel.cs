/*
 * Lays out a WinForms panel as five docked LinkingCompositPanelElement regions (top, bottom, left,
 * right and a fill main region) with splitters between the edge regions and the centre. For each
 * edge region, the Visible and ResizeEnabled properties and the element's OnExpand and OnCollapse
 * handlers keep that region's splitter Enabled state in step with its visibility, its expanded
 * state and a remembered resize flag. Optional ApplicationPanelNew instances can be attached to
 * each region through the *PanelForm properties. The overridden populate, UpdateTotal,
 * UpdateSettings, changeSymbol, changeAccount, setLinked, Properties and callBack members pass the
 * call to each attached panel in the order top, bottom, right, left, main, and then to the base
 * class.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro;
using com.bravoro.zendetro.gui;



namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// LinkingCompositPanel contains five LinkingCompositPanelElement elements - see below.
	/// </summary>
	public class LinkingCompositPanel : ApplicationPanelNew
	{
		private LinkingCompositPanelElement topPanel;
		private LinkingCompositPanelElement bottomPanel;
		private System.Windows.Forms.Splitter topSplitter;
		public System.Windows.Forms.Splitter bottomSplitter;
		private LinkingCompositPanelElement rightPanel;
		private LinkingCompositPanelElement leftPanel;
		private System.Windows.Forms.Splitter leftSplitter;
		private System.Windows.Forms.Splitter rightSplitter;
		private LinkingCompositPanelElement mainPanel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Per-edge resize flags. A collapse, or hiding a region, disables its splitter without
		/// clearing the flag, so a later expand or show re-enables the splitter from the flag.
		/// </summary>
		private bool _onRightResize=true;
		private bool _onLeftResize=true;
		private bool _onTopResize=true;
		private bool _onBottomResize=true;
		/// <summary>
		/// Panels attached to each region. A null entry is skipped by every forwarding member
		/// below.
		/// </summary>
		private ApplicationPanelNew _onRight=null;
		private ApplicationPanelNew _onLeft=null;
		private ApplicationPanelNew _onTop=null;
		private ApplicationPanelNew _onBottom=null;
    private ApplicationPanelNew _onMain = null;


		public LinkingCompositPanel(BaseApplication app):base(app)
		{
			// Must run first, because it creates mainPanel and the other elements that the
			// following lines and all later members use.
			InitializeComponent();
			
			if(mainPanel!=null)
			mainPanel.Padding = new System.Windows.Forms.Padding(0,0,0,0);

			LinkingEnabled=true;
			EnableAdvancedTitleBar(true);
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here. The child elements are in Controls and
			// are left to base.Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.topPanel = new LinkingCompositPanelElement();
			this.bottomPanel = new LinkingCompositPanelElement();
			this.topSplitter = new System.Windows.Forms.Splitter();
			this.bottomSplitter = new System.Windows.Forms.Splitter();
			this.rightPanel = new LinkingCompositPanelElement();
			this.leftPanel = new LinkingCompositPanelElement();
			this.leftSplitter = new System.Windows.Forms.Splitter();
			this.rightSplitter = new System.Windows.Forms.Splitter();
			this.mainPanel = new LinkingCompositPanelElement();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Expanded = true;
			this.topPanel.HeaderVisible = true;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.ReversedArrows = true;
			this.topPanel.ReversedHeader = false;
			this.topPanel.Size = new System.Drawing.Size(608, 96);
			this.topPanel.TabIndex = 0;
			this.topPanel.OnExpand += new System.EventHandler(this.topPanel_Expanded);
			this.topPanel.OnCollapse += new System.EventHandler(this.topPanel_Collapsed);
			this.topPanel.HeaderSize = 17;
			// 
			// bottomPanel
			// 
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Expanded = true;
			this.bottomPanel.HeaderVisible = true;
			this.bottomPanel.Location = new System.Drawing.Point(0, 446);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.ReversedArrows = true;
			this.bottomPanel.ReversedHeader = true;
			this.bottomPanel.Size = new System.Drawing.Size(608, 104);
			this.bottomPanel.TabIndex = 1;
			this.bottomPanel.OnExpand += new System.EventHandler(this.bottomPanel_Expanded);
			this.bottomPanel.OnCollapse += new System.EventHandler(this.bottomPanel_Collapsed);
			this.bottomPanel.HeaderSize = 17;
			// 
			// topSplitter
			// 
			this.topSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.topSplitter.Location = new System.Drawing.Point(0, 96);
			this.topSplitter.Name = "topSplitter";
			this.topSplitter.Size = new System.Drawing.Size(608, 3);
			this.topSplitter.TabIndex = 2;
			this.topSplitter.TabStop = false;
			// 
			// bottomSplitter
			// 
			this.bottomSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomSplitter.Location = new System.Drawing.Point(0, 443);
			this.bottomSplitter.Name = "bottomSplitter";
			this.bottomSplitter.Size = new System.Drawing.Size(608, 3);
			this.bottomSplitter.TabIndex = 3;
			this.bottomSplitter.TabStop = false;
			// 
			// rightPanel
			// 
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightPanel.Expanded = true;
			this.rightPanel.HeaderVisible = true;
			this.rightPanel.Location = new System.Drawing.Point(480, 99);
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.ReversedArrows = true;
			this.rightPanel.ReversedHeader = true;
			this.rightPanel.Size = new System.Drawing.Size(128, 344);
			this.rightPanel.TabIndex = 4;
			this.rightPanel.OnExpand += new System.EventHandler(this.rightPanel_Expanded);
			this.rightPanel.OnCollapse += new System.EventHandler(this.rightPanel_Collapsed);
			this.rightPanel.HeaderSize = 17;
			// 
			// leftPanel
			// 
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.Expanded = true;
			this.leftPanel.HeaderVisible = true;
			this.leftPanel.Location = new System.Drawing.Point(0, 99);
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.ReversedArrows = true;
			this.leftPanel.ReversedHeader = true;
			this.leftPanel.Size = new System.Drawing.Size(120, 344);
			this.leftPanel.TabIndex = 5;
			this.leftPanel.OnExpand += new System.EventHandler(this.leftPanel_Expanded);
			this.leftPanel.OnCollapse += new System.EventHandler(this.leftPanel_Collapsed);
			this.leftPanel.HeaderSize = 17;
			// 
			// leftSplitter
			// 
			this.leftSplitter.Location = new System.Drawing.Point(120, 99);
			this.leftSplitter.Name = "leftSplitter";
			this.leftSplitter.Size = new System.Drawing.Size(3, 344);
			this.leftSplitter.TabIndex = 6;
			this.leftSplitter.TabStop = false;
			// 
			// rightSplitter
			// 
			this.rightSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightSplitter.Location = new System.Drawing.Point(477, 99);
			this.rightSplitter.Name = "rightSplitter";
			this.rightSplitter.Size = new System.Drawing.Size(3, 344);
			this.rightSplitter.TabIndex = 7;
			this.rightSplitter.TabStop = false;
			// 
			// mainPanel
			// 
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Expanded = true;
			this.mainPanel.HeaderVisible = true;
			this.mainPanel.Location = new System.Drawing.Point(123, 99);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.ReversedArrows = false;
			this.mainPanel.ReversedHeader = false;
			this.mainPanel.Size = new System.Drawing.Size(300, 344);
			this.mainPanel.TabIndex = 8;
			this.mainPanel.HeaderSize = 17;
			// 
			// LinkingCompositPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(608, 550);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.rightSplitter);
			this.Controls.Add(this.leftSplitter);
			this.Controls.Add(this.leftPanel);
			this.Controls.Add(this.rightPanel);
			this.Controls.Add(this.bottomSplitter);
			this.Controls.Add(this.topSplitter);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.topPanel);
			this.Name = "LinkingCompositPanel";
			this.Text = "LinkingCompositPanel";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These accessors return the elements themselves. Changing Visible or Expanded through
		/// them skips the splitter updates made by the properties below.
		/// </summary>
		public LinkingCompositPanelElement TopPanel {get{return topPanel;}}
		public LinkingCompositPanelElement BottomPanel {get{return bottomPanel;}}
		public LinkingCompositPanelElement RightPanel {get{return rightPanel;}}
		public LinkingCompositPanelElement LeftPanel {get{return leftPanel;}}
		public LinkingCompositPanelElement MainPanel {get{return mainPanel;}}

		// get/set collapsed/expanded property
		public bool RightPanelExpanded{
			get{ 
				// Reads and writes the element's own Expanded state. Changing it may raise
				// OnExpand or OnCollapse, and those handlers update the splitter.
				return rightPanel.Expanded;
			}
			set{ 
				rightPanel.Expanded=value;
			}
		}

		// set right panel to visible or invisible
		public bool RightPanelVisible{
			get{ 
				return rightPanel.Visible;
			}
			set{  
				// Layout is suspended so that hiding the panel and its splitter produces a single
				// re-layout.
				this.SuspendLayout();
				rightPanel.Visible=value;
				// The splitter is only enabled when the region is both shown and expanded. For
				// example, Visible=true with Expanded=false leaves it disabled even if
				// _onRightResize is true.
				if (rightPanel.Visible && rightPanel.Expanded){
					rightSplitter.Enabled=_onRightResize;
				}else{
					rightSplitter.Enabled=false;
				}
				rightSplitter.Visible=value;

				// ResumeLayout(true) forces a re-layout, so the docked Fill main region takes up
				// or gives back the width of the right region.
				this.ResumeLayout(true);
			}
		}


		// enable/disable user sizing of component
		public bool RightResizeEnabled{
			get {
				return _onRightResize;
			}
			set{
				// Enabled is set straight from the new value, without checking Visible or Expanded
				// as RightPanelVisible does.
				_onRightResize=value;
				rightSplitter.Enabled=value;
			}
		}



		private void rightPanel_Collapsed(object sender,System.EventArgs e)
		{
			// Disables the splitter whatever the resize flag is; the flag itself is kept for the
			// next expand.
			rightSplitter.Enabled=false;
		}

		private void rightPanel_Expanded(object sender,System.EventArgs e)
		{
			// On expand, the splitter's Enabled state follows the stored resize flag.
			rightSplitter.Enabled=_onRightResize;
		}
	

		/// <summary>
		/// add a control to the right panel - this method will call the Panels AddToPanel - method
	    /// it should not be called directly, only in the constructors of a ViewableControl
		/// </summary>
		public virtual void AddRightPanel(System.Windows.Forms.Control control){
			// The control goes into the element through its AddToPanel; this panel does not keep
			// its own reference to it.
			rightPanel.AddToPanel(control);
		}
		public virtual System.Windows.Forms.Control RightPanelRoomer{
			get{
				// Returns the element's Roomer control unchanged.
				return rightPanel.Roomer;
			}
		}

		/// <summary>
		/// panel hosted in the right panel - its text is shown as the right panel's text
		/// </summary>
		public ApplicationPanelNew RightPanelForm{
			get {
				return _onRight; 
			}
			set {
				// A null value clears the attached panel but leaves the region's current Text in
				// place.
				_onRight = value;
				if (value != null)
					rightPanel.Text = value.Text;
			}
		}

		// get/set collapsed/expanded property
		public bool LeftPanelExpanded{
			get{ 
				return leftPanel.Expanded;
			}
			set{ 
				// Same pattern as RightPanelExpanded, applied to the left element.
				leftPanel.Expanded=value;
			}
		}

		// set left panel to visible or invisible
		public bool LeftPanelVisible{
			get{ 
				return leftPanel.Visible;
			}
			set{  
				// Same show/hide logic as RightPanelVisible, applied to the left region and
				// leftSplitter.
				this.SuspendLayout();
				leftPanel.Visible=value;
				if (leftPanel.Visible && leftPanel.Expanded){
					leftSplitter.Enabled=_onLeftResize;
				}else{
					leftSplitter.Enabled=false;
				}
				leftSplitter.Visible=value;

				this.ResumeLayout(true);
			}
		}



		// enable/disable user sizing of component
		public bool LeftResizeEnabled{
			get {
				return _onLeftResize;
			}
			set{
				// Updates the flag and the splitter's Enabled state together, as
				// RightResizeEnabled does.
				_onLeftResize=value;
				leftSplitter.Enabled=value;
			}
		}



		private void leftPanel_Collapsed(object sender,System.EventArgs e)
		{
			// The left region's collapse and expand handlers work like the right region's.
			leftSplitter.Enabled=false;
		}

		private void leftPanel_Expanded(object sender,System.EventArgs e)
		{
			leftSplitter.Enabled=_onLeftResize;
		}
	

		/// <summary>
		/// add a control to the left panel - this method will call the Panels AddToPanel - method
		/// it should not be called directly, only in the constructors of a ViewableControl
		/// </summary>
		public virtual void AddLeftPanel(System.Windows.Forms.Control control){
			leftPanel.AddToPanel(control);
		}
		public virtual System.Windows.Forms.Control LeftPanelRoomer{
			get{
				return leftPanel.Roomer;
			}
		}

		/// <summary>
		/// panel hosted in the left panel - its text is shown as the left panel's text
		/// </summary>
		public ApplicationPanelNew LeftPanelForm{
			get {
				return _onLeft; 
			}
			set {
				// Text is copied only when a non-null panel is assigned.
				_onLeft = value;
				if (value != null)
					leftPanel.Text = value.Text;
			}
		}


		// get/set collapsed/expanded property
		public bool TopPanelExpanded{
			get{ 
				return topPanel.Expanded;
			}
			set{ 
				// Top region counterpart of RightPanelExpanded.
				topPanel.Expanded=value;
			}
		}

		// set top panel to visible or invisible
		public bool TopPanelVisible{
			get{ 
				return topPanel.Visible;
			}
			set{  
				// Top region counterpart of RightPanelVisible. Its re-layout changes the height
				// left for the edge regions and the main region.
				this.SuspendLayout();
				topPanel.Visible=value;
				if (topPanel.Visible && topPanel.Expanded){
					topSplitter.Enabled=_onTopResize;
				}else{
					topSplitter.Enabled=false;
				}
				topSplitter.Visible=value;

				this.ResumeLayout(true);
			}
		}



		// enable/disable user sizing of component
		public bool TopResizeEnabled{
			get {
				return _onTopResize;
			}
			set{
				// Also enables topSplitter while the top region is collapsed or hidden.
				_onTopResize=value;
				topSplitter.Enabled=value;
			}
		}



		private void topPanel_Collapsed(object sender,System.EventArgs e)
		{
			// Top region collapse and expand handlers, matching the right region's.
			topSplitter.Enabled=false;
		}

		private void topPanel_Expanded(object sender,System.EventArgs e)
		{
			topSplitter.Enabled=_onTopResize;
		}
	

		/// <summary>
		/// add a control to the top panel - this method will call the Panels AddToPanel - method
		/// it should not be called directly, only in the constructors of a ViewableControl
		/// </summary>
		public virtual void AddTopPanel(System.Windows.Forms.Control control){
			topPanel.AddToPanel(control);
		}
		public virtual System.Windows.Forms.Control TopPanelRoomer{
			get{
				return topPanel.Roomer;
			}
		}

		/// <summary>
		/// panel hosted in the top panel - its text is shown as the top panel's text
		/// </summary>
		public ApplicationPanelNew TopPanelForm{
			get {
				return _onTop; 
			}
			set {
				_onTop = value;
				if (value != null)
					topPanel.Text = value.Text;
			}
		}


		// get/set collapsed/expanded property
		public bool BottomPanelExpanded{
			get{ 
				return bottomPanel.Expanded;
			}
			set{ 
				// Bottom region counterpart of RightPanelExpanded.
				bottomPanel.Expanded=value;
			}
		}

		// set bottom panel to visible or invisible
		public bool BottomPanelVisible{
			get{ 
				return bottomPanel.Visible;
			}
			set{  
				// Bottom region counterpart of RightPanelVisible.
				this.SuspendLayout();
				bottomPanel.Visible=value;
				if (bottomPanel.Visible && bottomPanel.Expanded){
					bottomSplitter.Enabled=_onBottomResize;
				}else{
					bottomSplitter.Enabled=false;
				}
				bottomSplitter.Visible=value;

				this.ResumeLayout(true);
			}
		}



		// enable/disable user sizing of component
		public bool BottomResizeEnabled
		{
			get 
			{
				return _onBottomResize;
			}
			set{
				_onBottomResize=value;
				bottomSplitter.Enabled=value;
			}
		}



		private void bottomPanel_Collapsed(object sender,System.EventArgs e)
		{
			// Bottom region collapse and expand handlers, matching the right region's.
			bottomSplitter.Enabled=false;
		}

		private void bottomPanel_Expanded(object sender,System.EventArgs e)
		{
			bottomSplitter.Enabled=_onBottomResize;
		}
	

		/// <summary>
		/// add a control to the bottom panel - this method will call the Panels AddToPanel - method
		/// it should not be called directly, only in the constructors of a ViewableControl
		/// </summary>
		public virtual void AddBottomPanel(System.Windows.Forms.Control control)
		{
			bottomPanel.AddToPanel(control);
		}

		public virtual System.Windows.Forms.Control BottomPanelRoomer
		{
			get
			{
				return bottomPanel.Roomer;
			}
		}

		/// <summary>
		/// panel hosted in the bottom panel - its text is shown as the bottom panel's text
		/// </summary>
		public ApplicationPanelNew BottomPanelForm
		{
			get
			{
				return _onBottom; 
			}
			set
			{
				_onBottom = value;
				if (value != null)
					bottomPanel.Text = value.Text;
			}
		}
		public override System.Windows.Forms.Control MainPanelRoomer
		{
        get {
          // Overrides the base member so that main-panel content comes from the central Fill
          // element.
          return mainPanel.Roomer;
        }
		}
		
		public override void AddMainPanel(System.Windows.Forms.Control control){
      // Overrides the base method so that main content is placed inside the central element.
      mainPanel.AddToPanel(control);
		}

    /// <summary>
    /// panel hosted in the main panel - its text is shown as the main panel's text
    /// </summary>
    public ApplicationPanelNew MainPanelForm
    {
      get
      {
        return _onMain;
      }
      set
      {
        // As with the edge regions, the main element's Text is copied from the assigned panel.
        _onMain = value;
        if (value != null)
          mainPanel.Text = value.Text;
      }
    }
		public override void populate()
		{
			// All five calls share one try block. If _onBottom.populate throws, the right, left
			// and main panels are skipped, but base.populate still runs.
			try
			{
				if (_onTop!=null)_onTop.populate();
				if (_onBottom!=null)_onBottom.populate();
				if (_onRight!=null)_onRight.populate();
				if (_onLeft!=null)_onLeft.populate();
        if (_onMain!=null)_onMain.populate();
			}
			catch (Exception){}
			base.populate();
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e){

			// When focus is in a TextBox or a Lookup, the key is left to that control and hotkey
			// checking is skipped.
			Control c = GetActiveControl ();

			if(c is TextBox)
				return;

			if (c is Lookup)	
				return;

			// Other keys go to the shared HotKeysBase instance, with this panel passed in.
			com.bravoro.zendetro.gui.element.HotKeysBase.GetInstance ().CheckKeys (e, this);
		}


		//=================
		// forward fundamental UpdateTotal() method
		public override void UpdateTotal(){
			// Same forwarding pattern as populate. An exception from one attached panel skips the
			// panels after it but not base.UpdateTotal.
			try{
				if (_onTop!=null)_onTop.UpdateTotal();
				if (_onBottom!=null)_onBottom.UpdateTotal();
				if (_onRight!=null)_onRight.UpdateTotal();
				if (_onLeft!=null)_onLeft.UpdateTotal();
        if (_onMain!=null)_onMain.UpdateTotal();
			}
			catch (Exception){}
			base.UpdateTotal();
		}

      // On User Preference Changes, comminicate with sub-panels
      public override void UpdateSettings(bool showLots)
      {
          // Forwards the showLots flag to every attached panel in the same order, with the same
          // catch-all behaviour, before the base call.
          try
          {
              if (_onTop != null) _onTop.UpdateSettings(showLots);
              if (_onBottom != null) _onBottom.UpdateSettings(showLots);
              if (_onRight != null) _onRight.UpdateSettings(showLots);
              if (_onLeft != null) _onLeft.UpdateSettings(showLots);
              if (_onMain != null) _onMain.UpdateSettings(showLots);
          }
          catch (Exception) { }
          base.UpdateSettings(showLots);
      }
    public override void changeSymbol(string newName,bool notifyLinkingPanels)
    {
      // Each attached panel gets false for notifyLinkingPanels. Only the base call receives the
      // caller's flag.
      try{
			if (_onTop!=null)_onTop.changeSymbol(newName,false);
			if (_onBottom!=null)_onBottom.changeSymbol(newName,false);
			if (_onRight!=null)_onRight.changeSymbol(newName,false);
			if (_onLeft!=null)_onLeft.changeSymbol(newName,false);
      if (_onMain!=null)_onMain.changeSymbol(newName,false);
      }catch(Exception){}
      base.changeSymbol(newName,notifyLinkingPanels);
    }
    
    public override void changeAccount(string newName,bool notifyLinkingPanels)
    {
      // Same scheme as changeSymbol: attached panels are told not to notify, and the caller's flag
      // goes only to base.
      try{
			if (_onTop!=null)_onTop.changeAccount(newName,false);
			if (_onBottom!=null)_onBottom.changeAccount(newName,false);
			if (_onRight!=null)_onRight.changeAccount(newName,false);
			if (_onLeft!=null)_onLeft.changeAccount(newName,false);
      if (_onMain!=null)_onMain.changeAccount(newName,false);
      }catch(Exception){}
      base.changeAccount(newName,notifyLinkingPanels);
    }
    /// <summary>
    /// check for linking
    /// </summary>
    /// <param name="l">link number</param>
    public override void setLinked(int l){
			// There is no try block here, so an exception from an attached panel propagates and
			// base.setLinked is not reached.
			if (_onTop!=null)_onTop.setLinked(l);
			if (_onBottom!=null)_onBottom.setLinked(l);
			if (_onRight!=null)_onRight.setLinked(l);
			if (_onLeft!=null)_onLeft.setLinked(l);
      if (_onMain!=null)_onMain.setLinked(l);
      base.setLinked(l);
    }


    /// <summary>
    /// The four edge flags come first, then each hosted panel's own properties in the order top,
    /// bottom, right, left, main. Entries are added to the list returned by base.Properties.
    /// </summary>
    public override ArrayList Properties
    {
      get{
        // Entries are appended to the list returned by base.Properties, so the base entries come
        // first.
        ArrayList ret=base.Properties;
        ret.Add(new DynProperty("TopPanelExpanded",this.TopPanelExpanded,4,"hidden"));
        ret.Add(new DynProperty("BottomPanelExpanded",this.BottomPanelExpanded,4,"hidden"));
        ret.Add(new DynProperty("RightPanelExpanded",this.RightPanelExpanded,4,"hidden"));
        ret.Add(new DynProperty("LeftPanelExpanded",this.LeftPanelExpanded,4,"hidden"));
			// The list is flat: each attached panel's entries are appended without grouping, in
			// the order top, bottom, right, left, main.
			if (_onTop!=null){
				ret.AddRange(_onTop.Properties);
			}
			if (_onBottom!=null){
				ret.AddRange(_onBottom.Properties);
			}
			if (_onRight!=null){
				ret.AddRange(_onRight.Properties);
			}
			if (_onLeft!=null){
				ret.AddRange(_onLeft.Properties);
			}
			if (_onMain!=null){
				ret.AddRange(_onMain.Properties);
			}

        return ret;
      }
      // Assigning to Properties has no effect; values are applied through callBack.
      set{
      }
    }

    public override void callBack(ArrayList properties)
    {
		try
		{
			// One try block covers all four reads. If TopPanelExpanded is missing or not a bool,
			// the cast throws and the bottom, right and left states are not restored. Visibility
			// is not restored here.
			TopPanelExpanded = (bool)DynProperty.getPropValue(properties, "TopPanelExpanded");
			BottomPanelExpanded = (bool)DynProperty.getPropValue(properties, "BottomPanelExpanded");
			RightPanelExpanded = (bool)DynProperty.getPropValue(properties, "RightPanelExpanded");
			LeftPanelExpanded = (bool)DynProperty.getPropValue(properties, "LeftPanelExpanded");
		}
		catch (Exception){}
		// Each attached panel receives the full list, not just its own entries, and picks out what
		// it needs.
		if (_onTop!=null){
				_onTop.callBack(properties);
			}
			if (_onBottom!=null){
				_onBottom.callBack(properties);
			}
			if (_onRight!=null){
				_onRight.callBack(properties);
			}
			if (_onLeft!=null){
				_onLeft.callBack(properties);
			}
			if (_onMain!=null){
				_onMain.callBack(properties);
			}

      // The base class handles the list last, after the edge states and the attached panels.
      base.callBack(properties);
    }

  }
}
