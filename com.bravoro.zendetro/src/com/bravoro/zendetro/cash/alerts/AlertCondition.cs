/*
 * Decides whether an alert condition holds by comparing the latest values of two indicator lines
 * with a chosen operator. Check reads the last element of each selected line. The cross operators
 * also look back through earlier points via CrossUp.
 */
using System;
using com.bravoro.zendetro.cash.indicators;

namespace com.bravoro.zendetro.cash.alerts
{
	public class AlertCondition
	{
		private PTLIndicator[] indicators;
		public PTLIndicator[] Indicators
		{
			get{return indicators;}
			set{indicators = value;}
		}

		private Alert parent;
		public Alert Parent
		{
			get{return parent;}
			set{parent = value;}
		}

		private bool enabled = true;
		public bool Enabled
		{
			get{return enabled;}
			set{enabled = value;}
		}

		private string condition = ">";
		public string Condition
		{
			get{return condition;}
			set{condition = value;}
		}

		public static string[] SupportedOperations
		{
			get{return new string[]{">", ">=", "<", "<=", "=", "cross up", "cross down"};}
		}
	
		IIndicator ind1;
		public IIndicator Ind1
		{
			get{return ind1;}
			set{ind1 = value;}
		}
	
		int indLine1 = 0;
		public int IndLine1
		{
			get{return indLine1;}
			set{indLine1 = value;}
		}

		/// <summary>
		/// Built-in or unnamed indicators show only the line name. Other PTL indicators prefix
		/// their own name, and any other IIndicator shows its name, Line and the index.
		/// </summary>
		public string IndLineName1
		{
			get{
				PTLIndicator ptlInd = ind1 as PTLIndicator;
				if(ptlInd != null)
				{
					string iname = ptlInd.Name;
					if(iname == null || iname == "$$ValueIndicator$$" || iname == "$$MainPriceIndicator$$")
						return ptlInd.LineNames[indLine1];
					return ptlInd.Name + " : " + ptlInd.LineNames[indLine1];
				}
				return ind1.Name + " : Line " + indLine1;
			}
		}

		public double IndValue1
		{
			get
			{
				// Takes the last element of the chosen line, which is its latest value.
				int len = ind1.Data[indLine1].Length;
				return ind1.Data[indLine1][len - 1];
			}
		}

		IIndicator ind2;
		public IIndicator Ind2
		{
			get{return ind2;}
			set{ind2 = value;}
		}

		int indLine2 = 0;
		public int IndLine2
		{
			get{return indLine2;}
			set{indLine2 = value;}
		}
	
		public string IndLineName2
		{
			get{
				PTLIndicator ptlInd = ind2 as PTLIndicator;
				if(ptlInd != null)
				{
					string iname = ptlInd.Name;
					if(iname == null || iname == "$$ValueIndicator$$" || iname == "$$MainPriceIndicator$$")
						return ptlInd.LineNames[indLine2];
					return ptlInd.Name + " : " + ptlInd.LineNames[indLine2];
				}
				return ind2.Name + " : Line " + indLine2;
			}
		}

		public double IndValue2
		{
			get
			{
				int len = ind2.Data[indLine2].Length;
				return ind2.Data[indLine2][len - 1];
			}
		}

		public bool Check()
		{
			bool eval = false;
			// A missing indicator gives false, and so does an operator that the switch does not
			// handle.
			if((ind1 != null) && (ind2 != null))
			{
				int cnt1 = ind1.Data[indLine1].Length, cnt2 = ind2.Data[indLine2].Length;

				double val1 = ind1.Data[indLine1][cnt1 - 1];
				double val2 = ind2.Data[indLine2][cnt2 - 1];
				switch(condition)
				{
					case ">": eval = (val1 > val2); break;
					case ">=": eval = (val1 >= val2); break;
					case "<": eval = (val1 < val2); break;
					case "<=": eval = (val1 <= val2); break;
					// Treats values whose difference is below 1e-11 as equal, to absorb
					// floating-point error.
					case "=": eval = (Math.Abs(val1-val2) < 0.00000000001); break;
					case "cross up": 
						if(val1 > val2)
						{
							eval = CrossUp(ind1.Data[indLine1], ind2.Data[indLine2]); 
						}
						break;

					case "cross down":
						if(val1 < val2)
						{
							// Cross down reuses CrossUp with the lines swapped.
							eval = CrossUp(ind2.Data[indLine2], ind1.Data[indLine1]); 
						}
						break;
				};
			}
			return eval;
		}
		
		int conditionNumber = -1;
		public int CondNumber
		{
			get{return conditionNumber;}
			set{conditionNumber = value;}
		}

		public override string ToString()
		{
			return "condition " + conditionNumber;
		}
		
		private bool CrossUp(IDoubleVector data1, IDoubleVector data2)
		{
			// Walks both lines backward in step from their second-to-last points, aligned at the
			// end even when their lengths differ. Equal points are skipped, and running out of
			// points gives false.
			int i1 = data1.Length - 1, i2 = data2.Length - 1;
			while(( (i1 = i1 - 1) >= 0) && ( (i2 = i2 - 1) >= 0))
			{
				if(data1[i1] < data2[i2]) return true;
				if(data1[i1] > data2[i2]) return false;
			}
			return false;
		}
	}
}
