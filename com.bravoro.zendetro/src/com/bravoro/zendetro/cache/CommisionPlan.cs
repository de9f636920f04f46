using System;
using System.Collections;
using System.Globalization;


namespace com.bravoro.zendetro.cache
{
	public class CommisionPlan
	{
		private int id = 0;
		private System.String name = "";
		/// <summary>
		/// The raw feed is kept in a static, so every instance shares the most recent value.
		/// </summary>
		private static System.String commissions = "";
		private static NumberFormatInfo numberFormat;

		private Hashtable commisionLevelsById = new Hashtable();
		private Hashtable commisionLevelsByInstrTypeId = new Hashtable();

		public static System.String Commissions
		{
			set
			{
				commissions = value;

				// Format: plans separated by ';', fields by '&': id, name, then levels separated
				// by '+'. A level holds instrument type id, type, open buy, open sell, close buy,
				// close sell, min, max and an optional free amount.
				String[] plans = commissions.Split(';');
				int planId = 0;
				
				foreach (string plan in plans)
				{
					String[] parts = plan.Split('&');
					try
					{
						CommisionPlan commPlan = new CommisionPlan();
						// Plans whose id is not an integer are skipped; any other failure drops
						// the plan without any sign.
						if (!Int32.TryParse(parts[0], out planId))
							continue;

						commPlan.setId(planId);
						commPlan.setName(parts[1]);

						for (int j = 2; j < parts.Length; j++)
						{
							String[] commSplit = parts[j].Split('+');

							try
							{
								CommisionLevel commLevel = new CommisionLevel();

								// planId is used again here for the instrument type id; the plan
								// id was already stored.
								if ( !Int32.TryParse( commSplit[0], out planId) ) 
									continue;								

								commLevel.setInstrTypeId(planId);
								// The feed gives a level no id of its own; its instrument type is its key in the plan.
								commLevel.setId(planId);

								// A bad or missing field from here through the max drops only this
								// level.
								int type = Int32.Parse(commSplit[1]);
								commLevel.setType(type);
								commLevel.setOpenBuy((float)System.Convert.ToDouble(commSplit[2], numberFormat));
								commLevel.setOpenSell((float)System.Convert.ToDouble(commSplit[3], numberFormat));
								commLevel.setCloseBuy((float)System.Convert.ToDouble(commSplit[4], numberFormat));
								commLevel.setCloseSell((float)System.Convert.ToDouble(commSplit[5], numberFormat));
								commLevel.setMinOrd((float)System.Convert.ToDouble(commSplit[6], numberFormat));
								commLevel.setMaxOrd((float)System.Convert.ToDouble(commSplit[7], numberFormat));

								// The free amount is optional; when it is missing or bad, the
								// level keeps -1, which means no free amount.
								try 
								{
									commLevel.setFreeCommAmount((float)System.Convert.ToDouble(commSplit[8], numberFormat));
								} 
								catch (Exception) 
								{
								}

								commPlan.addCommisionLevel(commLevel);
							}
							catch (Exception)
							{
							}
						}

						// New plans are added and plans with the same id are replaced, but plans
						// missing from the feed stay in the table.
						CommisionPlans[commPlan.getId()] = commPlan;
					}
					catch (Exception)
					{
					}

				}
			}
		}

		public static Hashtable CommisionPlans = new Hashtable();

		/// <summary>
		/// A fixed '.' decimal separator and no grouping mean feed numbers parse the same way in
		/// every culture, e.g. "0.25" is a quarter.
		/// </summary>
		static CommisionPlan()
		{
			numberFormat = new NumberFormatInfo();
			numberFormat.NumberDecimalSeparator = ".";
			numberFormat.NumberDecimalDigits = 5;
			numberFormat.NumberGroupSeparator = "";
			numberFormat.NumberGroupSizes = new int[] { 3 };
		}

		public CommisionPlan()
		{
		}

		/// <summary>
		/// Returns the id of the commission plan.
		/// </summary>
		public int getId()
		{
			return id;
		}

		/// <summary>
		/// Sets the id of the commission plan.
		/// </summary>
		public void setId(int id)
		{
			this.id = id;
		}

