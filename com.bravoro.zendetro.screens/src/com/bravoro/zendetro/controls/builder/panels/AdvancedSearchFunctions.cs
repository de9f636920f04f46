/*
 * Lets the user pick a program language from a drop-down that lists every definition from
 * LanguagesDesciptor and starts on the definition for ProgramLanguage.ELanguage. Each change is
 * reported through CriteriaChanged, and SelectedLang reads the language that is chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PTLCompilerServices.Languages;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.controls.builder.panels
{
    public partial class AdvancedSearchFunctions : UserControl
    {
        public AdvancedSearchFunctions()
	    {
		    InitializeComponent();

            currentLangComboBox.Items.Clear();
            List<LanguageDefinition> languages = LanguagesDesciptor.Instance.LanguageDefinition;
            for (int i = 0; i < languages.Count; i++)
                currentLangComboBox.Items.Add(languages[i]);
            currentLangComboBox.SelectedItem = LanguagesDesciptor.Instance.GetLanguageDefinition(ProgramLanguage.ELanguage);
            // The handler is attached only after the initial selection is set, so filling the list
            // does not raise CriteriaChanged.
            currentLangComboBox.SelectedIndexChanged += new EventHandler(OnCurrentLanguageSelected);
        }


        EventHandler OnCriteriaChanged;
        public event EventHandler CriteriaChanged
        {
            add { OnCriteriaChanged += value; }
            remove { OnCriteriaChanged -= value; }
        }

        /// <summary>
        /// Forwards the combo box, not this control, as the sender.
        /// </summary>
        void OnCurrentLanguageSelected(object sender, EventArgs e)
        {
            if (OnCriteriaChanged != null)
                OnCriteriaChanged(sender, e);
        }

        public ProgramLanguage SelectedLang { get { return (((LanguageDefinition)currentLangComboBox.SelectedItem)).Language; } }
    }
}
