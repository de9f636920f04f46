/*
 * Evaluates a comparison between two chart objects (instrument series, indicator series, trend
 * line, horizontal line or vertical line), either live against chart data or as source text in
 * three script dialects. Check turns each object into a CheckPoint segment, asks
 * CheckPoint.getCrossPoint whether the two segments meet, and then applies the cross or
 * greater/less rule. For instrument and indicator objects the segment runs from the value stored
 * at the previous evaluated call to the current one, so each call depends on the one before it,
 * and the first evaluated call only primes the stored values. XmlSettings saves the condition type
 * and object codes; loading leaves pending relations that Check resolves through the owning alert
 * before any evaluation. ToScript, ToScriptMQL and ToScriptEL emit the same logic as text:
 * greater/less as a direct comparison, and crosses as a CrossLine call on remembered and current
 * points.
 */
using System;
using System.Xml;

using Indicators;
using Alerts;
using MarkerPresets;
using Protocol;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;
using CrossState = com.bravoro.zendetro.chart.PointRelation;

namespace com.bravoro.zendetro.chart
{	
	public class ChartAlertCondition
	{
		/// <summary>
		/// Owning alert. Check calls its OnNeedObject to resolve pending relations loaded from XML.
		/// </summary>
		public ChartAlert alert;
		/// <summary>
		/// Chooses the rule Check applies and the code each ToScript method emits; ToString and
		/// XmlSettings read it as well.
		/// </summary>
		private ChartAlertConditionType conditionType;
		/// <summary>
		/// Object1 is the tested object: CrossAbove and CrossBelove read its direction of movement,
		/// and More/Less compare its current point against Object2.
		/// </summary>
		public AlertObject Object1;
		/// <summary>
		/// Object2 is the reference. In More/Less its object type, not Object1's, decides whether
		/// prices, times or an interpolated line price are compared.
		/// </summary>
		public AlertObject Object2;
		
		/// <summary>
		/// Replaced on every evaluated Check call by the toPt of the cross result, including calls
		/// where no cross is reported. It is not replaced when Check returns early for a pending
		/// relation or an empty object.
		/// </summary>
		public CheckPoint LastCrossedPoint = new CheckPoint();
		
		/// <summary>
		/// Time of the previous evaluated Check call. getPoint uses it as the start time of
		/// instrument and indicator segments, and both objects share this single field.
		/// </summary>
		private long lastTime;
		/// <summary>
		/// End prices of the previous evaluated call for each object. getPoint reads them back only
		/// for instrument and indicator objects, as the start price of the next segment.
		/// </summary>
		private double lastObject1Value;
		private double lastObject2Value;
		/// <summary>
		/// True until the first evaluated call. That call runs with the zero defaults above, so its
		/// result is discarded and it only primes the stored values.
		/// </summary>
		private bool isFirst = true;
		/// <summary>
		/// Outcome of the last Check call: -1 when nothing was evaluated (pending relation, empty
		/// object or priming call), 0 when the condition was false and 1 when it was true.
		/// </summary>
		public int LastState = -1;
		
		/// <summary>
		/// Both AlertObjects receive this condition as their owner. ConditionType keeps its default
		/// enum value until it is set directly or loaded through XmlSettings.
		/// </summary>
		public ChartAlertCondition( ChartAlert alert )
		{
			Object1 = new AlertObject( this );
			Object2 = new AlertObject( this );
			this.alert = alert;			
		}

		public ChartAlertConditionType ConditionType 
		{
			get { return conditionType;  }
			set { conditionType = value; }
		}		
		
