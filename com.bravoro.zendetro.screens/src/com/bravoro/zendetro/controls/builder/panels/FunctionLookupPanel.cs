/*
 * Wraps a FunctionsLookup control for one Solution in a dockable application panel. The
 * constructor runs the designer setup, stores the solution and then calls jbInit. jbInit builds
 * the lookup control, fills the panel with it and sets the docking and title-bar options.
 * UpdateTotal passes each base update on to the control's Tick, and destroy releases the control
 * before the base panel cleanup.
 */
using System.Windows.Forms;
using PTLCompilerServices.ProjectDescriptors;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.util;
using System.Drawing;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// Docked lookup panel hosting a FunctionsLookup control for the solution given at
    /// construction.
    /// </summary>
    public class FunctionLookupPanel : ApplicationPanelNew
    {
        Solution currentSolution;
        FunctionsLookup functionLookup;
        FunctionsLookup functionLookupControl;

        public FunctionLookupPanel(BaseApplication application, Solution solution ) : base(application)
        {
            InitializeComponent();
            // This must be assigned before jbInit runs, because jbInit passes currentSolution into
            // the FunctionsLookup constructor.
            currentSolution = solution;
            VisName = Resources.getResource("builder.mainform.menu.functionLookup");
            // Sets the initial bounds after the designer layout; jbInit then docks the panel at
            // the bottom.
            this.Bounds = new Rectangle(0, 0, 300, 409);
            jbInit();
        }

        #region IInitializeable Members

        public override void jbInit()
        {
            // The control is created here, so destroy and UpdateTotal depend on jbInit having run.
            functionLookupControl = new FunctionsLookup(currentSolution);
            functionLookupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            functionLookupControl.ShowDescription += new StringHandler(ShowDebugInfo);
            Controls.Add(functionLookupControl);
            
            Icon = Resources.getIcon("resources.builder.icons.Output.ico");
            // The panel starts docked at the bottom, neither floating nor detached, with both
            // linking options turned off.
            dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            _floatState = false;
            Detached = false;
            UserLinkingEnabled = false;
            LinkingEnabled = false;
            EnableAdvancedTitleBar();
        }

        private void ShowDebugInfo(string text)
        {
        }


        #endregion

        public override string ToString()
        {
            // This returns a fixed identifier instead of the localized VisName set in the
            // constructor.
            return "BUILDERFUNCTIONLOOKUPPANEL";
        }

        public override void destroy()
        {
            Builder builder = Builder.Instance;
            // The lookup control is released before base.destroy runs.
            functionLookupControl.Destroy();

            base.destroy();
        }

        public override void UpdateTotal()
        {
            base.UpdateTotal();
            // UpdateTotal may run before jbInit creates the control, hence the null check.
            if(functionLookupControl != null)
                functionLookupControl.Tick();
        }

        /// <summary>
        /// The 292 by 273 client size set here is replaced afterward by the 300 by 409 bounds
        /// assigned in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionLookupPanel));
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            this.imageList2.Images.SetKeyName(4, "");
            this.imageList2.Images.SetKeyName(5, "");
            this.imageList2.Images.SetKeyName(6, "");
            this.imageList2.Images.SetKeyName(7, "");
            // 
            // FunctionLookupPanel
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "FunctionLookupPanel";
            this.ResumeLayout(false);
        }
    }
}