		/// <summary>
		/// Returns the name of the commission plan.
		/// </summary>
		public System.String getName()
		{
			return name;
		}

		/// <summary>
		/// Sets the name of the commission plan.
		/// </summary>
		public void setName(System.String name)
		{
			this.name = name;
		}

		/// <summary>
		/// Adds a new commision level to the commission plan.
		/// </summary>
		public void addCommisionLevel(CommisionLevel commLevel)
		{
			// Levels are keyed by id and by instrument type; the parser gives a level its
			// instrument type id as its id.
			this.commisionLevelsById[commLevel.getId()] = commLevel;
			this.commisionLevelsByInstrTypeId[commLevel.getInstrTypeId()] = commLevel;
		}

		/// <summary>
		/// Gets a commision level by a given id if exist
		/// </summary>
		public CommisionLevel getCommisionLevelById(int id)
		{
			return (CommisionLevel) this.commisionLevelsById[id];
		}

		/// <summary>
		/// Gets a commision level by a given instrument type id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public CommisionLevel getCommisionLevelByInstrTypeId(int id)
		{
			return (CommisionLevel) this.commisionLevelsByInstrTypeId[id];
		}

		/// <summary>
		/// Gets a collection with all commission levels.
		/// </summary>
		public ICollection getAllCommissionLevels()
		{
			return this.commisionLevelsById.Values;
		}

		/// <summary>
		/// Removes a commision level from thecommission plan by a given id.
		/// Returns the removed commission level or null if the commission
		/// level with the given id did not exist in the commission plan.
		/// </summary>
		public CommisionLevel removeCommisionLevel(int commLevelID)
		{
			// Both tables are cleared through the instrument type of the level found by id.
			CommisionLevel val = (CommisionLevel) this.commisionLevelsById[commLevelID];
			if (val != null)
			{
				this.commisionLevelsByInstrTypeId.Remove(val.getInstrTypeId());
				this.commisionLevelsById.Remove(commLevelID);
			}
			return val;
		}

		/// <summary>
		/// Removes a commision level from the commission plan.
		/// Returns the removed commission level or null if the given commission level do not exist in the commission plan.
		/// </summary>
		public CommisionLevel removeCommisionLevel(CommisionLevel commLevel)
		{
			return removeCommisionLevel(commLevel.getId());
		}
	}

	/// <summary>
	/// The commission level is the value on the brokerage agreement that
	/// customer subscribe.
	/// </summary>
	public class CommisionLevel
	{
		/// <summary>
		/// The commission is per lot.
		/// </summary>
		///
		public const int COMMISSION_PERLOT = 0;
		/// <summary>
		/// The commission is per order.
		/// </summary>
		///
		public const int COMMISSION_PERORDER = 1;
		/// <summary>
		/// The commission is percentage of the trade amount.
		/// </summary>
		///
		public const int COMMISSION_PERCENT_OF_TRADE = 2;

		private int id;
		private int planId = -1;
		private int instrTypeId = -1;
		private int instrumentid = 0;
		private System.String comment = "";

		// Commission can be per lot, percent of trade amount or per order.
		private int type;

		// Different sides of the trade (buy/sell) and open/close commisions.
		private float openBuy;
		private float openSell;
		private float closeBuy;
		private float closeSell;

		// Минимум за поръчка
		private float minOrd;

		// Максимум за поръчка
		private float maxOrd;

		private float freeCommAmount = -1;

		public CommisionLevel()
		{
		}

		/// <summary>
		/// Returns the amount of the commission if customer close an existing
		/// position(if it depends on the commission level).
		/// </summary>
		public float getCloseBuy()
		{
			return closeBuy;
		}

		/// <summary>
		/// Sets the amount of close buy commission.
		/// </summary>
		/// <seealso cref="#getCloseBuy() ">
		/// </seealso>
		public void setCloseBuy(float closeBuy)
		{
			this.closeBuy = closeBuy;
		}

		/// <summary>
		/// Returns the amount of the commission if customer close an existing
		/// position(if it depends on the commission level).
		/// </summary>
		public float getCloseSell()
		{
			return closeSell;
		}

