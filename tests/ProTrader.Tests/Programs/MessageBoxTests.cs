using System.Linq;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Programs
{
    public class MessageBoxTests
    {
        /// <summary>A server error in a response opens the programs' own message box (its images are placeholders).</summary>
        [Fact]
        public void ServerErrorOpensTheMessageBox()
        {
            Assert.Equal("Order rejected", Utils.ProcessResponceCallback("<error code=\"5\">Order rejected</error>"));
            AdvancedMessageBox box = Application.OpenForms.OfType<AdvancedMessageBox>().Single();
            Assert.True(box.Visible);
            box.Close();
        }

        /// <summary>An error whose code is not a number is shown the same way.</summary>
        [Fact]
        public void ServerErrorWithATextCodeOpensTheMessageBox()
        {
            Assert.Equal("Order rejected", Utils.ProcessResponceCallback("<error code=\"E5\">Order rejected</error>"));
            AdvancedMessageBox box = Application.OpenForms.OfType<AdvancedMessageBox>().Single();
            Assert.True(box.Visible);
            box.Close();
        }
    }
}
