using System.Reflection.Emit;
using System.Windows.Forms;
using PTLRuntime.Shared;

namespace App.StackErrors
{
    class EmptyHolder
    {
        /// <summary>
        /// Holds no state; this constructor does nothing.
        /// </summary>
        public EmptyHolder()
        {
        }
    }
}