		/// <summary>
		/// Builds the segment (lastTime, lastPrice) to (time, price) that one object contributes to
		/// the cross test. Instrument and indicator segments run from the previous call to now.
		/// Line objects use their own geometry and ignore the passed last values; only the
		/// horizontal line also uses the passed time. An object type not listed here yields a
		/// default CheckPoint.
		/// </summary>
		private CheckPoint getPoint ( AlertObjectType objectType, object objectObj, long lastTime, double lastPrice, long time)
		{			
			CheckPoint alertPoint = new CheckPoint();
			
			switch ( objectType )
			{
				case AlertObjectType.Instrument:
					alertPoint.lastTime  = lastTime;
					alertPoint.lastPrice = lastPrice;
					alertPoint.time  = time;
					// The current price is the last element of series 2, while the index comes
					// from the length of series 0, so the two series are expected to have equal
					// length. An empty series 0 gives index -1.
					alertPoint.price = ( (CashItem)(objectObj) ) [2] [ ( (CashItem)(objectObj) )[0].Length-1 ];
					break;
					
				case AlertObjectType.Ind:
					alertPoint.lastTime  = lastTime;
					alertPoint.lastPrice = lastPrice;
					alertPoint.time  = time;
					// The current value is the last element of the first value set. GetValuesSet
					// is called twice, once for the element and once for its length.
					alertPoint.price = ( (CustomIndicator)(objectObj) ).GetValuesSet()[0] [ ((CustomIndicator)(objectObj)).GetValuesSet()[0].Length-1 ];
					break;
					
				case AlertObjectType.Line:
					// A trend line's segment joins its two stored points, with points[i][0] as the
					// time and points[i][1] as the price. The time and prices passed in are
					// ignored.
					alertPoint.lastTime  = (long) ( (TrendLine)(objectObj) ).points[0][0];
					alertPoint.lastPrice =        ( (TrendLine)(objectObj) ).points[0][1];
					alertPoint.time  = (long) ( (TrendLine)(objectObj) ).points[1][0];
					alertPoint.price =        ( (TrendLine)(objectObj) ).points[1][1];			
					
					// A ray keeps its first point and has its second end pushed along the same
					// slope, so the segment test covers the ray's continuation.
					if ( ((TrendLine)(objectObj)).isRay )
					{						
						// When both points share a time, the ray is vertical. Its second end keeps
						// that time and its price becomes +10000000 or -10000000, on the side
						// where the original second point lies.
						if ( alertPoint.lastTime == alertPoint.time )
						{
							if (alertPoint.price > alertPoint.lastPrice)
							{
								alertPoint.price = +10000000;
							}
							else
							{
								alertPoint.price = -10000000;
							}
						}
						else if (alertPoint.lastTime > alertPoint.time)
                        {
							// The ray runs toward earlier times, so its far end is moved to time 0
							// at the extrapolated price. For example, points (200, 50) and (100,
							// 40) give p = -200*(40-50)/(100-200)+50 = 30, so the end becomes (0,
							// 30). The cast to long drops any fraction of the price.
							long p = (long)( -alertPoint.lastTime * (alertPoint.price - alertPoint.lastPrice) /  ( alertPoint.time - alertPoint.lastTime) + alertPoint.lastPrice );
							alertPoint.time = 0; 
							alertPoint.price =  p;
                        }                        
						else if (alertPoint.lastTime < alertPoint.time)
                        {
							// The ray runs toward later times, so its far end is moved to the
							// fixed time 1000000000000000000L at the price given by the same
							// slope. As in the branch above, the cast to long drops any fraction.
							long p = (long)( (1000000000000000000L - alertPoint.lastTime) * (alertPoint.price - alertPoint.lastPrice) /  ( alertPoint.time - alertPoint.lastTime) + alertPoint.lastPrice );
							alertPoint.time = 1000000000000000000L; 
							alertPoint.price =  p;
                        }                        
					}
					break;
					
				case AlertObjectType.HorLine:
					// A horizontal line is modelled as a segment from time 0 to the time checked,
					// both ends at its price (it is drawn across the whole window), so a crossing
					// up to now is found by the segment test.
					alertPoint.lastTime  = 0L;
					alertPoint.lastPrice =        ( (AlertLine)(objectObj) ).points[0][1];
					alertPoint.time  = time;
					alertPoint.price =        ( (AlertLine)(objectObj) ).points[0][1];
					break;
					
				// A vertical line becomes a segment at its single time, running from price
				// -100000000 to 100000000. Any object segment that passes that time inside this
				// price range meets it.
				case AlertObjectType.VertLine:
					alertPoint.lastTime  = (long) ( (VerticalLine)(objectObj) ).points[0][0];
					alertPoint.lastPrice = -100000000;
					alertPoint.time  = (long) ( (VerticalLine)(objectObj) ).points[0][0];
					alertPoint.price = 100000000;
					break;
			}
			
			return alertPoint;
		}
		
		
		/// <summary>
		/// Returns whether the condition holds at the given time and records the outcome in
		/// LastState. Every call that gets past the early exits overwrites the stored time and
		/// values and LastCrossedPoint, whether or not the condition holds, so the next call
		/// measures movement since this one.
		/// </summary>
		public bool Check (long time)
		{
			// A pending relation, for example one loaded from XML, must be resolved through the
			// alert first. The alert clears the relation's AlertObject once it has supplied the
			// object; the relation is then dropped and the condition is evaluated. While the object
			// is still missing, this call is skipped and the relation is resolved again next time.
			if (Object1.relation != null)
			{
				alert.OnNeedObject( Object1.relation );
				if (Object1.relation.AlertObject == null)
				{
					Object1.relation = null;					
				}
				else
				{
					// While the object is still unresolved, the stored last values, isFirst and
					// LastCrossedPoint are left untouched.
					LastState = -1;
					return false;
				}
			}
			// Object2's pending relation is reached only once Object1 has none pending, so
			// Object1's relation is always resolved first.
			if (Object2.relation != null)
			{
				alert.OnNeedObject( Object2.relation );
				if (Object2.relation.AlertObject == null)
				{
					Object2.relation = null;
				}
				else
				{
					LastState = -1;
					return false;
				}
			}
			

			// An empty object returns before any stored value changes. isFirst therefore stays
			// set, and the first full evaluation afterwards still only primes.
			if (Object1.ObjectType == AlertObjectType.Empty || Object2.ObjectType == AlertObjectType.Empty)
			{
				LastState = -1;
				return false;
			}

			bool isChecked = false;
			// Both segments start at the same stored lastTime, because one field serves both
			// objects.
			CheckPoint point1 = getPoint (Object1.ObjectType, Object1.Object, lastTime, lastObject1Value, time);
			CheckPoint point2 = getPoint (Object2.ObjectType, Object2.Object, lastTime, lastObject2Value, time);
			// The segments are captured before the stored values are overwritten below.
			// Overwriting first would make the instrument and indicator segments zero length,
			// starting and ending at now.
			CrossResult result_2lines = CheckPoint.getCrossPoint (point1,point2);
			lastTime = time;
			lastObject1Value = point1.price;
			lastObject2Value = point2.price;
			
			// Stored even on the priming call, where the segments begin at time 0 with value 0.
			LastCrossedPoint = result_2lines.toPt;
			
			// On the first evaluated call the segments started from the zero defaults, so any
			// intersection found would be an artefact of those defaults. The result is discarded
			// and false is returned.
			if (isFirst)
			{
				LastState = -1;
				isFirst = false;
				return isChecked;
			}
			
			switch (conditionType)
			{
				// Both ctInBounds and ctOnBounds results count, and the direction of either object
				// is not considered.
				case ChartAlertConditionType.Cross:
					if (result_2lines.typeResult == CrossState.ctInBounds)
					{
						isChecked = true; 
					}
					if (result_2lines.typeResult == CrossState.ctOnBounds)
					{
						isChecked = true;
					}
					break;
				// Only a ctInBounds result counts, and Object1 must have risen over its segment.
				// For example, Object1 moving from 1.10 to 1.20 through a horizontal line at 1.15
				// passes, while a move from 1.20 to 1.10 does not. Object2's direction is not
				// examined.
				case ChartAlertConditionType.CrossAbove:
					if (result_2lines.typeResult == CrossState.ctInBounds)
					{
						if (point1.lastPrice < point1.price)
						{
							isChecked = true;
						}
					}					
					break;
				// Mirror of CrossAbove: a ctInBounds result with Object1's end price below its
				// start price.
				case ChartAlertConditionType.CrossBelove:
					if (result_2lines.typeResult == CrossState.ctInBounds)
					{
						if (point1.lastPrice > point1.price)
						{
							isChecked = true;
						}
					}					
					break;
				// More does not use the segment intersection. It compares Object1's current point
				// against Object2, and Object2's type chooses how.
				case ChartAlertConditionType.More:
					if (Object2.ObjectType == AlertObjectType.HorLine)
					{
						// For a horizontal line, point2.price is the line's price, so this is a
						// plain level test.
						if (point1.price > point2.price)
						{
							isChecked = true;
						}
					}
					else if (Object2.ObjectType == AlertObjectType.VertLine)
					{
						// Compares times, not prices. For an instrument or indicator Object1,
						// point1.time is the time passed to Check, and point2.time is the line's
						// time, so the condition holds once that time passes the line.
						if (point1.time > point2.time)
						{
							isChecked = true;
						}
					}
					else if (Object2.ObjectType == AlertObjectType.Line)
					{
						// формула по двум точкам лини (первоя точка дата и курс, вторая дата и курс)
		            	double crossPrice = (point1.time - point2.lastTime) * 
                        					(point2.price  - point2.lastPrice) / (point2.time - point2.lastTime) + 
                        					 point2.lastPrice;
		            	// crossPrice is Object2's line price at point1.time, interpolated between
		            	// its two ends. For example, ends (100, 10) and (200, 20) with point1.time
		            	// 150 give 50*10/100+10 = 15, so a current price of 16 passes. For a ray,
		            	// point2 already holds the extended end built by getPoint.
		            	if (point1.price > crossPrice)
						{
							isChecked = true;
						}
					}
					else
					{
						// Remaining types (instrument or indicator) compare the two current values
						// directly.
						if (point1.price > point2.price)
						{
							isChecked = true;
						}
					}
					break;
				// Mirror of More with every comparison reversed. Equal values fail both More and
				// Less.
				case ChartAlertConditionType.Less:
					if (Object2.ObjectType == AlertObjectType.HorLine)
					{
						if (point1.price < point2.price)
						{
							isChecked = true;
						}
					}
					else if (Object2.ObjectType == AlertObjectType.VertLine)
					{
						if (point1.time < point2.time)
						{
							isChecked = true;
						}
					}
					else if (Object2.ObjectType == AlertObjectType.Line)
					{
						// формула по двум точкам лини (первоя точка дата и курс, вторая дата и курс)
		            	double crossPrice = (point1.time - point2.lastTime) * 
                        					(point2.price  - point2.lastPrice) / 
                        					(point2.time - point2.lastTime) + 
                        					point2.lastPrice;
                        					
		            	if (point1.price < crossPrice)
						{
							isChecked = true;
						}
					}
					else
					{
						if (point1.price < point2.price)
						{
							isChecked = true;
						}
					}
					break;
			}
			
			// Only conditions that were actually evaluated reach this point, so LastState here is
			// 1 or 0, never -1.
			LastState = isChecked ? 1 : 0;
			return isChecked;
		}
		
