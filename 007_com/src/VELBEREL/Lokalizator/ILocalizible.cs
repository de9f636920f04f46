using System.Windows.Forms;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.utils;

using PTLCompilerServices;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;

using com.bravoro.zendetro.controls.fxtrader.screen.widgets;
using com.bravoro.zendetro.controls.fxtrader.screen.widgets.grid;


namespace VELBEREL.Lokalizator
{
    /// <summary>
    /// Localizes an object from the given resources instance.
    /// </summary>
    public interface ILocalizible
    {
        void Localize(Resources localizator);
    }
}
