using System;
using System.Collections.Generic;
using System.Drawing;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.chart.graph.tools;
using Protocol;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// One side of an alert condition: the chart object it watches (a cash item, an indicator,
	/// a trend, horizontal or vertical line) and, while loading, the relation naming it.
	/// </summary>
	public class AlertObject
	{
		public ChartAlertCondition condition;
		public AlertObejctRelation relation;
		private object obj;
		private AlertObjectType objectType = AlertObjectType.Empty;

		public AlertObject(ChartAlertCondition condition)
		{
			this.condition = condition;
		}

		public object Object
		{
			get { return obj; }
		}

		public AlertObjectType ObjectType
		{
			get { return objectType; }
		}

		public void SetObject(AlertObjectDrop data)
		{
			if (data == null)
			{
				obj = null;
				objectType = AlertObjectType.Empty;
				return;
			}
			obj = data.Object;
			objectType = data.ObjectType;
		}
	}

	/// <summary>
	/// A chart object dropped onto (or chosen for) a condition side, with its alert type.
	/// </summary>
	public class AlertObjectDrop
	{
		public readonly object Object;
		public readonly AlertObjectType ObjectType;

		public AlertObjectDrop(object o)
		{
			Object = o;
			ObjectType = TypeOf(o);
		}

		public static AlertObjectType TypeOf(object o)
		{
			if (o is CashItem) return AlertObjectType.Instrument;
			if (o is CustomIndicator) return AlertObjectType.Ind;
			if (o is MarkerPresets.AlertLine) return AlertObjectType.HorLine;
			if (o is Alerts.VerticalLine) return AlertObjectType.VertLine;
			if (o is Indicators.TrendLine) return AlertObjectType.Line;
			return AlertObjectType.Empty;
		}
	}

	/// <summary>
	/// A saved reference to a condition side ("type|name|period", the name being the symbol,
	/// the indicator name or the alert ID of a line, which the chart matches in the period
	/// slot); the chart resolves it to an object.
	/// </summary>
	public class AlertObejctRelation
	{
		public AlertObject AlertObject;
		public AlertObjectType ObjectType;
		public string Name = "";
		public int Period;

		public static string GetCode(AlertObject obj)
		{
			if (obj == null || obj.ObjectType == AlertObjectType.Empty)
				return "";
			string name = "";
			int period = 0;
			switch (obj.ObjectType)
			{
				case AlertObjectType.Instrument:
					name = ((CashItem)obj.Object).Symbol;
					period = ((CashItem)obj.Object).Period;
					break;
				case AlertObjectType.Ind:
					name = ((CustomIndicator)obj.Object).Name;
					break;
				default:
					IAlertTool tool = obj.Object as IAlertTool;
					name = tool != null ? tool.ID : "";
					int.TryParse(name, out period);
					break;
			}
			return ((int)obj.ObjectType) + "|" + name + "|" + period;
		}

		public static AlertObejctRelation CreateByCode(string code, ChartAlertCondition condition, bool first)
		{
			if (string.IsNullOrEmpty(code))
				return null;
			string[] parts = code.Split('|');
			AlertObejctRelation r = new AlertObejctRelation();
			r.ObjectType = (AlertObjectType)int.Parse(parts[0]);
			r.Name = parts.Length > 1 ? parts[1] : "";
			r.Period = parts.Length > 2 ? int.Parse(parts[2]) : 0;
			r.AlertObject = first ? condition.Object1 : condition.Object2;
			if (condition.alert != null)
				condition.alert.relations.Add(r);
			return r;
		}
	}

	/// <summary>The condition groups of an alert; the alert fires when all of a group hold.</summary>
	public class ChartAlertConditionList
	{
		public ChartAlert alert;
		public List<ChartAlertCondition> Conditions = new List<ChartAlertCondition>();

		public ChartAlertConditionList(ChartAlert alert)
		{
			this.alert = alert;
		}
	}

	/// <summary>A condition row of the alert editor with the areas its parts were painted in.</summary>
	public class ConditionRow
	{
		public ChartAlertCondition condition;
		public int pressItem = -1;
		public Rectangle spotSymbol1;
		public Rectangle spotSymbol2;
		public Rectangle spotOper;
		public Rectangle spotDelete;
		public Rectangle spotPosition;
	}

	/// <summary>
	/// A segment of a condition side: from (lastTime, lastPrice) to (time, price).
	/// </summary>
	public class CheckPoint
	{
		public long lastTime;
		public double lastPrice;
		public long time;
		public double price;

		/// <summary>
		/// Where the two segments meet: inside both (ctInBounds), at an end of one
		/// (ctOnBounds), on the same line (ctSameLine), parallel, or outside.
		/// </summary>
		public static CrossResult getCrossPoint(CheckPoint a, CheckPoint b)
		{
			CrossResult r = new CrossResult();
			double x1 = a.lastTime, y1 = a.lastPrice, x2 = a.time, y2 = a.price;
			double x3 = b.lastTime, y3 = b.lastPrice, x4 = b.time, y4 = b.price;
			double d = (x2 - x1) * (y4 - y3) - (y2 - y1) * (x4 - x3);
			double na = (x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3);
			if (d == 0)
			{
				r.typeResult = na == 0 ? PointRelation.ctSameLine : PointRelation.ctParallel;
				return r;
			}
			double ua = na / d;
			double ub = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) / d;
			r.toPt.time = (long)(x1 + ua * (x2 - x1));
			r.toPt.price = y1 + ua * (y2 - y1);
			if (ua > 0 && ua < 1 && ub > 0 && ub < 1)
				r.typeResult = PointRelation.ctInBounds;
			else if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
				r.typeResult = PointRelation.ctOnBounds;
			else
				r.typeResult = PointRelation.ctOutBounds;
			return r;
		}
	}

	public class CrossResult
	{
		internal PointRelation typeResult = PointRelation.ctParallel;
		public CheckPoint toPt = new CheckPoint();
	}
}
