/*
 * A script-editor control built on ICSharpCode.TextEditor that adds code completion and
 * function-signature popups for PTL modules. Setting ProjectModule builds an
 * IntellisenseDataProvider from the module's descriptors plus the static keyword and data-type
 * tables. That provider feeds both the completion list and a per-name lookup of function
 * signatures, which NeedShowFunctionParam shows through a FunctionInsightProvider. Keystrokes
 * reach the control through a key handler attached when each text area is initialized: the open
 * completion window sees them first, then the keyword filter. The control owns both popup windows,
 * disposes them whenever they close, and closes them on disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using com.bravoro.zendetro.util;

using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Gui.CompletionWindow;
using ICSharpCode.TextEditor.Gui.InsightWindow;
using ICSharpCode.TextEditor.Document;
using PTLCompilerServices.ProjectDescriptors;

using System.Collections.Generic;
using System.Collections;

namespace com.bravoro.zendetro.controls.builder.panels
{
	/// <summary>
	/// Every text area created by the base editor gets the intellisense key handler and the
	/// mouse-wheel redirect attached in InitializeTextAreaControl.
	/// </summary>
	public class PTLEditorControl : TextEditorControl
	{
        /// <summary>
        /// The open popups, or null. Each becomes null again once its Closed handler has disposed
        /// it.
        /// </summary>
        private ICSharpCode.TextEditor.Gui.CompletionWindow.CodeCompletionWindow completionWindow = null;
        private InsightWindow insightWindow = null;

        /// <summary>
        /// Stays null until ProjectModule is set to a non-null module. ShowCompletionWindow and
        /// NeedShowFunctionParam read it.
        /// </summary>
        public IntellisenseDataProvider intellisenseDataProvider;

		/// <summary>
		/// Reentrancy guard, so a key event raised while the handler is already running is ignored
		/// and not processed twice.
		/// </summary>
		private bool _inHandleKeyPress = false;

        /// <summary>
        /// Assigning a module rebuilds the whole completion provider from that module's
        /// descriptors. Assigning null clears the provider.
        /// </summary>
        public PTLCompilerServices.ProjectDescriptors.ProjectModule ProjectModule
        {
            get { return (projectModule); }
            set
            {
                projectModule = value;
                CreateModuleDataProvider(projectModule);
            }
        }
        public bool UseIntellisense
        {
            get { return useIntellisense; }
            set { useIntellisense = value; }
        }

        /// <summary>
        /// Keyword-aware key filter consulted after the completion window on each keystroke.
        /// </summary>
        private IKeyFilter errorProvider = new PtlSyntaxKeywords();
        private bool useIntellisense = true;
  
        private PTLCompilerServices.ProjectDescriptors.ProjectModule projectModule;

		/// <summary>
		/// Enables code folding in the active text area's icon-bar settings.
		/// </summary>
		public PTLEditorControl()
		{
            completionWindow = null;
            errorProvider = new PtlSyntaxKeywords();
            this.ActiveTextAreaControl.TextArea.IconBarMargin.TextEditorProperties.EnableFolding = true;
		}
        private void CreateModuleDataProvider(PTLCompilerServices.ProjectDescriptors.ProjectModule module)
        {
            if (module != null)
                intellisenseDataProvider = new IntellisenseDataProvider(module);
            else
                intellisenseDataProvider = null;
        }

		/// <summary>
		/// Opens a completion popup over the parent form, using the current provider and the typed
		/// character. A Closed handler is attached only if a window was actually created.
		/// </summary>
		public void ShowCompletionWindow(char ch)
		{
            completionWindow = CodeCompletionWindow.ShowCompletionWindow(ParentForm, this, FileName, intellisenseDataProvider, ch);
            if (completionWindow != null)
            {
                completionWindow.Closed += new EventHandler(this.CloseCompletionWindow);
            }
		}

		/// <summary>
		/// Detaches the handler, disposes the window and clears the field. It does nothing when no
		/// window is open, so Dispose can call it unconditionally.
		/// </summary>
		private void CloseCompletionWindow(object sender, EventArgs e)
		{
            if (completionWindow != null)
            {
                completionWindow.Closed -= new EventHandler(this.CloseCompletionWindow);
                completionWindow.Dispose();
                completionWindow = null;
            }
		}
	
		/// <summary>
		/// Receives wheel events from the text area, which has its own wheel handling turned off in
		/// InitializeTextAreaControl.
		/// </summary>
		private void TextAreaMouseWheel(object sender, MouseEventArgs e)
		{
			TextAreaControl	textArea = (TextAreaControl)sender;
            if (completionWindow != null && !completionWindow.IsDisposed && completionWindow.Visible)
            {
                // completion window is open - forward event to it
                completionWindow.HandleMouseWheel(e);
            }
            else
            {
                textArea.HandleMouseWheel(e);
            }
		}

        /// <summary>
        /// Reuses a live insight window and creates one only if none exists or the old one was
        /// disposed. The provider is added each time before the window is shown.
        /// </summary>
        public void ShowInsightWindow(IInsightDataProvider insightDataProvider)
        {
            if (insightWindow == null || insightWindow.IsDisposed)
            {
                insightWindow = new InsightWindow(ParentForm, this);
                insightWindow.Closed += new EventHandler(CloseInsightWindow);
            }
            insightWindow.AddInsightDataProvider(insightDataProvider, FileName);
            insightWindow.ShowInsightWindow();
        }
        /// <summary>
        /// Only asks a visible window to close. Cleanup then happens in CloseInsightWindow through
        /// the Closed event.
        /// </summary>
        public void CloseInsight()
        {
            if (insightWindow != null && insightWindow.Visible)
            {
                insightWindow.Close();
            }            
        }
        /// <summary>
        /// Reports true from the moment a window is created until its Closed handler clears the
        /// field. It does not check the window's Visible flag.
        /// </summary>
        public bool InsightWindowVisible
        {
            get { return (insightWindow != null); }
        }
		private void CloseInsightWindow(object sender, EventArgs e)
		{
            if (insightWindow != null)
            {
                insightWindow.Closed -= new EventHandler(CloseInsightWindow);
                insightWindow.Dispose();
                insightWindow = null;
            }
		}

        /// <summary>
        /// Turning off DoHandleMousewheel stops the text area from scrolling on its own. All wheel
        /// input then goes through TextAreaMouseWheel, which can route it to the completion popup.
        /// </summary>
        protected override void InitializeTextAreaControl(TextAreaControl newControl)
        {
            base.InitializeTextAreaControl(newControl);

            newControl.TextArea.KeyEventHandler += intellisenseColData;
            newControl.MouseWheel += TextAreaMouseWheel;
            newControl.DoHandleMousewheel = false;
        }


        /// <summary>
        /// Both popups are closed and disposed along with the control when disposing explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                CloseCompletionWindow(this, EventArgs.Empty);
                CloseInsightWindow(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Key filter for the text area. Returning true means the key was consumed and is not
        /// inserted into the document. True is returned only when the completion window handles the
        /// key. Keys are ignored while intellisense is off or during a nested call.
        /// </summary>
        private bool intellisenseColData(char ch)
        {
            if (_inHandleKeyPress || !UseIntellisense)
                return false;
            _inHandleKeyPress = true;
            try
            {
                if (completionWindow != null && !completionWindow.IsDisposed)
                {
                    // If the completion window declines the key but is still open, the handler
                    // returns before the keyword filter runs.
                    if (completionWindow.ProcessKeyEvent(ch))
                        return true;
                    else if (completionWindow != null && !completionWindow.IsDisposed)
                    {
                        return false;
                    }
                }
                // The keyword filter still sees the key, but its result never causes the key to be
                // consumed.
                if (errorProvider != null && errorProvider.ProcessKeyPress(this, ch))
                {
                    return false;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _inHandleKeyPress = false;
            }
            return false;
        }

        /// <summary>
        /// Returns the text from the start of the word before the caret up to the caret, using the
        /// editor's word-boundary rules.
        /// </summary>
        public string GetWordBeforeCaret()
        {
            int i = TextUtilities.FindPrevWordStart(Document, ActiveTextAreaControl.TextArea.Caret.Offset);
            return Document.GetText(i, ActiveTextAreaControl.TextArea.Caret.Offset - i);
        }
        /// <summary>
        /// Reads the character just before the caret, so the caret is expected to sit after at
        /// least one character.
        /// </summary>
        public char GetSymbolBeforeCaret()
        {
            return Document.GetCharAt(ActiveTextAreaControl.TextArea.Caret.Offset-1);
        }
        /// <summary>
        /// Removes the same span GetWordBeforeCaret would return and gives back its start offset,
        /// which is where the caret ends up.
        /// </summary>
        private int deleteBeforeCaret()
        {
            int i = TextUtilities.FindPrevWordStart(Document, ActiveTextAreaControl.TextArea.Caret.Offset);
            Document.Remove(i, ActiveTextAreaControl.TextArea.Caret.Offset - i);
            return i;
        }

        /// <summary>
        /// Shows a signature popup when the word before the caret names a function known to the
        /// current provider. Every overload collected for that name is listed, and nothing is shown
        /// for unknown words.
        /// </summary>
        public void NeedShowFunctionParam()
        {
            string lastWord = this.GetWordBeforeCaret();
            FunctionInsightProvider insightProvider = intellisenseDataProvider.IsRegisteredFunction(lastWord);
            if (insightProvider != null)
            {
                ShowInsightWindow(insightProvider);
            }
        }

        
    }


    internal partial class PtlSyntaxKeywords : IKeyFilter
    {
        /// <summary>
        /// The dictionaries serve as static lookup sets; only their keys matter and all values are
        /// empty strings. They are filled once, in the static constructor.
        /// </summary>
        private static Dictionary<string, string> keyWordsDictionary;
        private static Dictionary<string, string> dataTypesDictionary;
        private static Dictionary<char, string> splitterDictionary;
        private bool busy;
        static PtlSyntaxKeywords()
        {
            keyWordsDictionary = new Dictionary<string, string>();
            keyWordsDictionary["else"] = "";
            keyWordsDictionary["if"] = "";
            keyWordsDictionary["switch"] = "";
            keyWordsDictionary["case"] = "";
            keyWordsDictionary["default"] = "";
            keyWordsDictionary["ref"] = "";
            keyWordsDictionary["do"] = "";
            keyWordsDictionary["while"] = "";
            keyWordsDictionary["break"] = "";
            keyWordsDictionary["continue"] = "";
            keyWordsDictionary["goto"] = "";
            keyWordsDictionary["return"] = "";
            keyWordsDictionary["entry"] = "";
            keyWordsDictionary["inc"] = "";
            keyWordsDictionary["dec"] = "";
            keyWordsDictionary["max"] = "";
            keyWordsDictionary["min"] = "";
            keyWordsDictionary["option"] = "";
            keyWordsDictionary["from"] = "";
            keyWordsDictionary["and"] = "";
            keyWordsDictionary["not"] = "";
            keyWordsDictionary["or"] = "";
            keyWordsDictionary["xor"] = "";
            keyWordsDictionary["div"] = "";
            keyWordsDictionary["mod"] = "";
            keyWordsDictionary["this"] = "";
            keyWordsDictionary["local"] = "";
            keyWordsDictionary["global"] = "";
            keyWordsDictionary["internal"] = "";
            keyWordsDictionary["external"] = "";
            keyWordsDictionary["imported"] = "";
            keyWordsDictionary["exported"] = "";
            keyWordsDictionary["input"] = "";
            keyWordsDictionary["begin"] = "";
            keyWordsDictionary["end"] = "";
            keyWordsDictionary["function"] = "";
            keyWordsDictionary["const"] = "";
            keyWordsDictionary["true"] = "";
            keyWordsDictionary["false"] = "";

            dataTypesDictionary = new Dictionary<string, string>();
            dataTypesDictionary["int"] = "";
            dataTypesDictionary["bool"] = "";
            dataTypesDictionary["double"] = "";
            dataTypesDictionary["string"] = "";
            dataTypesDictionary["void"] = "";
            dataTypesDictionary["datetime"] = "";
            dataTypesDictionary["color"] = "";
            dataTypesDictionary["char"] = "";

            
            // Characters treated as word separators, including space, newline, punctuation and
            // operators.
            splitterDictionary = new Dictionary<char, string>();
            splitterDictionary[' '] = "";
            splitterDictionary['\n'] = "";
            splitterDictionary[','] = "";
            splitterDictionary['.'] = "";
            splitterDictionary[':'] = "";
            splitterDictionary[';'] = "";
            splitterDictionary['['] = "";
            splitterDictionary[']'] = "";
            splitterDictionary['+'] = "";
            splitterDictionary['-'] = "";
            splitterDictionary['/'] = "";
            splitterDictionary['%'] = "";
            splitterDictionary['*'] = "";
            splitterDictionary['^'] = "";
            splitterDictionary['='] = "";
            splitterDictionary['~'] = "";
            splitterDictionary['!'] = "";
            splitterDictionary['|'] = "";
            splitterDictionary['#'] = "";
            splitterDictionary['<'] = "";
            splitterDictionary['>'] = "";
            splitterDictionary['{'] = "";
            splitterDictionary['}'] = "";
        }
    }
    /// <summary>
    /// Serves a fixed list of signature strings to the insight window, one entry per overload. The
    /// list starts on the first entry.
    /// </summary>
    public class FunctionInsightProvider : IInsightDataProvider
    {
        private List<string> data;
        public FunctionInsightProvider(List<string> data)
        {
            this.data = data;
        }
        /// <summary>
        /// Needs no setup, and both change callbacks below return false without reacting to caret
        /// moves or typing.
        /// </summary>
        public void SetupDataProvider(string fileName, TextArea textArea)
        {
        }

        public bool CaretOffsetChanged()
        {
            return false;
        }

        public bool CharTyped()
        {
            return false;
        }

        /// <summary>
        /// Indexes the list directly, so number must be less than InsightDataCount.
        /// </summary>
        public string GetInsightData(int number)
        {
            return data[number];
        }

        public int InsightDataCount
        {
            get
            {
                return data.Count;
            }
        }

        public int DefaultIndex
        {
            get
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Builds the completion list once, when constructed for a module. Every later request returns
    /// that same precomputed array.
    /// </summary>
    public class IntellisenseDataProvider : ICompletionDataProvider
    {
        private ImageList imageList;
        private ICompletionData[] completionData;
        private Dictionary<string, List<string>> functionNamesDict;

        public IntellisenseDataProvider(PTLCompilerServices.ProjectDescriptors.ProjectModule module)
        {
            // Image order defines the icon indexes used by CompletionItem: 0 function, 1 constant,
            // 2 keyword, 3 data type.
            imageList = new ImageList();
            imageList.Images.Add(Resources.getBmp("resources.main.function.gif"));
            imageList.Images.Add(Resources.getBmp("resources.main.constant.gif"));
            imageList.Images.Add(Resources.getBmp("resources.main.keyWord.gif"));
            imageList.Images.Add(Resources.getBmp("resources.main.dataType.gif"));

            functionNamesDict = new Dictionary<string, List<string>>();

            System.Collections.IEnumerable Descriptors = module.GetDescriptors(PTLCompilerServices.ProjectDescriptors.DescriptorSource.AllDescriptors);
            ArrayList completionList = new ArrayList();
            string[] strs;
            string descrType;

            foreach (PTLCompilerServices.Code.Descriptors.IDescriptor dscr in Descriptors)
            {
                // The descriptor's intellisense text is split on newline, semicolon and colon.
                // Only when there are more than four parts is the third part read as a type
                // marker. For example, "a;b;Hidden;c;d" yields five parts, and strs[2] is
                // "Hidden", so the descriptor is skipped.
                strs = dscr.IntelliSenseText.Split(new char[] { '\n', ';', ':' });

                descrType = strs.Length > 4 ? descrType = strs[2].Trim() : null;

                if (descrType == "Hidden")
                    continue;

                // Only functions and constants are added. Descriptors of any other type contribute
                // nothing.
                switch (dscr.DescriptorType)
                {
                    case (PTLCompilerServices.Code.Descriptors.DescriptorType.Function):
                        completionList.Add(new CompletionItem(dscr.Name, dscr.ToString(), 0));

                        // Overloads share a name, so each function's signature text is appended to
                        // a per-name list rather than replacing it. That list is what
                        // IsRegisteredFunction later wraps.
                        if (functionNamesDict.ContainsKey(dscr.Name))
                            functionNamesDict[dscr.Name].Add(dscr.ToString());
                        else
                        {
                            functionNamesDict[dscr.Name] = new List<string>();
                            functionNamesDict[dscr.Name].Add(dscr.ToString());
                        }
                        break;
                    case (PTLCompilerServices.Code.Descriptors.DescriptorType.Constant):
                        completionList.Add(new CompletionItem(dscr.Name, dscr.ToString(), 1));
                        break;
                }
            }

            // Keywords and data types come from the static tables and carry no description.
            strs = PtlSyntaxKeywords.GetKeywords();
            for (int i = 0; i < strs.Length; ++i)
                completionList.Add(new CompletionItem(strs[i], "", 2));

            strs = PtlSyntaxKeywords.GetDataTypes();
            for (int i = 0; i < strs.Length; ++i)
                completionList.Add(new CompletionItem(strs[i], "", 3));

            // Copies the untyped list into the array returned by GenerateCompletionData, in
            // insertion order: functions and constants, then keywords, then data types.
            completionData = new ICompletionData[completionList.Count];
            for (int i = 0; i < completionList.Count; ++i)
                completionData[i] = (ICompletionData)completionList[i];
        }
        /// <summary>
        /// Gives a fresh provider over the stored overload list for an exact, case-sensitive name
        /// match. Any other name yields null.
        /// </summary>
        public FunctionInsightProvider IsRegisteredFunction(string key)
        {
            if (functionNamesDict.ContainsKey(key))
                return new FunctionInsightProvider(functionNamesDict[key]);
            else
                return null;
        }

        public ImageList ImageList
        {
            get { return imageList; }
        }
        public string PreSelection
        {
            get { return null; }
        }
        public int DefaultIndex
        {
            get { return 0; }
        }
        /// <summary>
        /// Newline and both parentheses are insertion keys for the completion window. Every other
        /// character is a normal key.
        /// </summary>
        public CompletionDataProviderKeyResult ProcessKey(char ch)
        {
            if (ch == '\n' || ch == '(' || ch == ')')
                return CompletionDataProviderKeyResult.InsertionKey;
            return CompletionDataProviderKeyResult.NormalKey;
        }

        /// <summary>
        /// Inserts the chosen text at the offset, followed by the triggering key unless that key is
        /// '\0'. The caret is then moved past the inserted text. For example, "foo" at offset 10
        /// with key '(' inserts "foo(" and puts the caret at offset 14.
        /// </summary>
        public bool InsertAction(ICompletionData data, TextArea textArea, int insertionOffset, char key)
        {
            if (key == '\0')
            {
                textArea.Document.Insert(insertionOffset, data.Text);
            }
            else
            {
                textArea.Document.Insert(insertionOffset, data.Text + key);
            }

            int newOffset = insertionOffset + data.Text.Length + (key == '\0' ? 0 : 1);
            System.Drawing.Point pos = textArea.Document.OffsetToPosition(newOffset);
            textArea.Caret.Position = pos;
            return true;
        }
        /// <summary>
        /// Ignores the file, text area and typed character, and always returns the array built in
        /// the constructor.
        /// </summary>
        public ICompletionData[] GenerateCompletionData(string fileName, TextArea textArea, char charTyped)
        {
            return completionData;
        }
    }
    /// <summary>
    /// Immutable completion entry. Its image index selects one of the four icons loaded by
    /// IntellisenseDataProvider.
    /// </summary>
    class CompletionItem : ICompletionData, IComparable
    {
        string text = String.Empty;
        string      description = String.Empty;
        int         imageIndex;

        public CompletionItem(string text, string description, int imageIndex)
        {
            this.text        = text;
            this.description = description;
            this.imageIndex  = imageIndex;
        }

        public string Text
        {
            get
            {
                return text;
            }
            // Assignments are silently ignored, so the text stays as it was given to the
            // constructor.
            set
            {
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public int ImageIndex
        {
            get
            {
                return imageIndex;
            }
        }

        public double Priority
        {
            get
            {
                return 0d;
            }
        }

        /// <summary>
        /// Returns true without editing the document. Insertion is done by
        /// IntellisenseDataProvider.InsertAction.
        /// </summary>
        public bool InsertAction(TextArea textArea, char ch)
        {
            return true;
        }

        /// <summary>
        /// Orders items by ordinal comparison of lower-cased text, so "Max" and "max" compare
        /// equal. Any other object compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is CompletionItem)
                return String.CompareOrdinal(text.ToLower(), ((CompletionItem)obj).text.ToLower());
            return 0;
        }
    }
}
