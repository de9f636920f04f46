/*
 * Contract for objects that refresh their displayed text from the Resources object passed to
 * Localize.
 */
using System.Windows.Forms;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;

using PTLCompilerServices;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;



namespace VELBEREL.Lokalizator
{
    public interface ILocalizible
    {
        void Localize(Resources localizator);
    }
}