		/// <summary>
		/// Produces Object1, an operator word and Object2, using each AlertObject's own text. A
		/// condition type not listed below leaves the operator empty.
		/// </summary>
		public override string ToString ()
		{
			if (Object1.ObjectType == AlertObjectType.Empty || Object2.ObjectType == AlertObjectType.Empty)
			{
				return "<Empty condition>";
			}
			
			string str = "";
		
			switch ( ConditionType )
			{
				case ChartAlertConditionType.Cross:
					str = " cross ";
					break;
				case ChartAlertConditionType.CrossAbove:
					str = " cross above ";
					break;
				case ChartAlertConditionType.CrossBelove:
					str = " cross belove ";
					break;
				case ChartAlertConditionType.More:
					str = " > ";
					break;
				case ChartAlertConditionType.Less:
					str = " < ";
					break;
			}			
			return Object1+str+Object2;
		}
		
		/// <summary>
		/// The getter writes condType as the enum's integer and each object as a relation code. The
		/// setter restores the type and turns each code present into a pending relation; resolution
		/// is left to the next Check call rather than done here.
		/// </summary>
		public virtual XmlElement XmlSettings
		{
			get { 
				System.Xml.XmlElement retValue = 
					XmlSaverLoader.XMLCreator.CreateElement("Condition");
				retValue.SetAttribute ("condType", ((int)ConditionType).ToString() );
				retValue.SetAttribute ("obj1Code", AlertObejctRelation.GetCode(Object1) );
				retValue.SetAttribute ("obj2Code", AlertObejctRelation.GetCode(Object2) );
				return retValue;
			}
			set {
				// condType must be present. Any integer parses, including one that no enum member
				// defines.
				ConditionType = (ChartAlertConditionType) int.Parse( value.Attributes["condType"].Value );
				
				// A missing object code leaves that object's current relation unchanged.
				if (value.Attributes["obj1Code"] != null)
				{
					Object1.relation = AlertObejctRelation.CreateByCode ( value.Attributes["obj1Code"].Value, this, true );
				}
				if (value.Attributes["obj2Code"] != null)
				{
					Object2.relation = AlertObejctRelation.CreateByCode ( value.Attributes["obj2Code"].Value, this, false );
				}
			}
		}

