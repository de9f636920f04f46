/*
 * Lets a property grid edit a Hashtable of order parameters through a modal order-entry window.
 * EditValue builds an OETemplatesBasisPanel locked to the default template, with panel switching,
 * view mode and the link menu turned off. It passes the current value in through
 * IDialogModeForOrderEntryPanel, shows the window as a dialog, and reads the parameters back only
 * when the user confirms with OK.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using com.bravoro.zendetro.controls.panels;
using System.Collections;
using System.Windows.Forms;
using com.bravoro.zendetro;

namespace PropertyGridUtils
{
    public class OrderEditor:UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService editorService =
                        (IWindowsFormsEditorService)provider.GetService(
                        typeof(IWindowsFormsEditorService));
                if (editorService != null)
                {
                    OETemplatesBasisPanel oeTemplatesPanel = new OETemplatesBasisPanel(BaseApplication.App, null, false, OETemplatesBasisPanel.GetTemplateByDefault());
                    // Clearing the allowed list before adding Default leaves Default as the only
                    // template the user can pick.
                    oeTemplatesPanel.AllowedTemplates.Clear();
                    oeTemplatesPanel.AllowedTemplates.Add(OrderEntryTemplatesID.Default);
                    oeTemplatesPanel.SetTemplate(OrderEntryTemplatesID.Default);   
                    oeTemplatesPanel.AllowChangingPanel = false;
                    oeTemplatesPanel.EnableAdvancedTitleBar();
                    oeTemplatesPanel.populate();
                    oeTemplatesPanel.DialogMode(true);
                    oeTemplatesPanel.titleToolStrip.EnableViewMode = false;
                    oeTemplatesPanel.titleToolStrip.EnableLinkMenu = false;
                    oeTemplatesPanel.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    // When oePanel does not implement IDialogModeForOrderEntryPanel, no parameters
                    // are passed in or read back, and the original value is returned.
                    IDialogModeForOrderEntryPanel panel = oeTemplatesPanel.oePanel as IDialogModeForOrderEntryPanel;
                    if (panel != null)
                        panel.OrderParams = value as Hashtable;
                    // Dialog mode is activated only after OrderParams are set, so the panel starts
                    // with the values being edited.
                    oeTemplatesPanel.ActivateDialogMode();
                    // Any result other than OK, such as Cancel or closing the window, keeps the
                    // value that was passed in.
                    if (oeTemplatesPanel.ShowDialog() == DialogResult.OK)
                    {
                        // oePanel is read again after the dialog closes, so the parameters come
                        // from whichever panel it holds at that point.
                        panel = oeTemplatesPanel.oePanel as IDialogModeForOrderEntryPanel;
                        if (panel != null)
                            value = panel.OrderParams;
                    } 
                }
            }
            // The base class returns the value unchanged, so this is either the confirmed
            // parameters or the original table.
            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