		/// <summary>
		/// Sets the amount of close sell commission.
		/// </summary>
		/// <seealso cref="#getCloseSell() ">
		/// </seealso>
		public void setCloseSell(float closeSell)
		{
			this.closeSell = closeSell;
		}

		/// <summary>
		/// Returns an additional comment on the commission level.
		/// </summary>
		public System.String getComment()
		{
			return comment;
		}

		/// <summary>
		/// Sets the comment.
		/// </summary>
		/// <seealso cref="#getComment()">
		/// </seealso>
		public void setComment(System.String comment)
		{
			this.comment = comment;
		}

		/// <summary>
		/// Returns the id of the commission level.
		/// </summary>
		/// <returns>
		/// Returns the id of the commission level.
		/// </returns>
		public int getId()
		{
			return id;
		}

		/// <summary>
		/// Sets the id of the commission level.
		/// </summary>
		/// <param name="id">
		/// The id to set.
		/// </param>
		/// <seealso cref="#getId()">
		/// </seealso>
		public void setId(int id)
		{
			this.id = id;
		}

		/// <summary>
		/// Returns an id of the instrument type(stocks, warrants, currency...)
		/// to which the current commission policy applies, except if
		/// another id is specified.
		/// </summary>
		/// <returns>
		/// the instrument type id.
		/// </returns>
		public int getInstrTypeId()
		{
			return instrTypeId;
		}

		/// <summary>
		/// Calculates the commission for a given parameters.
		/// </summary>
		public float calculateCommision(bool isBuy, bool isOpen, float amount, float price, int lotSize)
		{
			// Types other than the three constants leave zero before the limits are applied.
			float commisionSize = 0f;

			if (getType() == CommisionLevel.COMMISSION_PERLOT)
			{
				if (isOpen)
				{
					if (isBuy)
						commisionSize = getOpenBuy() * amount;
					else
						commisionSize = getOpenSell() * amount;
				}
				else
				{
					if (isBuy)
						commisionSize = getCloseBuy() * amount;
					else
						commisionSize = getCloseSell() * amount;
				}
			}
			else if (getType() == CommisionLevel.COMMISSION_PERORDER)
			{
				if (isOpen)
				{
					if (isBuy)
						commisionSize = getOpenBuy();
					else
						commisionSize = getOpenSell();
				}
				else
				{
					if (isBuy)
						commisionSize = getCloseBuy();
					else
						commisionSize = getCloseSell();
				}
			}
			else if (getType() == CommisionLevel.COMMISSION_PERCENT_OF_TRADE)
			{
				if (isOpen)
				{
					if (isBuy)
						commisionSize = (float) (getOpenBuy() * (amount*lotSize*price)/100);
					else
						commisionSize = (float) (getOpenSell() * (amount*lotSize*price)/100);
				}
				else
				{
					if (isBuy)
						commisionSize = (float) (getCloseBuy() * (amount*lotSize*price)/100);
					else
						commisionSize = (float) (getCloseSell() * (amount*lotSize*price)/100);
				}
			}

			// A zero or negative min or max means no limit; the min is applied first, so the max
			// wins when min exceeds max.
			if (getMinOrd() > 0)
			{
				if (commisionSize < getMinOrd())
					commisionSize = getMinOrd();
			}

			if (getMaxOrd() > 0)
			{
				if (commisionSize > getMaxOrd())
					commisionSize = getMaxOrd();
			}
            
			// The commission becomes zero when the free amount is greater than -0.9999 and below
			// amount; the default of -1 leaves the commission as calculated.
			if ((getFreeCommAmount() + 1) > 0.0001 && getFreeCommAmount() < amount)
				commisionSize = 0;

			return commisionSize;
		}

		/// <summary>
		/// Sets the instrTypeId.
		/// </summary>
		/// <param name="instrTypeId"> The instrTypeId to set.
		/// </param>
		/// <seealso cref="#getInstrTypeId()">
		/// </seealso>
		public void setInstrTypeId(int instrTypeId)
		{
			this.instrTypeId = instrTypeId;
		}