		/// <summary>
		/// Emits declarations and assignments of curTime{n} and curPrice{n} for one object in the
		/// first dialect. Line objects also assign the condition's lastTime{n}_/lastPrice{n}_
		/// globals, so their fixed points are reset on every run. Instrument and indicator objects
		/// set only the current values and leave the globals holding the previous run's values.
		/// </summary>
		private string getScriptValueList(AlertObject obj, int iteration, string conditionName )
		{
		    string outStr = "";
		    outStr += String.Format("\n\tdatetime curTime{0};", iteration);
		    outStr += String.Format("\n\tdouble curPrice{0};", iteration);
			switch ( obj.ObjectType )
			{
				case AlertObjectType.Instrument:
					outStr += String.Format("\n\tcurTime{0} = GetServerTime(Symbol);",  iteration  );
					// The symbol and period of the item are written into both the GetPrice call
					// and the nested GetFieldType call.
					outStr += String.Format("\n\tcurPrice{0} = GetPrice(\"{1}\",{2},0,1,GetFieldType(\"{1}\",{2}));", 
				                            iteration,
				                            ((CashItem)(obj.Object)).Symbol,
				                            ((CashItem)(obj.Object)).Period
					);
					
					break;
					
				case AlertObjectType.Ind:
					outStr += String.Format("\n\tcurTime{0} = GetServerTime(Symbol);",  iteration  );
					outStr += String.Format("\n\tcurPrice{0} = iCustom(\"{1}\",\"{2}\",{3},0,0);", 
				                            iteration,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Name,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Symbol,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Period
					);
					
					break;
					
				case AlertObjectType.HorLine:
					// A horizontal line gets a fixed current time and the earliest expressible
					// last time, both at the line's price. This forms a flat segment, as getPoint
					// builds it.
					outStr += String.Format("\n\tcurTime{0} = D'2010.01.01 00:00:00';",  iteration  );
					outStr += String.Format("\n\tcurPrice{0} = {1};", 
				                            iteration,
				                            ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.')
					);
					outStr += String.Format("\n\tlastTime{0}_{1} = D'0001.01.01 00:00:00';",  iteration, conditionName  );
					outStr += String.Format("\n\tlastPrice{0}_{1} = {2};", 
				                            iteration,
				                            conditionName,
				                            ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.')
					);
					break;
				
				case AlertObjectType.VertLine:					
					// points[0][0] is read as DateTime ticks and written as a D'...' literal in
					// year.month.day hour:minute:second form.
					outStr += String.Format("\n\tcurTime{0} = D'{1}';",
					                        iteration, 
					                        (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					// A vertical line becomes a segment at its time running from price 0.0 up to
					// 1000000.0.
					outStr += String.Format("\n\tcurPrice{0} = 0.0;",  iteration );
					
					outStr += String.Format("\n\tlastTime{0}_{1} = D'{2}';",   
				                            iteration, conditionName,
					                        (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tlastPrice{0}_{1} = 1000000.0;",  iteration, conditionName  );
										
					break;
					
				case AlertObjectType.Line:
					// A trend line takes its current point from points[0] and its last point from
					// points[1].
					outStr += String.Format("\n\tcurTime{0} = D'{1}';",
					                        iteration, 
					                        (new DateTime((long)((TrendLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tcurPrice{0} = {1};",  iteration,
				           ((TrendLine)(obj.Object)).points[0][1].ToString().Replace(',', '.')
					);
										
					outStr += String.Format("\n\tlastTime{0}_{1} = D'{2}';",
					                        iteration, conditionName,
					                        (new DateTime((long)((TrendLine)(obj.Object)).points[1][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tlastPrice{0}_{1} = {2};",  
				                            iteration,
				                            conditionName,
				           ((TrendLine)(obj.Object)).points[1][1].ToString().Replace(',', '.')
					);
										
					break;				
			}			
			return outStr;
		}
		
		/// <summary>
		/// Returns the expression for one object's current value, ending in a semicolon. Trend
		/// lines and unlisted types fall back to "0;".
		/// </summary>
		private string getScriptValue(AlertObject obj )
		{
			string outStr = "0;";

			switch ( obj.ObjectType )
			{
				case AlertObjectType.Instrument:
					outStr =  String.Format("GetPrice(\"{0}\",{1},0,1,GetFieldType(\"{0}\",{1}));",
				                            ((CashItem)(obj.Object)).Symbol,
				                            ((CashItem)(obj.Object)).Period
					);
					break;
					
				case AlertObjectType.Ind:
					outStr = String.Format("iCustom(\"{0}\",\"{1}\",{2},0,0);",
				                           ((CustomIndicator)(obj.Object)).GetIndicator().Name,
				                           ((CustomIndicator)(obj.Object)).GetIndicator().Symbol,
				                           ((CustomIndicator)(obj.Object)).GetIndicator().Period
					);
					break;
				
				case AlertObjectType.HorLine:
					outStr = String.Format("{0};", ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.'));
					break;
				
				case AlertObjectType.VertLine:					
					outStr = String.Format("D'{0}';", (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss") );
					break;
			}			
			return outStr;
		}		
		
		
		/// <summary>
		/// Builds the first dialect's code block, which returns true or false. If either object is
		/// empty, the block just returns false.
		/// </summary>
		public string ToScript(string conditionName)
		{
			string outStr = "\n{\n";
			
			if (Object1.ObjectType == AlertObjectType.Empty || Object2.ObjectType == AlertObjectType.Empty)
			{
				return outStr + "\treturn false;\n};\n";
			}

			// Less and More emit a direct comparison of two values. getScriptValue's text already
			// ends in a semicolon, so only a newline is added.
			if (ConditionType == ChartAlertConditionType.Less ||
				ConditionType == ChartAlertConditionType.More )
			{				
				string price1 = "\tdouble price1=0;\n";
				price1 += "\tprice1 = " + getScriptValue ( Object1 ) + "\n";
				
				string price2 = "\tdouble price2=0;\n";
				price2 += "\tprice2 = " + getScriptValue ( Object2 ) + "\n";
				
			    string logicLess = "";
			    
			    // With a vertical line as Object2, both value lines are replaced, and Object1 is
			    // represented by the server time whatever its type. This matches Check comparing
			    // times in that case.
			    if (Object2.ObjectType == AlertObjectType.VertLine)
			    {
			    	price1 = "\tdatetime curTime;\n";
			    	price1 += "\tcurTime = GetServerTime(Symbol);\n";
			    	price2 = "\tdatetime lineTime;\n";
			    	price2 += "\tlineTime = " + getScriptValue ( Object2 ) + "\n";
			    	outStr += price1+"\n";
			    	outStr += price2;
			    	
			    	outStr += "\n\tint compareRes = 0;";
			    	outStr += "\n\tcompareRes = CompareDateTime(curTime, lineTime);";
			    	
			    	switch (ConditionType)
			    	{
			    		case ChartAlertConditionType.Less:
							logicLess += "\n\tif (compareRes==-1)\n";
							logicLess += "\t\treturn true\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn false;";
							break;
						case ChartAlertConditionType.More:
							logicLess += "\n\tif (compareRes==1)\n";
							logicLess += "\t\treturn true\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn false;";
							break;
			    		
			    	}
			    }
			    else
			    {			
					outStr += price1+"\n";
					outStr += price2;
					switch (ConditionType)
					{
						case ChartAlertConditionType.Less:
							logicLess += "\tif (price1 < price2)\n";
							logicLess += "\t\treturn true\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn false;\n";
							break;
						case ChartAlertConditionType.More:
							logicLess += "\tif (price1 > price2)\n";
							logicLess += "\t\treturn true\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn false;";
							break;
					}
			    }				
				
				// logicLess stays empty only for condition types not listed, which cannot reach
				// this branch.
				outStr += logicLess;
				return outStr + "\n};\n";
			}
			
			
			// A cross script loads both objects' current points and primes on its first run. On
			// later runs it tests the segment from the remembered points to the current ones, then
			// stores the current points.
			string crossResult = "\n{";
			crossResult += "\n\t// ";
			crossResult += "\n\t// To check whether object have crossed use geometry.";
			crossResult += "\n\t// X - time scale, Y - price scale";
			crossResult += "\n\t// Compare values on current time and last time...";			
			crossResult += "\n\t";
			crossResult += "\n\t// First line points";
			crossResult += getScriptValueList ( Object1, 1, conditionName );
			crossResult += "\n\t";
			crossResult += "\n\t// Second line points  ";	
			crossResult += getScriptValueList ( Object2, 2, conditionName);
			crossResult += "\n\t";
			crossResult += "\n\t// It is first comparing - skip (we have only one point)";
			// lastPrice1 starts at -1.0 in its global declaration, so equality with -1.0 marks the
			// first run.
			crossResult += "\n\tif (IsEqual(lastPrice1_"+conditionName+", -1.0))";
			crossResult += "\n\t\t{";
			crossResult += "\n\t\t// ...but remember values to have next two points";
			crossResult += "\n\t\tlastPrice1_"+conditionName+" = curPrice1;";
			crossResult += "\n\t\tlastPrice2_"+conditionName+" = curPrice2;";
			crossResult += "\n";
			crossResult += "\n\t\tlastTime1_"+conditionName+" = curTime1;";
			crossResult += "\n\t\tlastTime2_"+conditionName+" = curTime2;";
			crossResult += "\n";
			crossResult += "\n\t\treturn false;";
			crossResult += "\n\t};";
			crossResult += "\n";
			crossResult += "\n";
			crossResult += "\n\t// Check crossing";
			crossResult += "\n\tint crossResult = 0;";
			crossResult += "\n";
			crossResult += "\n\t// Point, where lines crossed";
			crossResult += "\n\tdouble crossX;";
			crossResult += "\n\tdouble crossY;";
			crossResult += "\n";
			crossResult += "\n\t// Calculate cross point";
			crossResult += "\n\tcrossResult = CrossLine(";
			crossResult += "\n\t// first object line";
			// Times pass through DateTimeToInt and IntToDouble so that CrossLine receives numbers
			// on both axes.
			crossResult += "\n\tIntToDouble(DateTimeToInt(lastTime1_"+conditionName+")), lastPrice1_"+conditionName+", IntToDouble(DateTimeToInt(curTime1)), curPrice1,";
			crossResult += "\n\t// second object line";
			crossResult += "\n\tIntToDouble(DateTimeToInt(lastTime2_"+conditionName+")), lastPrice2_"+conditionName+", IntToDouble(DateTimeToInt(curTime2)), curPrice2,";
			crossResult += "\n\tref crossX,";
			crossResult += "\n\tref crossY);";
			crossResult += "\n";
			crossResult += "\n";
			crossResult += "\n\t// Remember last values";			
			// The values are remembered after the test, so the next run's segments start here. For
			// line objects, getScriptValueList overwrites them again on the next run.
			crossResult += "\n\tlastPrice1_"+conditionName+" = curPrice1;";
			crossResult += "\n\tlastPrice2_"+conditionName+" = curPrice2;";
			crossResult += "\n\tlastTime1_"+conditionName+" = curTime1;";
			crossResult += "\n\tlastTime2_"+conditionName+" = curTime2;";
			crossResult += "\n\n\t// Analize result";
			switch (conditionType)
			{
				case ChartAlertConditionType.Cross:
					crossResult += "\n\tif (crossResult == InBounds)";
					crossResult += "\n\t\treturn true";
					crossResult += "\n\telse";
					crossResult += "\n\t\treturn false;";
					break;
				case ChartAlertConditionType.CrossAbove:
					crossResult += "\n\tif (crossResult == InBounds)";
					crossResult += "\n\t\treturn true";
					crossResult += "\n\telse";
					crossResult += "\n\t\treturn false;";
					break;
				case ChartAlertConditionType.CrossBelove:
					crossResult += "\n\tif (crossResult == InBounds)";
					crossResult += "\n\t\treturn true";
					crossResult += "\n\telse";
					crossResult += "\n\t\treturn false;";
					break;
			}
			crossResult += "\n";
			crossResult += "\n};";
			crossResult += "\n";
			crossResult += "\n// ";			 
			// The globals are named after conditionName, so each condition keeps its own last
			// values.
			crossResult += "\nglobal double lastPrice1_"+conditionName+"=-1.0;";
			crossResult += "\nglobal double lastPrice2_"+conditionName+"=-1.0;";
			crossResult += "\nglobal datetime lastTime1_"+conditionName+";";
			crossResult += "\nglobal datetime lastTime2_"+conditionName+";";

			return crossResult;
		}
		
		
		/// <summary>
		/// Same shape as getScriptValueList for the MQL-style dialect. The current time comes from
		/// TimeCurrent, and the instrument's field type is first stored in its own variable
		/// fieldType{n}.
		/// </summary>
		private string getScriptValueListMQL(AlertObject obj, int iteration, string conditionName )
		{
		    string outStr = "";
		    outStr += String.Format("\n\tdatetime curTime{0};", iteration);
		    outStr += String.Format("\n\tdouble curPrice{0};", iteration);
			switch ( obj.ObjectType )
			{
				case AlertObjectType.Instrument:
					outStr += String.Format("\n\tcurTime{0} = TimeCurrent();",  iteration  );
					outStr += String.Format("\n\tint fieldType{0} = GetFieldType(\"{1}\",{2});",
					                        iteration,
				                            ((CashItem)(obj.Object)).Symbol,
				                            ((CashItem)(obj.Object)).Period
				                        );
					outStr += String.Format("\n\tcurPrice{0} = GetPrice(\"{1}\",{2},0,1,fieldType{0});", 
				                            iteration,
				                            ((CashItem)(obj.Object)).Symbol,
				                            ((CashItem)(obj.Object)).Period
					);					
					break;
					
				case AlertObjectType.Ind:
					outStr += String.Format("\n\tcurTime{0} = TimeCurrent();",  iteration  );
					outStr += String.Format("\n\tcurPrice{0} = iCustom(\"{1}\",\"{2}\",{3},0,0);", 
				                            iteration,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Name,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Symbol,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Period
					);
					
					break;
					
				case AlertObjectType.HorLine:
					outStr += String.Format("\n\tcurTime{0} = D'2010.01.01 00:00:00';",  iteration  );
					outStr += String.Format("\n\tcurPrice{0} = {1};", 
				                            iteration,
				                            ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.')
					);
					outStr += String.Format("\n\tlastTime{0}_{1} = D'0001.01.01 00:00:00';",  iteration, conditionName  );
					outStr += String.Format("\n\tlastPrice{0}_{1} = {2};", 
				                            iteration,
				                            conditionName,
				                            ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.')
					);
					break;
				
				case AlertObjectType.VertLine:					
					outStr += String.Format("\n\tcurTime{0} = D'{1}';",
					                        iteration, 
					                        (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tcurPrice{0} = 0.0;",  iteration );
					
					outStr += String.Format("\n\tlastTime{0}_{1} = D'{2}';",   
				                            iteration, conditionName,
					                        (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tlastPrice{0}_{1} = 1000000.0;",  iteration, conditionName  );
										
					break;
					
				case AlertObjectType.Line:
					outStr += String.Format("\n\tcurTime{0} = D'{1}';",
					                        iteration, 
					                        (new DateTime((long)((TrendLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tcurPrice{0} = {1};",  iteration,
				           ((TrendLine)(obj.Object)).points[0][1].ToString().Replace(',', '.')
					);
										
					outStr += String.Format("\n\tlastTime{0}_{1} = D'{2}';",
					                        iteration, conditionName,
					                        (new DateTime((long)((TrendLine)(obj.Object)).points[1][0])).ToString("yyyy.MM.dd HH:mm:ss")
					);
					outStr += String.Format("\n\tlastPrice{0}_{1} = {2};",  
				                            iteration,
				                            conditionName,
				           ((TrendLine)(obj.Object)).points[1][1].ToString().Replace(',', '.')
					);					
					break;				
			}			
			return outStr;
		}		
		
		/// <summary>
		/// Same expressions as getScriptValue, but trend lines and unlisted types fall back to "0"
		/// with no semicolon. ToScriptEL and getScriptValueEL reuse it.
		/// </summary>
		private string getScriptValueMQL(AlertObject obj )
		{
			string outStr = "0";
			
			switch ( obj.ObjectType )
			{
				case AlertObjectType.Instrument:
					outStr =  String.Format("GetPrice(\"{0}\",{1},0,1,GetFieldType(\"{0}\",{1}));",
				                            ((CashItem)(obj.Object)).Symbol,
				                            ((CashItem)(obj.Object)).Period
					);
					break;
					
				case AlertObjectType.Ind:
					outStr = String.Format("iCustom(\"{0}\",\"{1}\",{2},0,0);",
				                           ((CustomIndicator)(obj.Object)).GetIndicator().Name,
				                           ((CustomIndicator)(obj.Object)).GetIndicator().Symbol,
				                           ((CustomIndicator)(obj.Object)).GetIndicator().Period
					);
					break;
				
				case AlertObjectType.HorLine:
					outStr = String.Format("{0};", ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.'));
					break;
				
				case AlertObjectType.VertLine:					
					outStr = String.Format("D'{0}';", (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss") );
					break;
			}			
			return outStr;
		}
		
		/// <summary>
		/// Produces the MQL-style version. The global declarations are prepended to scriptBody
		/// through the ref argument rather than returned. As in the first dialect, the last prices
		/// start at -1.0, which marks the first run.
		/// </summary>
		public string ToScriptMQL(string conditionName, ref string scriptBody)
		{
			string outStr = "\n{\n";
			
			if (Object1.ObjectType == AlertObjectType.Empty || Object2.ObjectType == AlertObjectType.Empty)
			{
				return outStr + "\treturn (false);\n};\n";
			}
			
			if (ConditionType == ChartAlertConditionType.Less ||
				ConditionType == ChartAlertConditionType.More )
			{				
				string price1 = "\tdouble price1 = 0;\n";
				price1 += "\tprice1 = " + getScriptValueMQL ( Object1 ) + "\n";
				
				string price2 = "\tdouble price2 = 0;\n";
				price2 += "\tprice2 = " + getScriptValueMQL ( Object2 ) + "\n";
				
			    string logicLess = "";
			    
			    // With a vertical line, the datetime values are compared directly with < and >
			    // rather than through CompareDateTime.
			    if (Object2.ObjectType == AlertObjectType.VertLine)
			    {
			    	price1 = "\tdatetime curTime;\n";
			    	price1 += "\tcurTime = TimeCurrent();\n";
			    	price2 = "\tdatetime lineTime;\n";
			    	price2 += "\tlineTime = " + getScriptValueMQL ( Object2 ) + "\n";
			    	outStr += price1+"\n";
			    	outStr += price2;
			    	
			    	switch (ConditionType)
			    	{
			    		case ChartAlertConditionType.Less:
							logicLess += "\tif (curTime < lineTime)\n";
							logicLess += "\t\treturn (true)\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn (false);";
							break;
						case ChartAlertConditionType.More:
							logicLess += "\tif (curTime > lineTime)\n";
							logicLess += "\t\treturn (true)\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn (false);";
							break;
			    		
			    	}
			    }
			    else
			    {			
					outStr += price1+"\n";
					outStr += price2;
					switch (ConditionType)
					{
						case ChartAlertConditionType.Less:
							logicLess += "\tif (price1 < price2)\n";
							logicLess += "\t\treturn (true)\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn (false);\n";
							break;
						case ChartAlertConditionType.More:
							logicLess += "\tif (price1 > price2)\n";
							logicLess += "\t\treturn (true)\n";
							logicLess += "\telse\n";
							logicLess += "\t\treturn (false);";
							break;
					}
			    }				
				
				outStr += logicLess;
				return outStr + "\n};\n";
			}
			
			
			string crossResult = "\n{";
			crossResult += "\n\t// ";
			crossResult += "\n\t// To check whether object have crossed use geometry.";
			crossResult += "\n\t// X - time scale, Y - price scale";
			crossResult += "\n\t// Compare values on current time and last time...";			
			crossResult += "\n\t";
			crossResult += "\n\t// First line points";
			crossResult += getScriptValueListMQL ( Object1, 1, conditionName );
			crossResult += "\n\t";
			crossResult += "\n\t// Second line points  ";	
			crossResult += getScriptValueListMQL ( Object2, 2, conditionName);
			crossResult += "\n\t";
			crossResult += "\n\t// It is first comparing - skip (we have only one point)";
			// First-run test by direct equality with -1.0, the value the globals below are
			// declared with.
			crossResult += "\n\tif (lastPrice1_"+conditionName+" == -1.0)";
			crossResult += "\n\t\t{";
			crossResult += "\n\t\t// ...but remember values to have next two points";
			crossResult += "\n\t\tlastPrice1_"+conditionName+" = curPrice1;";
			crossResult += "\n\t\tlastPrice2_"+conditionName+" = curPrice2;";
			crossResult += "\n";
			crossResult += "\n\t\tlastTime1_"+conditionName+" = curTime1;";
			crossResult += "\n\t\tlastTime2_"+conditionName+" = curTime2;";
			crossResult += "\n";
			crossResult += "\n\t\treturn (false);";
			crossResult += "\n\t};";
			crossResult += "\n";
			crossResult += "\n";
			crossResult += "\n\t// Check crossing";
			crossResult += "\n\tint crossResult = 0;";
			crossResult += "\n";
			crossResult += "\n\t// Point, where lines crossed";
			crossResult += "\n\tdouble crossX;";
			crossResult += "\n\tdouble crossY;";
			crossResult += "\n";
			crossResult += "\n\t// Calculate cross point";
			crossResult += "\n\tcrossResult = CrossLine(";
			crossResult += "\n\t// first object line";
			// Times go to CrossLine as datetime values without conversion, and crossX and crossY
			// are passed without ref.
			crossResult += "\n\tlastTime1_"+conditionName+", lastPrice1_"+conditionName+", curTime1, curPrice1,";
			crossResult += "\n\t// second object line";
			crossResult += "\n\tlastTime2_"+conditionName+", lastPrice2_"+conditionName+", curTime2, curPrice2,";
			crossResult += "\n\tcrossX,";
			crossResult += "\n\tcrossY);";
			crossResult += "\n";
			crossResult += "\n";
			crossResult += "\n\t// Remember last values";			
			crossResult += "\n\tlastPrice1_"+conditionName+" = curPrice1;";
			crossResult += "\n\tlastPrice2_"+conditionName+" = curPrice2;";
			crossResult += "\n\tlastTime1_"+conditionName+" = curTime1;";
			crossResult += "\n\tlastTime2_"+conditionName+" = curTime2;";
			crossResult += "\n\n\t// Analize result";
			switch (conditionType)
			{
				case ChartAlertConditionType.Cross:
					crossResult += "\n\tif (crossResult == InBounds)";
					crossResult += "\n\t\treturn (true)";
					crossResult += "\n\telse";
					crossResult += "\n\t\treturn (false);";
					break;
				case ChartAlertConditionType.CrossAbove:
					crossResult += "\n\tif (crossResult == InBounds)";
					crossResult += "\n\t\treturn (true)";
					crossResult += "\n\telse";
					crossResult += "\n\t\treturn (false);";
					break;
				case ChartAlertConditionType.CrossBelove:
					crossResult += "\n\tif (crossResult == InBounds)";
					crossResult += "\n\t\treturn (true)";
					crossResult += "\n\telse";
					crossResult += "\n\t\treturn (false);";
					break;
			}
			crossResult += "\n";
			crossResult += "\n};";
			// The globals are built separately, without a global keyword, and returned through
			// scriptBody instead of being appended to the block.
			string globals = "\n"; 
			globals += "\n// ";			 
			globals += "\ndouble lastPrice1_"+conditionName+"=-1.0;";
			globals += "\ndouble lastPrice2_"+conditionName+"=-1.0;";
			globals += "\ndatetime lastTime1_"+conditionName+";";
			globals += "\ndatetime lastTime2_"+conditionName+";";
			
			// A null scriptBody concatenates as empty. Successive calls place each condition's
			// globals in front of those added earlier.
			scriptBody = globals + scriptBody;
			
			return crossResult;
		}
		
		
		
		/// <summary>
		/// Emits the assignments of the EL dialect into numbered variables, offset by iteration (0
		/// for the first object, 1 for the second). An object's current time and price go into
		/// value6 and value4 (value7 and value5 for the second object), and a line object's fixed
		/// end into its last time and price, value2 and value0 (value3 and value1), as the cross
		/// script reads them. The conditionName argument is not used.
		/// </summary>
		private string getScriptValueListEL(AlertObject obj, int iteration, string conditionName )
		{
		    string outStr = "";
			switch ( obj.ObjectType )
			{
				case AlertObjectType.Instrument:
					outStr += String.Format("\nvalue{0} = GetServerTime(Symbol);", 6 + iteration);
					outStr += String.Format("\nvalue{2} = GetPrice(\"{0}\",{1},0,1,GetFieldType(\"{0}\",{1}));",
				                            ((CashItem)(obj.Object)).Symbol,
				                            ((CashItem)(obj.Object)).Period,
				                            4 + iteration
					);
					break;
					
				case AlertObjectType.Ind:
					outStr += String.Format("\nvalue{0} = GetServerTime(Symbol);", 6 + iteration);
					outStr += String.Format("\nvalue{3} = iCustom(\"{0}\",\"{1}\",{2},0,0);",                            
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Name,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Symbol,
				                            ((CustomIndicator)(obj.Object)).GetIndicator().Period,
				                            4 + iteration
					);
					break;
					
				case AlertObjectType.HorLine:
					outStr += String.Format("\nvalue{0} = D'2010.01.01 00:00:00';", 6 + iteration);
					outStr += String.Format("\nvalue{1} = {0};", 
				                            ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.'),
				                            4 + iteration
					);
					outStr += String.Format("\nvalue{0} = D'0001.01.01 00:00:00';", 2 + iteration);
					outStr += String.Format("\nvalue{1} = {0};",
				                            ((AlertLine)(obj.Object)).points[0][1].ToString().Replace(',', '.'),
				                            iteration
					);
					break;
				
				case AlertObjectType.VertLine:					
					outStr += String.Format("\nvalue{1} = D'{0}';",  
					                        (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss"),
					                        6 + iteration
					);
					outStr += String.Format("\nvalue{0} = 0.0;", 4 + iteration);
					outStr += String.Format("\nvalue{1} = D'{0}';",
					                        (new DateTime((long)((VerticalLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss"),
					                        2 + iteration
					);
					outStr += String.Format("\nvalue{0} = 1000000.0;", iteration);					
					break;
					
				case AlertObjectType.Line:
					outStr += String.Format("\nvalue{1} = D'{0}';", 
					                        (new DateTime((long)((TrendLine)(obj.Object)).points[0][0])).ToString("yyyy.MM.dd HH:mm:ss"),
					                        6 + iteration
					);
					outStr += String.Format("\nvalue{1} = {0};",  
				                            ((TrendLine)(obj.Object)).points[0][1].ToString().Replace(',', '.'),
				                            4 + iteration
					);					
					outStr += String.Format("\nvalue{1} = D'{0}';",
					                        (new DateTime((long)((TrendLine)(obj.Object)).points[1][0])).ToString("yyyy.MM.dd HH:mm:ss"),
					                        2 + iteration
					);
					outStr += String.Format("\nvalue{1} = {0};",
				                            ((TrendLine)(obj.Object)).points[1][1].ToString().Replace(',', '.'),
				                            iteration
					);
					break;				
			}			
			return outStr;
		}		
		
		/// <summary>
		/// The EL dialect shares the MQL-style expression text.
		/// </summary>
		private string getScriptValueEL(AlertObject obj )
		{
			return getScriptValueMQL ( obj );
		}
		
		/// <summary>
		/// Builds EL statements that assign the result to the variable named conditionName instead
		/// of returning it. State lives in value0 to value8, whose names do not depend on
		/// conditionName.
		/// </summary>
		public string ToScriptEL(string conditionName)
		{
			string outStr = "\n";
			
			if (Object1.ObjectType == AlertObjectType.Empty || Object2.ObjectType == AlertObjectType.Empty)
			{
				// An empty object yields a single assignment of false to the result variable.
				return outStr + conditionName+" = false;\n";
			}
			
			if (ConditionType == ChartAlertConditionType.Less ||
				ConditionType == ChartAlertConditionType.More )
			{				
				// For Less and More, value0 holds Object1's expression and value1 holds Object2's.
				// The text ends in a semicolon for every type except the fallback "0".
				string price1 = "value0 = " + getScriptValueMQL ( Object1 ) + "\n";
				
				string price2 = "value1 = " + getScriptValueMQL ( Object2 ) + "\n";
								
			    string logicLess = "";
			    
			    if (Object2.ObjectType == AlertObjectType.VertLine)
			    {
			    	// With a vertical line, value0 becomes the server time in place of Object1's
			    	// value, and the line's time goes into value1.
			    	price1 = "value0 = GetServerTime(Symbol);\n";
			    	price2 = "value1 = " + getScriptValueEL ( Object2 ) + "\n";
			    	outStr += price1+"\n";
			    	outStr += price2+"\n";
			    	
			    	switch (ConditionType)
			    	{
			    		case ChartAlertConditionType.Less:
							logicLess += "if (value0 < value1) then\n";
							logicLess += "\t"+conditionName+" = true\n";
							logicLess += "else\n";
							logicLess += "\t"+conditionName+" = false;";
							break;
						case ChartAlertConditionType.More:
							logicLess += "if (value0 > value1) then\n";
							logicLess += "\t"+conditionName+" = true\n";
							logicLess += "else\n";
							logicLess += "\t"+conditionName+" = false;";
							break;
			    		
			    	}
			    }
			    else
			    {			
					outStr += price1+"\n";
					outStr += price2+"\n";
					switch (ConditionType)
					{
						case ChartAlertConditionType.Less:
							logicLess += "if (value0 < value1) then\n";
							logicLess += "\t"+conditionName+" = true\n";
							logicLess += "else\n";
							logicLess += "\t"+conditionName+" = false;";
							break;
						case ChartAlertConditionType.More:
							logicLess += "if (value0 > value1) then\n";
							logicLess += "\t"+conditionName+" = true\n";
							logicLess += "else\n";
							logicLess += "\t"+conditionName+" = false;";
							break;
					}
			    }				
				
				outStr += logicLess;
				return outStr + "\n";
			}
			
			
			// Text between braces is an EL comment, so these lines are descriptive only.
			string crossResult = "\n";
			crossResult += "\n{ ";			
			crossResult += "\n To check whether object have crossed use geometry.";
			crossResult += "\n X - time scale, Y - price scale";
			crossResult += "\n Compare values on current time and last time...";
			crossResult += "\n}";			
			crossResult += "\n{ First line points }";
			crossResult += getScriptValueListEL ( Object1, 0, conditionName );
			crossResult += "\n";
			crossResult += "\n{ Second line points }";
			crossResult += getScriptValueListEL ( Object2, 1, conditionName);
			crossResult += "\n";
			crossResult += "\n{ It is first comparing - skip (we have only one point) }";
			// value0 is Object1's remembered price. When it equals -1, the current values are
			// copied into the remembered slots and the result is false for this run.
			crossResult += "\nif (value0 = -1) then";
			crossResult += "\n\tbegin";
			crossResult += "\n\t{ ...but remember values to have next two points }";
			crossResult += "\n\tvalue0 = value4;";
			crossResult += "\n\tvalue1 = value5;";
			crossResult += "\n";
			crossResult += "\n\tvalue2 = value6;";
			crossResult += "\n\tvalue3 = value7;";
			crossResult += "\n";
			crossResult += "\n\t"+conditionName+" = false;";
			crossResult += "\n\tend";
			crossResult += "\nelse";
			crossResult += "\n\tbegin";
			crossResult += "\n\t{ Check crossing }";
			crossResult += "\n";
			crossResult += "\n\t{ Calculate cross point }";
			// CrossLine receives each object's last time, last price, current time and current
			// price from the slots that getScriptValueListEL fills, and its result goes into
			// value8.
			crossResult += "\n\tvalue8 = CrossLine(";
			crossResult += "\n\t{ first object line }";
			crossResult += "\n\tvalue2, value0, value6, value4,";
			crossResult += "\n\t{ second object line }";
			crossResult += "\n\tvalue3, value1, value7, value5);";
			crossResult += "\n";
			crossResult += "\n";
			crossResult += "\n\t{ Remember last values }";
			// As in the other dialects, the remembered slots are updated only after the cross test
			// has read them.
			crossResult += "\n\tvalue0 = value4;";
			crossResult += "\n\tvalue1 = value5;";
			crossResult += "\n\tvalue2 = value6;";
			crossResult += "\n\tvalue3 = value7;";
			crossResult += "\n\n\t{ Analize result }";
			switch (conditionType)
			{
				case ChartAlertConditionType.Cross:
					// The test reads value8, where CrossLine's result is stored.
					crossResult += "\n\tif (value8 = 3) then";
					crossResult += "\n\t\t"+conditionName+" = true";
					crossResult += "\n\telse";
					crossResult += "\n\t\t"+conditionName+" = false";
					break;
				case ChartAlertConditionType.CrossAbove:
					crossResult += "\n\tif (value8 = 3) then";
					crossResult += "\n\t\t"+conditionName+" = true";
					crossResult += "\n\telse";
					crossResult += "\n\t\t"+conditionName+" = false";
					break;
				case ChartAlertConditionType.CrossBelove:
					crossResult += "\n\tif (value8 = 3) then";
					crossResult += "\n\t\t"+conditionName+" = true";
					crossResult += "\n\telse";
					crossResult += "\n\t\t"+conditionName+" = false";
					break;
			}
			// Closes the begin of the else branch, which holds the cross test and the result
			// assignment.
			crossResult += "\nend;";
			
			return crossResult;
		}		
		
	}
}
