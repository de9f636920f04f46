using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// A picker of symbols, users or plain items: an AdvancedComboBox (typing with suggestions,
	/// comma-separated multi-selection) and a "..." button that opens the full lookup of the
	/// LookupStyle (instruments or users) as a dialog. SelectedItems is the combo's text without
	/// the trailing comma; every change is reported through SelectedItemsChange.
	/// </summary>
	public class Lookup : UserControl
	{
		public delegate void CustomMouseHandler(int value);

		public const string ALL = "All";

		protected AdvancedComboBox itemsCombo;
		protected Button showLookupButton;

		private LookupStyle lookupStyle = LookupStyle.None;
		private bool addAll = false;

		public event StringHandler SelectedItemsChange;
		/// <summary>Raised with the new width after the lookup resized.</summary>
		public new event CustomMouseHandler Resize;
		/// <summary>Raised when the lookup changed its size, so a host can lay it out again.</summary>
		public event EventHandler CanResize;

		public Lookup()
		{
			SuspendLayout();
			itemsCombo = new AdvancedComboBox();
			itemsCombo.Dock = DockStyle.Fill;
			itemsCombo.MultySelectChanged += new StringHandler(itemsCombo_MultySelectChanged);

			showLookupButton = new Button();
			showLookupButton.Text = "...";
			showLookupButton.Dock = DockStyle.Right;
			showLookupButton.Width = 22;
			showLookupButton.FlatStyle = FlatStyle.Flat;
			showLookupButton.FlatAppearance.BorderSize = 0;
			showLookupButton.Visible = false;
			showLookupButton.Click += new EventHandler(showLookupButton_Click);

			Controls.Add(itemsCombo);
			Controls.Add(showLookupButton);
			Height = itemsCombo.Height;
			ResumeLayout(false);
		}

		public AdvancedComboBox Combo
		{
			get { return itemsCombo; }
		}

		public LookupStyle LookupStyle
		{
			get { return lookupStyle; }
			set { lookupStyle = value; }
		}

		/// <summary>Puts an "All" entry before the items AddItemsWithClear adds.</summary>
		public bool AddAll
		{
			get { return addAll; }
			set { addAll = value; }
		}

		/// <summary>Allows text that is not one of the items.</summary>
		public bool AllowAddNew
		{
			get { return itemsCombo.AllowNewItem; }
			set { itemsCombo.AllowNewItem = value; }
		}

		public bool LookupButtonVisible
		{
			get { return showLookupButton.Visible; }
			set { showLookupButton.Visible = value; }
		}

		public string SelectedItems
		{
			get { return itemsCombo.CorrectedText.Trim(','); }
			set { itemsCombo.SetSelectedItems(value == null ? "" : value); }
		}

		/// <summary>
		/// Replaces the items. With saveChoice the current selection stays when it is still one of
		/// them; otherwise (or when it is gone) defValue is selected, or the first item.
		/// </summary>
		public void AddItemsWithClear(object[] items, bool saveChoice, string defValue)
		{
			string current = saveChoice ? SelectedItems : null;
			itemsCombo.BeginUpdate();
			itemsCombo.Items.Clear();
			if (addAll)
				itemsCombo.Items.Add(ALL);
			if (items != null)
				itemsCombo.Items.AddRange(items);
			itemsCombo.EndUpdate();

			if (!string.IsNullOrEmpty(current) && itemsCombo.Items.Contains(current))
				SelectedItems = current;
			else if (defValue != null && (itemsCombo.Items.Contains(defValue) || itemsCombo.AllowNewItem))
				SelectedItems = defValue;
			else if (itemsCombo.Items.Count > 0)
				itemsCombo.SelectFirstItem();
		}

		private void itemsCombo_MultySelectChanged(string text)
		{
			if (SelectedItemsChange != null)
				SelectedItemsChange(text == null ? null : text.Trim(','));
		}

		/// <summary>Opens the lookup of the style as a dialog and takes over its choice.</summary>
		private void showLookupButton_Click(object sender, EventArgs e)
		{
			string res = null;
			switch (lookupStyle)
			{
				case LookupStyle.Symbols:
					res = com.bravoro.zendetro.controls.screen.InstrumentLookupPanel.ShowScriptsLookupModal(SelectedItems, itemsCombo.AllowMultySelect);
					break;
				case LookupStyle.Users:
					res = com.bravoro.zendetro.controls.screen.UsersLookupPanel.ShowScriptsLookupModal(SelectedItems, itemsCombo.AllowMultySelect);
					break;
			}
			if (res != null)
				SelectedItems = res;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (Resize != null)
				Resize(Width);
			if (CanResize != null)
				CanResize(this, EventArgs.Empty);
		}
	}
}
