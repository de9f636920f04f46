using System;
using System.Collections.Generic;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// The key filter half of PtlSyntaxKeywords: opens the completion list on the first letter of
    /// a word, the signature hint on '(' after a known function, closes the hint on ')'.
    /// </summary>
    internal partial class PtlSyntaxKeywords
    {
        public static string[] GetKeywords()
        {
            return new List<string>(keyWordsDictionary.Keys).ToArray();
        }

        public static string[] GetDataTypes()
        {
            return new List<string>(dataTypesDictionary.Keys).ToArray();
        }

        /// <summary>
        /// Called before the typed character goes into the text. Returns true when the key led to
        /// a completion or hint window being opened or closed.
        /// </summary>
        public bool ProcessKeyPress(PTLEditorControl textBox, char c)
        {
            if (busy || textBox == null || textBox.intellisenseDataProvider == null)
                return false;
            busy = true;
            try
            {
                if (c == '(')
                {
                    textBox.NeedShowFunctionParam();
                    return true;
                }
                if (c == ')' || c == ';')
                {
                    textBox.CloseInsight();
                    return c == ')';
                }
                if (char.IsLetter(c) || c == '_')
                {
                    // Only the first letter of a word opens the list: the character before the
                    // caret must be the start of the text or a word splitter.
                    int offset = textBox.ActiveTextAreaControl.TextArea.Caret.Offset;
                    if (offset == 0 || IsSplitter(textBox.Document.GetCharAt(offset - 1)))
                    {
                        textBox.ShowCompletionWindow(c);
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                busy = false;
            }
        }

        private static bool IsSplitter(char c)
        {
            return splitterDictionary.ContainsKey(c) || c == '\t' || c == '\r' || c == '(' || c == ')';
        }
    }
}
