/*
 * Five contract kinds, implicitly numbered Single = 0 through Hedge = 4.
 */
using System;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.panels
{
	public enum ContractType {Single, Straddle, Strangle, RiskReversal, Hedge}
}
