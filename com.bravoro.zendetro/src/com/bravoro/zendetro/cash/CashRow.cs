/*
 * CashRow exposes one column of a CashItem's history as a read-only vector of doubles, so code
 * that consumes IDoubleVector can read open times, prices or volumes by index. The column is fixed
 * at construction by whatRow (0 open time, 1 open, 2 close, 3 high, 4 low, 5 volume, 6 close
 * again), and a history mode chooses which quote side supplies the prices. Each indexer read goes
 * straight to the CashItem, branching first on whether its Period is 0 and then on the mode and
 * column. Nothing is cached, so values follow the CashItem as it changes. Writes through the
 * indexer always throw.
 */
using System;


namespace com.bravoro.zendetro.cash
{
	public class CashRow : IDoubleVector
	{
		/// <summary>
		/// Source series for every read, including Length, so a null here surfaces as a
		/// NullReferenceException on first access.
		/// </summary>
		private CashItem cashItem;
		
		/// <summary>
		/// Starts as the bid mode, but the constructor always overwrites it with its historyType
		/// argument.
		/// </summary>
		private int historyMode = CashHistoryModes.HISTORY_MODE_BID;
		public int HistoryType {
			get { return this.historyMode; }
		}

		/// <summary>
		/// Column selector read by the indexer; a value outside 0 to 6 matches no case, and every
		/// read then returns 0.
		/// </summary>
		private int whatRow;

		
		/// <summary>
		/// Lock object handed out through AccessSync; this class never locks on it, so callers
		/// sharing a CashRow across threads must take it themselves.
		/// </summary>
		private object syncRoot = new object();
		public  object AccessSync {
			get { return this.syncRoot; }
		}
		
		
		/// <summary>
		/// Reports the CashItem's current count rather than a stored size, so it grows as the item
		/// gains entries.
		/// </summary>
		public int Length {
			get { return this.cashItem.Count; }
		}

