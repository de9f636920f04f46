/*
 * One combo box picks which kind of script the lookup shows. The static modes array maps each
 * combo index to a mode, so its order must match the captions added in the constructor. Reading
 * Mode translates the selection through that array, and setting it does the reverse. Every
 * selection change, including one made through the setter, raises CriteriaChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Advanced search of the scripts lookup: which kind of script to show (all, indicators,
	/// strategies, auto-brokers). A change raises CriteriaChanged.
	/// </summary>
	public class AdvancedSearchScriptLookup : UserControl
	{
		private static readonly ScriptLookupMode[] modes = new ScriptLookupMode[]
		{
			ScriptLookupMode.ScriptLookupUndefined,
			ScriptLookupMode.ScriptLookupIndicatorOnly,
			ScriptLookupMode.ScriptLookupStrategyOnly,
			ScriptLookupMode.ScriptLookupAutoBrokerOnly,
		};

		private readonly ComboBox typeCombo = new ComboBox();

		public event EventHandler CriteriaChanged;

		public AdvancedSearchScriptLookup()
		{
			Label label = new Label();
			label.Text = Resources.getResource("Type") + ":";
			label.AutoSize = true;
			label.Location = new Point(3, 6);
			typeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			typeCombo.Location = new Point(60, 3);
			typeCombo.Width = 150;
			typeCombo.Items.AddRange(new object[]
			{
				Resources.getResource("All"),
				Resources.getResource("Indicators"),
				Resources.getResource("Strategies"),
				Resources.getResource("panel.autobroker"),
			});
			// Index 0 (All) is set before the handler is attached, so constructing the control
			// raises no CriteriaChanged.
			typeCombo.SelectedIndex = 0;
			typeCombo.SelectedIndexChanged += new EventHandler(typeCombo_SelectedIndexChanged);
			Controls.Add(label);
			Controls.Add(typeCombo);
			Height = 28;
		}

		/// <summary>The kind of script searched for.</summary>
		public ScriptLookupMode Mode
		{
			// Math.Max turns the -1 that SelectedIndex gives when nothing is selected into the
			// first mode.
			get { return modes[Math.Max(0, typeCombo.SelectedIndex)]; }
			set
			{
				int index = Array.IndexOf(modes, value);
				// A mode that is not in the array selects All.
				typeCombo.SelectedIndex = index < 0 ? 0 : index;
			}
		}

		private void typeCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (CriteriaChanged != null)
				CriteriaChanged(this, e);
		}
	}
}