		/// <summary>
		/// Returns max commission value outside of a given
		/// trade amount.
		/// </summary>
		/// <returns>
		/// Returns the Max.
		/// </returns>
		public float getMaxOrd()
		{
			return maxOrd;
		}

		/// <summary>
		/// Sets the maxOrd.
		/// </summary>
		/// <param name="maxOrd">
		/// The Max to set.
		/// </param>
		/// <seealso cref="#getMaxOrd()">
		/// </seealso>
		public void setMaxOrd(float maxOrd)
		{
			this.maxOrd = maxOrd;
		}

		/// <summary>
		/// Returns free commission amount.
		/// </summary>
		/// <returns>
		/// Returns the freeCommAmount.
		/// </returns>
		public float getFreeCommAmount()
		{
			return freeCommAmount;
		}

		/// <summary>
		/// Sets the freeCommAmount.
		/// </summary>
		/// <param name="freeCommAmount">
		/// The freeCommAmount to set.
		/// </param>
		/// <seealso cref="#getFreeCommAmount()">
		/// </seealso>
		public void setFreeCommAmount(float freeCommAmount)
		{
			this.freeCommAmount = freeCommAmount;
		}


		/// <summary>
		/// Returns min commission value outside of a given trade amount.
		/// </summary>
		/// <returns> 
		/// Returns the minOrd.
		/// </returns>
		public float getMinOrd()
		{
			return minOrd;
		}

		/// <summary>
		/// Sets the minOrd.
		/// </summary>
		/// <param name="minOrd">
		/// The minOrd to set.
		/// </param>
		/// <seealso cref="#getMinOrd()">
		/// </seealso>
		public void setMinOrd(float minOrd)
		{
			this.minOrd = minOrd;
		}

		/// <summary>
		/// Returns the amount of the commission if customer open new position(if
		/// it depends on the commission level).
		/// </summary>
		public float getOpenBuy()
		{
			return openBuy;
		}

		/// <summary>
		/// Sets the amount of open buy commission.
		/// </summary>
		/// <seealso cref="#getOpenBuy() ">
		/// </seealso>
		public void setOpenBuy(float openBuy)
		{
			this.openBuy = openBuy;
		}

		/// <summary>
		/// Returns the amount of the commission if customer open a new position(if
		/// it depends on the commission level).
		/// </summary>
		public float getOpenSell()
		{
			return openSell;
		}

		/// <summary>
		/// Sets the amount of open sell commission.
		/// </summary>
		/// <seealso cref="#getOpenSell() ">
		/// </seealso>
		public void setOpenSell(float openSell)
		{
			this.openSell = openSell;
		}

		/// <summary>
		/// Returns the id of the commission plan.
		/// </summary>
		/// <returns>
		/// Returns the id of the commission plan.
		/// </returns>
		public int getPlanId()
		{
			return planId;
		}

		/// <summary>
		/// Sets the planId.
		/// </summary>
		/// <param name="planId">
		/// The planId to set.
		/// </param>
		/// <seealso cref="#getPlanId()">
		/// </seealso>
		public void setPlanId(int planId)
		{
			this.planId = planId;
		}

		/// <summary>
		/// Returns the type of the commission.
		/// </summary>
		public int getType()
		{
			return type;
		}

		public System.String getTypeStr()
		{
			if (type == COMMISSION_PERLOT)
				return "commission.perlot";
			else if (type == COMMISSION_PERORDER)
				return "commission.perorder";
			else if (type == COMMISSION_PERCENT_OF_TRADE)
				return "commission.percent_of_trade";

			// Unknown types are returned as their number in text form.
			return type + "";
		}

		/// <summary>
		/// Sets the type of the commission.
		/// </summary>
		public void setType(int type)
		{
			this.type = type;
		}

		/// <summary>
		/// Retruens the instrument id.
		/// </summary>
		public int getInstrumentid()
		{
			return instrumentid;
		}

		/// <summary>
		/// Sets the instrumentid.
		/// </summary>
		/// <param name="instrumentid">
		/// The new instrumentid
		/// </param>
		/// <seealso cref="#getInstrumentid()">
		/// </seealso>
		public void setInstrumentid(int instrumentid)
		{
			this.instrumentid = instrumentid;
		}

		
	}
}
