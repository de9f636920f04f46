/*
 * Declares a lock callback and an order-parameter contract with decimal amount bounds, where
 * decimal places and increment are write-only, plus external route and account strings.
 */
using System;

using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.gui.element
{
	public delegate void LockControlsHandler( bool lockControl );

	public interface IOrderParam
	{
		string FExternalRoute { get; set; }
		string FExternalAccount { get; set; }
		int AmountDecimalPlaces { set; }
		decimal AmountInc { set; }
		decimal AmountMin { get; set; }
		decimal Amount { get; set; }
		decimal AmountMax { get; set; }
		void SetInstrument( IInstrument instr );
		void ExternalUse();
		event EventHandler AmountChanged;
		event LockControlsHandler LockControls;
	}
}
