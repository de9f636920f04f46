using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.builder.panels
{
    /// <summary>
    /// The results half of the find results panel: one line per hit (file, line number and the
    /// text of that line); a double-click on a line selects its hit in its editor.
    /// A FindResult holds the hit's text offset in Line and the length of the searched text in
    /// Length (as Builder.CreateFindResult fills it).
    /// </summary>
    partial class FindResultsPanel
    {
        internal void ShowResults(List<FindResult> results, string what)
        {
            items = results;
            rtb.Clear();
            rtb.AppendText("Find all \"" + what + "\"" + Environment.NewLine);
            foreach (FindResult result in results)
            {
                string location = result.Panel != null ? result.Panel.VisName : "";
                string lineText = "";
                int lineNumber = 0;
                if (result.Panel != null && result.Panel.GetEditor() != null)
                {
                    Editor editor = result.Panel.GetEditor();
                    lineText = editor.GetLine(result.Line).Trim();
                    string text = editor.GetText();
                    for (int i = 0; i < result.Line && i < text.Length; i++)
                        if (text[i] == '\n')
                            lineNumber++;
                    lineNumber++;
                }
                rtb.AppendText("  " + location + "(" + lineNumber + "): " + lineText + Environment.NewLine);
            }
            rtb.AppendText(results.Count + " matches" + Environment.NewLine);
        }

        private void findResults_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (items == null)
                return;
            // The first line is the title, so hit i is on text line i + 1.
            int index = rtb.GetLineFromCharIndex(rtb.GetCharIndexFromPosition(e.Location)) - 1;
            if (index < 0 || index >= items.Count)
                return;
            FindResult result = items[index];
            if (result.Panel == null || result.Panel.GetEditor() == null)
                return;
            result.Panel.ActivatePanel();
            result.Panel.GetEditor().SelectOffsetRange(result.Line, result.Length);
        }
    }
}
