/*
 * Lets a property grid edit a Hashtable of close-position parameters in a modal window.
 * GetEditStyle reports Modal whenever there is a context, so the grid offers an ellipsis button.
 * EditValue then opens ClosePosScr with the shared data cache and the current value, and keeps the
 * old value when the window returns null.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro;
using System.Windows.Forms.Design;
using System.Collections;
using System.Windows.Forms;

namespace PropertyGridUtils
{
    public class ClosePositionEditor:UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService editorService =
                        (IWindowsFormsEditorService)provider.GetService(
                        typeof(IWindowsFormsEditorService));
                
                // The editor service is only checked for presence; the window is shown by
                // ClosePosScr itself, not through the service.
                if (editorService != null)
                {                    
                    Hashtable closePosition = ClosePosScr.ShowFormForParams(BaseApplication.App.MultiDataCache.DCache, (Hashtable)value);
                    if (closePosition != null)
                        value = closePosition;
                }
            }
            // The base UITypeEditor.EditValue returns the value it is given, so this hands back
            // either the edited table or the original one.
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
