using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Status bar panel with the latest news captions running from right to left; a double click
	/// reports the news shown. All tapes move on one shared timer.
	/// </summary>
	public class NewsTape : StatusPanel
	{
		public delegate void NewsClickHandler(News news);

		public static Timer timer = new Timer();
		private const int MaxNews = 10;

		private readonly List<News> news = new List<News>();
		private int offset = 0;
		private bool subscribed = false;

		public event NewsClickHandler NewsDoubleClick;

		static NewsTape()
		{
			timer.Interval = 100;
		}

		public NewsTape()
		{
			timer.Tick += new EventHandler(timer_Tick);
			Reinitialize();
		}

		/// <summary>True while the tape listens to the caches for news.</summary>
		public bool Subscribed
		{
			get { return subscribed; }
			set
			{
				MultiDataCache cache = BaseApplication.App != null ? BaseApplication.App.MultiDataCache : null;
				if (cache == null || value == subscribed)
					return;
				if (value)
					cache.OnNewsAddEvent += new OnAddNewsDelegate(OnNewsAdd);
				else
					cache.OnNewsAddEvent -= new OnAddNewsDelegate(OnNewsAdd);
				subscribed = value;
			}
		}

		/// <summary>Starts (again) from the news of the current caches.</summary>
		public void Reinitialize()
		{
			Subscribed = false;
			Subscribed = true;
			lock (news)
				news.Clear();
			offset = 0;
		}

		private void OnNewsAdd(BaseDataCache sender, News item)
		{
			lock (news)
			{
				news.Insert(0, item);
				if (news.Count > MaxNews)
					news.RemoveAt(news.Count - 1);
			}
		}

		private string TapeText()
		{
			lock (news)
			{
				string s = "";
				foreach (News n in news)
					s += n.Caption + "     ";
				return s;
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			if (!Visible)
				return;
			offset += 2;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string text = TapeText();
			if (text == "")
			{
				base.OnPaint(e);
				return;
			}
			SizeF size = e.Graphics.MeasureString(text, Font);
			if (offset > Width + size.Width)
				offset = 0;
			using (Brush b = new SolidBrush(ForeColor))
				e.Graphics.DrawString(text, Font, b, Width - offset, (Height - size.Height) / 2);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			News shown = null;
			lock (news)
				if (news.Count > 0)
					shown = news[0];
			if (NewsDoubleClick != null && shown != null)
				NewsDoubleClick(shown);
		}
	}

	/// <summary>
	/// Status bar panel with the last quotes of the instruments running from right to left; a
	/// double click reports the instrument under the pointer.
	/// </summary>
	public class InstrumentTape : StatusPanel
	{
		public delegate void InstrumentClickHandler(IInstrument instrument);

		private IInstrument[] instruments = new IInstrument[0];
		private readonly List<KeyValuePair<float, IInstrument>> positions = new List<KeyValuePair<float, IInstrument>>();
		private int offset = 0;

		public event InstrumentClickHandler IstrumentDoubleClick;

		public InstrumentTape()
		{
			NewsTape.timer.Tick += new EventHandler(timer_Tick);
			Reinitialize();
		}

		/// <summary>Takes the instruments of the current caches.</summary>
		public void Reinitialize()
		{
			if (BaseApplication.App != null && BaseApplication.App.MultiDataCache != null)
				instruments = BaseApplication.App.MultiDataCache.getSortedInstruments();
			offset = 0;
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			if (!Visible)
				return;
			offset += 2;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			positions.Clear();
			float x = Width - offset;
			float start = x;
			using (Brush b = new SolidBrush(ForeColor))
			{
				foreach (IInstrument instr in instruments)
				{
					string text = instr.Name;
					if (instr.LastQuote != null)
						text += " " + instr.formatPrice(instr.LastQuote.Bid) + "/" + instr.formatPrice(instr.LastQuote.Ask);
					text += "   ";
					SizeF size = e.Graphics.MeasureString(text, Font);
					e.Graphics.DrawString(text, Font, b, x, (Height - size.Height) / 2);
					positions.Add(new KeyValuePair<float, IInstrument>(x, instr));
					x += size.Width;
				}
			}
			if (x < 0 && x != start)
				offset = 0;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			IInstrument hit = null;
			foreach (KeyValuePair<float, IInstrument> p in positions)
				if (p.Key <= e.X)
					hit = p.Value;
			if (IstrumentDoubleClick != null && hit != null)
				IstrumentDoubleClick(hit);
		}
	}

	/// <summary>
	/// Status bar panel with up to three fields of the active user's account summary; the fields
	/// are AccountItem column numbers (showingNumber).
	/// </summary>
	public class SummaryInfoStatusPanel : StatusPanel, ITicker
	{
		public List<int> showingNumber = new List<int>();

		public void Reinitialize()
		{
			Tick();
		}

		public void Tick()
		{
			if (BaseApplication.App == null || BaseApplication.App.MultiDataCache == null)
				return;
			User user = BaseApplication.App.MultiDataCache.ActiveUser;
			if (user == null || user.Account == null)
			{
				Text = "";
				return;
			}
			AccountItem item = new AccountItem(user.Account, BaseApplication.App.Settings);
			string text = "";
			object value;
			foreach (int column in showingNumber)
			{
				if (column < 0 || column >= item.ColumnCount(null))
					continue;
				text += item.GetColumnParams(column, null).Label + ": " + item.getColumnLabel(column, null, out value) + "  ";
			}
			Text = text.Trim();
		}
	}

	/// <summary>
	/// Status bar panel with the current time, date or both, in local time or the server's time
	/// zone (the ShowLocalTime setting).
	/// </summary>
	public class DateTimePanel : StatusPanel, ITicker
	{
		public enum DateTimePanelType { Time, Date, DateTime }

		public DateTimePanelType type = DateTimePanelType.Time;

		private readonly MultiDataCache cache;
		private readonly ConnectionList connections;
		private readonly SessionSettings settings;

		public DateTimePanel(MultiDataCache cache, ConnectionList connections, SessionSettings settings)
		{
			this.cache = cache;
			this.connections = connections;
			this.settings = settings;
		}

		public void Tick()
		{
			DateTime now = DateTime.Now;
			if (settings != null && !settings.ShowLocalTime && cache != null)
				now = DateTime.UtcNow.AddHours(cache.ServerTimeZone);
			switch (type)
			{
				case DateTimePanelType.Date:
					Text = now.ToShortDateString();
					break;
				case DateTimePanelType.DateTime:
					Text = now.ToShortDateString() + " " + now.ToLongTimeString();
					break;
				default:
					Text = now.ToLongTimeString();
					break;
			}
		}
	}
}
