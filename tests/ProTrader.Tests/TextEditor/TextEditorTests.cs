using System.Drawing;
using System.IO;
using System.Text;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;
using Xunit;

namespace ProTrader.Tests.TextEditor
{
    public class TextEditorTests
    {
        [Fact]
        public void ScriptIsEditedCommentedUndoneAndSaved()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "int a = 1;\r\na = a + 1;\r\n");
            using (TextEditorControl editor = new TextEditorControl())
            {
                editor.LoadFile(file, true, true);
                TextArea area = editor.ActiveTextAreaControl.TextArea;
                area.Caret.Position = new Point(10, 0);
                area.InsertString(" b");
                area.SelectionManager.SetSelection(new Point(0, 1), new Point(10, 1));
                new ToggleComment().Execute(area);
                Assert.Equal("int a = 1; b\r\n//a = a + 1;\r\n", editor.Document.TextContent);
                new Undo().Execute(area);
                Assert.Equal("int a = 1; b\r\na = a + 1;\r\n", editor.Text);
                Assert.Equal(new Point(2, 1), editor.Document.OffsetToPosition(16));
                editor.SaveFile(file);
            }
            Assert.Equal(Encoding.ASCII.GetBytes("int a = 1; b\r\na = a + 1;\r\n"), File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void MarkerFollowsItsLineAndGoesWithIt()
        {
            using (TextEditorControl editor = new TextEditorControl())
            {
                editor.Text = "x = 1;\r\ny = 2;\r\nz = 3;";
                IDocument document = editor.Document;
                LineSegment line = document.LineSegmentCollection[1];
                TextMarker marker = new TextMarker(line.Offset, line.Length, TextMarkerType.SolidBlock, Color.Brown);
                document.MarkerStrategy.AddMarker(marker);
                document.Insert(0, "// top\r\n");
                Assert.Equal("y = 2;", document.GetText(marker.Offset, marker.Length));
                document.MarkerStrategy.RemoveMarker(marker);
                Assert.Empty(document.MarkerStrategy.TextMarker);

                document.MarkerStrategy.AddMarker(marker);
                document.Remove(marker.Offset, marker.Length + 2);
                Assert.Empty(document.MarkerStrategy.TextMarker);
            }
        }
    }
}
