using System;
using RemotingObjects;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// The remote instrument behind a row of the remote prices table, its current formula, the
	/// time of its last price and the row's recalculation flag.
	/// </summary>
	partial class InstrumentTableItem
	{
		private bool m_recalc = false;

		public RemotingObjects.Instrument getRow()
		{
			return m_instrument;
		}

		/// <summary>The instrument's current formula (Formulas[CurrentFormula]), or null.</summary>
		private static InstrumentFormula GetFormula(RemotingObjects.Instrument instrument)
		{
			if (instrument == null || instrument.Formulas == null)
				return null;
			int i = instrument.CurrentFormula;
			return (i >= 0 && i < instrument.Formulas.Length) ? instrument.Formulas[i] : null;
		}

		public InstrumentFormula getFormula(RemotingObjects.Instrument instrument)
		{
			return GetFormula(instrument);
		}

		/// <summary>Time of the last price update, shown in the time column ("hh:mm:ss").</summary>
		public void setLastTime(string time)
		{
			m_time = time;
		}

		/// <summary>Whether the row takes part in a recalculation.</summary>
		public void setRecalc(bool recalc)
		{
			m_recalc = recalc;
		}

		public bool getRecalc()
		{
			return m_recalc;
		}
	}
}