		/// <summary>
		/// The result starts at 0 and is replaced only by a matching case, so an unknown column, or
		/// an unknown mode in the bar branch, yields 0 rather than an error.
		/// </summary>
		public double this[int index] {
			get { 
				double rslt = 0;

				// for spot rate (no period)
				if ( this.cashItem.Period == 0 ) {
					// With Period 0 only Close values are read: in last mode every price column
					// returns the close last price, and volume comes from the last-price volume.
					switch (this.historyMode) {
					case CashHistoryModes.HISTORY_MODE_LAST: 
						switch ( this.whatRow ) {
							case 0: // open time
								// Open time is converted to double to fit the vector's element
								// type; column 0 does this in every branch.
								rslt = (double)this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = this.cashItem[index, PriceType.Close, FieldType.LastPrice];
								break;                  
                
							case 2:     // CLOSE       
								rslt = this.cashItem[index, PriceType.Close, FieldType.LastPrice];
								break;
                     
							case 3:     // HIGH   
								rslt = this.cashItem[index, PriceType.Close, FieldType.LastPrice];
								break;
                     
							case 4:     // LOW        
								rslt = this.cashItem[index, PriceType.Close, FieldType.LastPrice];
								break;
                     
							case 5:     // volume 
								rslt = this.cashItem.GetVolume(index, FieldType.LastPrice);
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE LAST
								rslt = this.cashItem[index, PriceType.Close, FieldType.LastPrice];
								break;
						}
						break;
					// Every mode other than last lands here when Period is 0, including ask and
					// the average modes: open and high read the close ask; close, low and column 6
					// read the close bid; volume is always 0.
					default:
						switch ( this.whatRow ) {
							case 0: // open time
								rslt = (double)this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = this.cashItem[index, PriceType.Close, FieldType.Ask];
								break;                  
                
							case 2:     // CLOSE       
								rslt = this.cashItem[index, PriceType.Close, FieldType.Bid];
								break;
                     
							case 3:     // HIGH   
								rslt = this.cashItem[index, PriceType.Close, FieldType.Ask];
								break;
                     
							case 4:     // LOW        
								rslt = this.cashItem[index, PriceType.Close, FieldType.Bid];
								break;
                     
							case 5:     // volume 
								rslt = 0;
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE Bid
								rslt = this.cashItem[index, PriceType.Close, FieldType.Bid];
								break;
						}
						break;
					}
				} else { // for bars
					// For bars each mode picks a quote side for the open, high, low and close
					// fields, and volume is read from the last-price volume in every mode; a mode
					// not listed below leaves the result at 0.
					switch (this.historyMode) {
					case CashHistoryModes.HISTORY_MODE_LAST:
						switch ( this.whatRow ) {
							case 0: // open time
								rslt = (double)this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = this.cashItem[ index, PriceType.Open, FieldType.LastPrice ];
								break;                  
                
							case 2:     // CLOSE       
								rslt = this.cashItem[ index, PriceType.Close, FieldType.LastPrice ];
								break;
                     
							case 3:     // HIGH   
								rslt = this.cashItem[ index, PriceType.High, FieldType.LastPrice ];
								break;
                     
							case 4:     // LOW        
								rslt = this.cashItem[ index, PriceType.Low, FieldType.LastPrice ];
								break;
                     
							case 5:     // volume 
								rslt = this.cashItem.GetVolume(index, FieldType.LastPrice);
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE LAST
								rslt = this.cashItem[ index, PriceType.Close, FieldType.LastPrice ];
								break;
						}
						break;

					case CashHistoryModes.HISTORY_MODE_BID: // hmTrueBid
						switch (this.whatRow) {
							case 0: // open time
								rslt = (double)this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = this.cashItem[ index, PriceType.Open, FieldType.Bid ];
								break;                  
                
							case 2:     // CLOSE       
								rslt = this.cashItem[ index, PriceType.Close, FieldType.Bid ];
								break;
                     
							case 3:     // HIGH   
								rslt = this.cashItem[ index, PriceType.High, FieldType.Bid ];
								break;
                     
							case 4:     // LOW        
								rslt = this.cashItem[ index, PriceType.Low, FieldType.Bid ];
								break;
                     
							case 5:     // volume 
								rslt = this.cashItem.GetVolume(index, FieldType.LastPrice);
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE Bid
								rslt = this.cashItem[ index, PriceType.Close, FieldType.Bid ];
								break;
						}
						break;
					case CashHistoryModes.HISTORY_MODE_ASK: // hmTrueOffer     
						switch (this.whatRow) {
							case 0:
								rslt = (double) this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = this.cashItem[ index, PriceType.Open, FieldType.Ask ];
								break;                  
                
							case 2:     // CLOSE       
								rslt = this.cashItem[ index, PriceType.Close, FieldType.Ask ];
								break;
                     
							case 3:     // HIGH   
								rslt = this.cashItem[ index, PriceType.High, FieldType.Ask ];
								break;
                     
							case 4:     // LOW        
								rslt = this.cashItem[ index, PriceType.Low, FieldType.Ask ];
								break;
                     
							case 5:     // volume 
								rslt = this.cashItem.GetVolume(index, FieldType.LastPrice);
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE ASK
								rslt = this.cashItem[ index, PriceType.Close, FieldType.Ask ];
								break;
						}
						break;
					// Each price column is the midpoint of ask and bid for the same field; for
					// example, ask 1.2010 and bid 1.2000 give 1.2005.
					case CashHistoryModes.HISTORY_MODE_BIDASK_AVERAGE: // HMBIDASKAverage
						switch ( this.whatRow ) {
							case 0: // open time
								rslt = ( double ) this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = ( this.cashItem[ index, PriceType.Open, FieldType.Ask ] + this.cashItem[ index, PriceType.Open, FieldType.Bid ] ) / 2;
								break;                  
                
							case 2:     // CLOSE       
								rslt = ( this.cashItem[ index, PriceType.Close, FieldType.Ask ] + this.cashItem[ index, PriceType.Close, FieldType.Bid ] ) / 2;
								break;
                     
							case 3:     // HIGH   
								rslt = ( this.cashItem[ index, PriceType.High, FieldType.Ask ] + this.cashItem[ index, PriceType.High, FieldType.Bid ] ) / 2;
								break;
                     
							case 4:     // LOW        
								rslt = ( this.cashItem[ index, PriceType.Low, FieldType.Ask ] + this.cashItem[ index, PriceType.Low, FieldType.Bid ] ) / 2;
								break;
                     
							case 5:     // volume 
								rslt = this.cashItem.GetVolume(index, FieldType.LastPrice);
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE AVERAGE
								rslt = ( this.cashItem[ index, PriceType.Close, FieldType.Ask ] + this.cashItem[ index, PriceType.Close, FieldType.Bid ] ) / 2;
								break;
						}
						break;
					// Open and close come from the bid side, while high and low take the widest
					// range across both sides.
					case CashHistoryModes.HISTORY_MODE_ASKBID_HIGHLOW: // HMASKBIDHighLow
						switch ( this.whatRow ) {
							case 0: // open time
								rslt = ( double )this.cashItem.GetOpenTime(index);
								break;

							case 1: // OPEN
								rslt = this.cashItem[ index, PriceType.Open, FieldType.Bid ];
								break;                  
                
							case 2:     // CLOSE       
								rslt = this.cashItem[ index, PriceType.Close, FieldType.Bid ];
								break;
                     
							case 3:     // HIGH   
								// For example, high ask 1.2030 and high bid 1.2020 give 1.2030;
								// the low row below takes the smaller of the two lows in the same
								// way.
								rslt = Math.Max( this.cashItem[ index, PriceType.High, FieldType.Ask ], this.cashItem[ index, PriceType.High, FieldType.Bid ] );
								break;
                     
							case 4:     // LOW        
								rslt = Math.Min( this.cashItem[ index, PriceType.Low, FieldType.Ask ], this.cashItem[ index, PriceType.Low, FieldType.Bid ] );
								break;
                     
							case 5:     // volume 
								rslt = this.cashItem.GetVolume(index, FieldType.LastPrice);
								break;
								                 
							case 6:     // close  // STANDART NAME shift 2 VALUE ASK
								rslt = this.cashItem[index, PriceType.Close, FieldType.Bid];
								break;

							default:
								rslt = 0;
								break;
						}
						break;
					}
				}

				return rslt;
			}
			set { 
				// Any assignment through the indexer throws, keeping the vector read-only.
				throw new Exception("CashRow access denied!");				
			}
		}		
	
		/// <summary>
		/// Arguments are stored without checks; whatRow and historyType are interpreted only when
		/// the indexer is read.
		/// </summary>
		public CashRow(CashItem cashItem, int whatRow, int historyType) {
			this.cashItem = cashItem;
			this.whatRow = whatRow;
			this.historyMode = historyType;
		}
	}
}
