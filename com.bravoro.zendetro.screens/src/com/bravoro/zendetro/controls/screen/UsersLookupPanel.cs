/*
 * A dockable panel that hosts a UserLookup control filling its whole area and delegates its work
 * to it. populate, UpdateTotal and ReInitialize are forwarded to the lookup. The lookup's dialog
 * result becomes the panel's DialogResult, and a change of selected user is passed on to
 * changeAccount. ShowScriptsLookupModal builds a throwaway instance, switches the lookup into
 * dialog mode and shows it modally. It returns the lookup's SelectedItems on OK and null
 * otherwise, destroying the panel on both paths.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Drawing.Printing;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen.filters;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.controls.screen
{
    public class UsersLookupPanel : ApplicationPanelNew
    {
        public UserLookup userLookup;
        public UsersLookupPanel(BaseApplication app,bool closeOnDblClick)
            : base(app)
        {
            StartPosition = FormStartPosition.CenterScreen;
            // The form is sized to 317×450. The origin is irrelevant because StartPosition centres
            // it on screen.
            Bounds = new Rectangle(0, 0, 317, 450);
            Icon = Resources.getIcon("resources.panels.icons.users.ico");
            FApp = app;
            dockState = State.DockBottom;
            _floatState = false;
            EnableAdvancedTitleBar(false);

            VisName = "Users Lookup";
            
            userLookup = new UserLookup();
            userLookup.Dock = DockStyle.Fill;
            // When the panel is shown with ShowDialog, setting its DialogResult from this handler
            // closes the modal window.
            userLookup.DialogModeResult += userLookup_DialogModeResult;
            userLookup.SelecetdUserChanged +=userLookup_SelecetdUserChanged;            
            Controls.Add(userLookup);
            userLookup.BringToFront();
            userLookup.TabIndex = 0;
        }

        /// <summary>
        /// Forwards the lookup's selection to changeAccount with the flag set to true.
        /// </summary>
        void userLookup_SelecetdUserChanged(string res)
        {
            changeAccount(res,true);
        }

        public override void populate()
        {
            userLookup.Populate();
        }

        public override void UpdateTotal()
        {
            userLookup.Tick();
        }

        void userLookup_DialogModeResult(DialogResult res)
        {
            DialogResult = res;
        }

        public override string ToString()
        {
            return "USEREXPLORER";
        }

        public override void ReInitialize()
        {
            base.ReInitialize();

            userLookup.Reinitialize();
        }

        public static string ShowScriptsLookupModal(string selectedUser,bool multiplySelection)
        {
            // Each call creates and later destroys its own panel, so no state carries over between
            // lookups.
            UsersLookupPanel p = new UsersLookupPanel(BaseApplication.App,false);

            // Dialog mode, the user to preselect and the multi-select flag are all set before
            // populate() fills the list.
            p.userLookup.DialogMode();
            p.userLookup.NeedToSelect = selectedUser;
            p.userLookup.AllowMultiplySelection = multiplySelection;

            p.populate();
            p.titleToolStrip.DialogMode = true;
            p.titleToolStrip.EnableWindowMode = false;
            if (p.ShowDialog() == DialogResult.OK)
            {
                // The selection is read before destroy() tears the panel down.
                string res = p.userLookup.SelectedItems;
                p.destroy();
                return res;
            }
            p.destroy();
            return null;
        }


    }
}
