/*
 * A WinForms user control for viewing, assigning and clearing key combinations on the hotkey
 * actions of the HotKeysBase passed to its constructor. The constructor builds a tree with two
 * branches, one from InstalledActions and one from GetAllowedUsersActions, and stores each action
 * object in its node's Tag. Selecting a node turns on the combination editor and shows the
 * action's description. Set and Clear pass the selected action to SetCombination and
 * ClearCombination. User create-order actions can be added, removed or given parameters in a modal
 * order-entry dialog, and the tree and hotKeys_ are changed together.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing;

using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.gui.element
{
  /// <summary>
  /// Summary description for HotkeyManager.
  /// </summary>
  public class HotkeyManager : System.Windows.Forms.UserControl
  {
    #region Required...

    /// <summary>
    /// The action store that every handler reads and writes; it is assigned once in the
    /// constructor, which must happen before buildTree runs.
    /// </summary>
    private HotKeysBase hotKeys_;
    
    private System.Windows.Forms.Label commandsLabel;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label descriptionLabel;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button setButton;
    private System.Windows.Forms.Button clearButton;
    private HotkeyTextBox hotkeyTextBox;


    private System.Windows.Forms.TreeView actionsTreeView;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private System.Windows.Forms.Button addActionButton;
    private System.Windows.Forms.Button removeActionButton;
    private System.Windows.Forms.Button editActionButton;
    private System.Windows.Forms.Label helpLabel;

    /// <summary>
    /// get to selected object
    /// </summary>
    private HotKeyActionBase selectedActionObject()
    {
      // Returns the selected node's Tag only when it is a HotKeyActionBase; the two branch nodes
      // have no Tag, so selecting them yields null. Handlers call this again at each use instead
      // of caching it.
      return ((actionsTreeView.SelectedNode != null) && ((actionsTreeView.SelectedNode.Tag as HotKeyActionBase) != null)) ? actionsTreeView.SelectedNode.Tag as HotKeyActionBase : null;
    }

    #endregion
    /// <summary>
    /// Parent node for user actions; buildTree replaces this instance, and onAddAction appends to
    /// whichever node buildTree last put in the tree.
    /// </summary>
    private TreeNode uaNode = new TreeNode(Resources.getResource("hotkeyManager.userAction"));
    #region ctor...
    public HotkeyManager(HotKeysBase hotKey)
    {
      // The designer controls must exist before the code below sets their text, fonts and colours.
      InitializeComponent();
      hotKeys_        = hotKey;
      Alerts.OrderActionForm.settings = BaseApplication.App.Settings;


      // Build hot key tree
      buildTree();
      

      // Overrides the hover colour set in InitializeComponent with a lighter blue.
      setButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(191, 216, 255);
      clearButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(191, 216, 255);
      removeActionButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(191, 216, 255);
      editActionButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(191, 216, 255);
      addActionButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(191, 216, 255);

      // fill by values
      commandsLabel.Text = Resources.getResource("hotkeyManager.commands");
      label4.Text = Resources.getResource("hotkeyManager.combination");
      label2.Text = Resources.getResource("hotkeyManager.description");


      addActionButton.Text = Resources.getResource("hotkeyManager.createAction");
      removeActionButton.Text = Resources.getResource("hotkeyManager.removeAction");
      editActionButton.Text = Resources.getResource("hotkeyManager.setParams");

      setButton.Text = Resources.getResource("hotkeyManager.set");
      clearButton.Text = Resources.getResource("hotkeyManager.clear");
      // set fonts

      commandsLabel.Font = label4.Font = label2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);

      // Replaces the designer's Arial point-sized fonts with Tahoma at a size given in pixels.
      editActionButton.Font = removeActionButton.Font = addActionButton.Font = hotkeyTextBox.Font = setButton.Font = clearButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

      descriptionLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
    }
    private void buildTree()
    {
      List<HotKeyActionBase> actions = hotKeys_.InstalledActions;

      // Clearing first means a repeated buildTree call rebuilds the branches instead of
      // duplicating them.
      actionsTreeView.Nodes.Clear();
      TreeNode ta = new TreeNode(Resources.getResource("hotkeyManager.mainAction"));
      TreeNode n = null;

      for (int i = 0; i < actions.Count; i++)
      {
        // The node text comes from the action's ToString(). The Tag is what selectedActionObject
        // later reads back.
        n = new TreeNode(actions[i].ToString());
        n.Tag = actions[i];
        ta.Nodes.Add(n);
      }
      actionsTreeView.Nodes.Add(ta);




      // A fresh user-action node is assigned to the field so that onAddAction adds children to the
      // node actually shown in the tree.
      uaNode = new TreeNode(Resources.getResource("hotkeyManager.userAction"));

      List<HotKeyAction_CreateOrder> uActions = hotKeys_.GetAllowedUsersActions();

      for (int i = 0; i < uActions.Count; i++)
      {
        n = new TreeNode(uActions[i].ToString());
        n.Tag = uActions[i];
        uaNode.Nodes.Add(n);
      }

      actionsTreeView.Nodes.Add(uaNode);

    }
    #endregion

    /// <summary>
    /// Runs on AfterSelect, including selections made in code by onAddAction. It syncs the editor
    /// and buttons with the selected node.
    /// </summary>
    private void onActionSelected(object sender, TreeViewEventArgs e)
    {
      if (selectedActionObject() != null)
      {
        hotkeyTextBox.Enabled = true;
        setButton.Enabled     = true;
        clearButton.Enabled   = true;

        // Only actions whose GetID() returns 100 show the edit and remove buttons. onRemoveAction
        // checks the same ID.
        if (selectedActionObject().GetID() == 100)
        {
          editActionButton.Visible    = true;
          removeActionButton.Visible  = true;
        }
        else
        {
          editActionButton.Visible    = false;
          removeActionButton.Visible  = false;
        }

        
        descriptionLabel.Text = selectedActionObject().GetDescription();
        hotkeyTextBox.SetHotKeyCode(selectedActionObject().HotKeyCode);

        // The warning is written only when no combination exists. When one does exist, the text
        // box shows it through SetHotKeyCode.
        if (selectedActionObject().HotKeyCode == null)
        {
          helpLabel.Text = "Key combination not assigned!";
        }
      }
      else
      {

        // A branch node is selected: the editor is emptied and disabled, so Set and Clear cannot
        // be clicked without an action.
        removeActionButton.Visible  = false;
        editActionButton.Visible    = false;
        hotkeyTextBox.SetHotKeyCode(null);

        hotkeyTextBox.Enabled = false;
        setButton.Enabled     = false;
        clearButton.Enabled   = false;

        descriptionLabel.Text = "";
        helpLabel.Text = "";
      }
    }
    #region Set, Clear Hotkeys...

    // Set button
    private void onSetHotKeyCommand(object sender, EventArgs e)
    {
      // Set and clear act only when IsIncomplete() returns false; if it returns true the click does
      // nothing.
      if (!hotkeyTextBox.IsIncomplete())
      {
        if (selectedActionObject() != null)
        {
          // SetCombination reports success as a bool, and the help label shows which way it went.
          if (hotKeys_.SetCombination(selectedActionObject(), hotkeyTextBox.Text))
          {
            helpLabel.Text = "Key combination assigned!";
          }
          else
          {
            helpLabel.Text = "Key combination not assigned!";
          }
        }
      }
    }

    // Clear button
    private void onClearHotKeyCommand(object sender, EventArgs e)
    {
      // Uses the same IsIncomplete guard as Set, so Clear also does nothing while a combination is
      // being typed.
      if (!hotkeyTextBox.IsIncomplete())
      {
        if (selectedActionObject() != null)
        {
          // The store is cleared first, then the text box is reset to match.
          hotKeys_.ClearCombination(selectedActionObject());
          hotkeyTextBox.SetHotKeyCode(null);
          helpLabel.Text = "Key combination not assigned!";
        }
      }
    }



    #endregion Set, Clear Hotkeys...

    #region Action...

    private void onAddAction(object sender, EventArgs e)
    {
      // The new action is registered with hotKeys_ before its node is created, so the store and
      // the tree list the same user actions.
      HotKeyAction_CreateOrder action   = new HotKeyAction_CreateOrder();

      hotKeys_.AddUserAction(action);

      TreeNode n  = new TreeNode(action.ToString());

      n.Tag = action;
      uaNode.Nodes.Add(n);

      // Setting SelectedNode raises AfterSelect, and onActionSelected then loads the new action
      // into the editor.
      actionsTreeView.Select();
      actionsTreeView.SelectedNode  = n;

    }

    private void onSetActionParams(object sender, EventArgs e)
    {
      if ( (selectedActionObject() != null) && (selectedActionObject() is HotKeyAction_CreateOrder) )
      {
      
        // Builds a modal order-entry panel locked to the default template, loads the action's
        // ParamTable into it, and shows it. Only an OK result copies the edited parameters back.
        OETemplatesBasisPanel main = new OETemplatesBasisPanel(BaseApplication.App,null,false, OETemplatesBasisPanel.GetTemplateByDefault());
        
        main.SetTemplate(OrderEntryTemplatesID.Default);
        main.AllowChangingPanel = false;
        main.EnableAdvancedTitleBar();
        main.populate();
        main.DialogMode(true);
        main.titleToolStrip.EnableViewMode = false;
        main.titleToolStrip.EnableLinkMenu = false;
        main.StartPosition = FormStartPosition.CenterScreen;

        IDialogModeForOrderEntryPanel iPanel = main.oePanel as IDialogModeForOrderEntryPanel;
      
        if (iPanel != null)
        {
          // selectedActionObject has already confirmed that this Tag is a
          // HotKeyAction_CreateOrder.
          iPanel.OrderParams = (actionsTreeView.SelectedNode.Tag as HotKeyAction_CreateOrder).ParamTable;
        }
      
        main.ActivateDialogMode();
        if (main.ShowDialog() == DialogResult.OK)
        {
          //set current orderParams:
          iPanel = main.oePanel as IDialogModeForOrderEntryPanel;
          if (iPanel != null)
          {
            (actionsTreeView.SelectedNode.Tag as HotKeyAction_CreateOrder).ParamTable = iPanel.OrderParams;
          }

          // The label is refreshed from ToString() because the action's text may change with its
          // parameters.
          actionsTreeView.SelectedNode.Text = actionsTreeView.SelectedNode.Tag.ToString();
        }
      }           
    }

    private void onRemoveAction(object sender, EventArgs e)
    {
      if ( (selectedActionObject() != null) && 
           (selectedActionObject().GetID() == 100)
         )
      {
        // Removes the action from the store and then its node from the tree, keeping the two in
        // step.
        hotKeys_.RemoveUserAction(selectedActionObject() as HotKeyAction_CreateOrder);
        
        actionsTreeView.SelectedNode.Remove();
      }
    }
    #endregion Action...
    /// <summary>
    /// onSetActionParams ignores its arguments and acts on SelectedNode. A double-click on a node
    /// that is not a create-order action has no effect.
    /// </summary>
    private void onActionDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      onSetActionParams(null,null);
    }

    #region Dispose...
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container only on an explicit Dispose, then lets the base class
      // release the control.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.commandsLabel  = new System.Windows.Forms.Label();
      this.label2         = new System.Windows.Forms.Label();
      this.descriptionLabel = new System.Windows.Forms.Label();
      this.label4         = new System.Windows.Forms.Label();
      this.setButton      = new System.Windows.Forms.Button();
      this.helpLabel      = new System.Windows.Forms.Label();
      this.editActionButton     = new System.Windows.Forms.Button();
      this.removeActionButton   = new System.Windows.Forms.Button();
      this.addActionButton      = new System.Windows.Forms.Button();
      this.actionsTreeView      = new System.Windows.Forms.TreeView();
      this.clearButton          = new System.Windows.Forms.Button();
      this.hotkeyTextBox        = new HotkeyTextBox();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.commandsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.commandsLabel.ForeColor = System.Drawing.Color.FromArgb(80, 120, 160);
      this.commandsLabel.Location = new System.Drawing.Point(3, 1);
      this.commandsLabel.Name = "label1";
      this.commandsLabel.Size = new System.Drawing.Size(84, 14);
      this.commandsLabel.TabIndex = 1;
      this.commandsLabel.Text = "Commands:";
      // 
      // label2
      // 
      this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.label2.ForeColor = System.Drawing.Color.FromArgb(80, 120, 160);
      this.label2.Location = new System.Drawing.Point(245, 197);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(84, 14);
      this.label2.TabIndex = 2;
      this.label2.Text = "Description:";

      // 
      // descriptionLabel
      // 
      this.descriptionLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.descriptionLabel.Location = new System.Drawing.Point(245, 213);
      this.descriptionLabel.Name = "descriptionLabel";
      this.descriptionLabel.Size = new System.Drawing.Size(164, 117);
      this.descriptionLabel.TabIndex = 3;
      this.descriptionLabel.Text = "Description of command...";
      // 
      // label4
      // 
      this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.label4.ForeColor = System.Drawing.Color.FromArgb(80, 120, 160);
      this.label4.Location = new System.Drawing.Point(245, 114);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(84, 13);
      this.label4.TabIndex = 4;
      this.label4.Text = "Combination:";
      // 
      // setButton
      // 
      this.setButton.BackColor = System.Drawing.Color.Gainsboro;
      this.setButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkGray;
      this.setButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 192, 255);
      this.setButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.setButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.setButton.Location = new System.Drawing.Point(248, 157);
      this.setButton.Name = "setButton";
      this.setButton.Size = new System.Drawing.Size(77, 22);
      this.setButton.TabIndex = 6;
      this.setButton.Text = "Set";
      this.setButton.UseVisualStyleBackColor = false;
      this.setButton.Click += new System.EventHandler(this.onSetHotKeyCommand);
      // 
      // helpLabel
      // 
      this.helpLabel.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.helpLabel.ForeColor = System.Drawing.Color.Brown;
      this.helpLabel.Location = new System.Drawing.Point(250, 183);
      this.helpLabel.Name = "helpLabel";
      this.helpLabel.Size = new System.Drawing.Size(157, 12);
      this.helpLabel.TabIndex = 14;
      this.helpLabel.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // editActionButton
      // 
      this.editActionButton.BackColor = System.Drawing.Color.Gainsboro;
      this.editActionButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkGray;
      this.editActionButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 192, 255);
      this.editActionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.editActionButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.editActionButton.Location = new System.Drawing.Point(248, 78);
      this.editActionButton.Name = "editActionButton";
      this.editActionButton.Size = new System.Drawing.Size(110, 24);
      this.editActionButton.TabIndex = 13;
      this.editActionButton.Text = "Set params";
      this.editActionButton.UseVisualStyleBackColor = false;
      this.editActionButton.Visible = false;
      this.editActionButton.Click += new System.EventHandler(this.onSetActionParams);
      // 
      // removeActionButton
      // 
      this.removeActionButton.BackColor = System.Drawing.Color.Gainsboro;
      this.removeActionButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkGray;
      this.removeActionButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 192, 255);
      this.removeActionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.removeActionButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.removeActionButton.Location = new System.Drawing.Point(248, 48);
      this.removeActionButton.Name = "removeActionButton";
      this.removeActionButton.Size = new System.Drawing.Size(110, 24);
      this.removeActionButton.TabIndex = 12;
      this.removeActionButton.Text = "Remove action";
      this.removeActionButton.UseVisualStyleBackColor = false;
      this.removeActionButton.Visible = false;
      this.removeActionButton.Click += new System.EventHandler(this.onRemoveAction);
      // 
      // addActionButton
      // 
      this.addActionButton.BackColor = System.Drawing.Color.Gainsboro;
      this.addActionButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkGray;
      this.addActionButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 192, 255);
      this.addActionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.addActionButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.addActionButton.Location = new System.Drawing.Point(248, 18);
      this.addActionButton.Name = "addActionButton";
      this.addActionButton.Size = new System.Drawing.Size(110, 24);
      this.addActionButton.TabIndex = 11;
      this.addActionButton.Text = "Create action";
      this.addActionButton.UseVisualStyleBackColor = false;
      this.addActionButton.Click += new System.EventHandler(this.onAddAction);
      // 
      // actionsTreeView
      // 
      this.actionsTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.actionsTreeView.Location = new System.Drawing.Point(6, 18);
      this.actionsTreeView.Name = "actionsTreeView";
      this.actionsTreeView.Size = new System.Drawing.Size(233, 314);
      this.actionsTreeView.TabIndex = 10;
      this.actionsTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.onActionDoubleClick);
      this.actionsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.onActionSelected);
      // 
      // clearButton
      // 
      this.clearButton.BackColor = System.Drawing.Color.Gainsboro;
      this.clearButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkGray;
      this.clearButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 192, 255);
      this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.clearButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.clearButton.Location = new System.Drawing.Point(332, 157);
      this.clearButton.Name = "clearButton";
      this.clearButton.Size = new System.Drawing.Size(77, 22);
      this.clearButton.TabIndex = 7;
      this.clearButton.Text = "Clear";
      this.clearButton.UseVisualStyleBackColor = false;
      this.clearButton.Click += new System.EventHandler(this.onClearHotKeyCommand);
      // 
      // hotkeyTextBox
      // 
      this.hotkeyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.hotkeyTextBox.Location = new System.Drawing.Point(248, 131);
      this.hotkeyTextBox.Name = "hotkeyTextBox";
      this.hotkeyTextBox.Size = new System.Drawing.Size(161, 20);
      this.hotkeyTextBox.TabIndex = 9;
      this.hotkeyTextBox.Text = "<None>";
      // 
      // HotkeyManager
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.FromArgb(240, 243, 250);
      this.Controls.Add(this.helpLabel);
      this.Controls.Add(this.editActionButton);
      this.Controls.Add(this.actionsTreeView);
      this.Controls.Add(this.removeActionButton);
      this.Controls.Add(this.descriptionLabel);
      this.Controls.Add(this.addActionButton);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.hotkeyTextBox);
      this.Controls.Add(this.commandsLabel);
      this.Controls.Add(this.clearButton);
      this.Controls.Add(this.setButton);
      this.Name = "HotkeyManager";
      this.Size = new System.Drawing.Size(428, 340);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
