/*
 * Holds one instrument's description as a Message: naming, routes, lot sizes, price step,
 * expiries, precision, trading flags, swaps, margin sizes and open, close, high, low and volume
 * values. Every property only stores and returns its field, except StrikeIncrement, whose setter
 * replaces zero. The constructor sets the message Code to 2, and CopyMessageTo copies part of the
 * state onto another InstrumentMessage by writing its fields directly.
 */
using System;

namespace com.bravoro.zendetro.message {
	/// <summary>
	/// Cообщение с описанием инструмента
	/// </summary>
	[Serializable]
	public class InstrumentMessage : Message {
		/// <summary>
		/// Starts as an empty string rather than null, so RoutesSupported reads "" until it is set.
		/// </summary>
		private string routesSupported = "";
		/// <summary>
		/// Default step for StrikeIncrement until the server sends one.
		/// </summary>
		private float priceIncrement = 0.00001f;
		/// <summary>
		/// Starts at -1 rather than 0; CopyMessageTo passes it on unchanged, so a copy made before
		/// TypeId is set also holds -1.
		/// </summary>
		private int typeId = -1;


		/// <summary>
		/// The string fields here stay null until their properties are set.
		/// </summary>
		private string name;
		private string descr;
		private int lotSize;
		private float pointSize;
		private string exp1;
		private string exp2;
		private byte precision;
		/// <summary>
		/// AllowSpot and IsTradable default to true, while AllowOptions defaults to false.
		/// </summary>
		private bool allowSpot = true;
		private bool allowOptions;
		/// <summary>
		/// Default lot size for options until the message sets another.
		/// </summary>
		private int lotSizeOptions = 10000;
		private bool isTradable = true;
		private float swapBuy;
		private float swapSell;
		private int sortId;
		
		/// <summary>
		/// Margin sizes in four groups of suffix 10, 25, 50 and none, for both init and hold; all
		/// eight, plus the hedged size, are copied by CopyMessageTo.
		/// </summary>
		private float initMarginCallSize10;
		private float initMarginCallSize25;
		private float initMarginCallSize50;
		private float initMarginCallSize;
		private float holdMarginCallSize10;
		private float holdMarginCallSize25;
		private float holdMarginCallSize50;
		private float holdMarginCallSize;
		/// <summary>
		/// Exposed through the Divider property; the field keeps the spelling devider.
		/// </summary>
		private float devider;
		private int calculateMarginType;
		private int historyType;
		private float hedgedMarginCallSize;
		
		/// <summary>
		/// Exposed as Open, Close, Hight, Low and Volume; all five are float and all are copied by
		/// CopyMessageTo.
		/// </summary>
		private float dblOpen;
		private float dblClose;
		private float dblHight;
		private float dblLow;
		private float dblVolume;


		public virtual int TypeId {
			get {
				return this.typeId;
			}

			set {
				this.typeId = value;
			}
		}

		
		
		public virtual string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.name = value;
			}
		}

		public virtual string RoutesSupported {
			get {
				return this.routesSupported;
			}

			set {
				this.routesSupported = value;
			}
		}



		public virtual string Descr
		{
			get
			{
				return this.descr;
			}

			set
			{
				this.descr = value;
			}
		}

		public virtual int LotSize
		{
			get
			{
				return this.lotSize;
			}

			set
			{
				this.lotSize = value;
			}
		}

		public virtual float PointSize
		{
			get
			{
				return this.pointSize;
			}

			set
			{
				this.pointSize = value;
			}
		}

		/// <summary>
		/// Reads and writes the priceIncrement field, so StrikeIncrement and the price step are the
		/// same value.
		/// </summary>
		public virtual float StrikeIncrement {
			get {
				return this.priceIncrement;
			}

			set {
				// Zero is replaced with 0.00001 so later division or rounding by the step never
				// uses zero.
				if (value == 0) {
					// Only an exact zero is replaced; a negative step such as -0.5 is stored as
					// given.
					value = 0.00001f;
				}
				this.priceIncrement = value;
			}
		}

		public virtual string Exp1
		{
			get
			{
				return this.exp1;
			}

			set
			{
				this.exp1 = value;
			}
		}

		public virtual string Exp2
		{
			get
			{
				return this.exp2;
			}

			set
			{
				this.exp2 = value;
			}
		}

		/// <summary>
		/// Held as a byte, so the value is limited to 0 through 255.
		/// </summary>
		public virtual byte Precision
		{
			get
			{
				return this.precision;
			}

			set
			{
				this.precision = value;
			}
		}

		public virtual bool AllowSpot
		{
			get
			{
				return this.allowSpot;
			}

			set
			{
				this.allowSpot = value;
			}
		}

		public virtual bool AllowOptions
		{
			get
			{
				return this.allowOptions;
			}

			set
			{
				this.allowOptions = value;
			}
		}

		/// <summary>
		/// This property and the ones after it through HedgedMarginCallSize are not virtual, so a
		/// subclass cannot override them, unlike the properties above and the Open to Volume ones
		/// below.
		/// </summary>
		public int LotSizeOptions
		{
			get
			{
				return this.lotSizeOptions;
			}

			set
			{
				this.lotSizeOptions = value;
			}
		}

		public bool IsTradable
		{
			get
			{
				return this.isTradable;
			}

			set
			{
				this.isTradable = value;
			}
		}

		public float SwapBuy
		{
			get
			{
				return this.swapBuy;
			}

			set
			{
				this.swapBuy = value;
			}
		}

		public float SwapSell
		{
			get
			{
				return this.swapSell;
			}

			set
			{
				this.swapSell = value;
			}
		}

		
		public int SortId
		{
			get
			{
				return this.sortId;
			}

			set
			{
				this.sortId = value;
			}
		}

		public float InitMarginCallSize10
		{
			get
			{
				return this.initMarginCallSize10;
			}

			set
			{
				initMarginCallSize10 = value;
			}
		}

		public float InitMarginCallSize25
		{
			get
			{
				return this.initMarginCallSize25;
			}

			set
			{
				initMarginCallSize25 = value;
			}
		}

		public float InitMarginCallSize50
		{
			get
			{
				return this.initMarginCallSize50;
			}

			set
			{
				initMarginCallSize50 = value;
			}
		}

		public float InitMarginCallSize
		{
			get
			{
				return this.initMarginCallSize;
			}

			set
			{
				initMarginCallSize = value;
			}
		}

		public float HoldMarginCallSize10
		{
			get
			{
				return this.holdMarginCallSize10;
			}

			set
			{
				holdMarginCallSize10 = value;
			}
		}

		public float HoldMarginCallSize25
		{
			get
			{
				return this.holdMarginCallSize25;
			}

			set
			{
				holdMarginCallSize25 = value;
			}
		}

		public float HoldMarginCallSize50
		{
			get
			{
				return this.holdMarginCallSize50;
			}

			set
			{
				holdMarginCallSize50 = value;
			}
		}

		public float HoldMarginCallSize
		{
			get
			{
				return this.holdMarginCallSize;
			}

			set
			{
				holdMarginCallSize = value;
			}
		}

		/// <summary>
		/// Unlike StrikeIncrement, this setter stores zero as given.
		/// </summary>
		public float Divider
		{
			get
			{
				return this.devider;
			}

			set
			{
				this.devider = value;
			}
		}

		public int CalculateMarginType
		{
			get
			{
				return this.calculateMarginType;
			}

			set
			{
				this.calculateMarginType = value;
			}
		}

		public int HistoryType
		{
			get
			{
				return this.historyType;
			}

			set
			{
				historyType = value;
			}
		}

		public float HedgedMarginCallSize
		{
			get
			{
				return this.hedgedMarginCallSize;
			}

			set
			{
				hedgedMarginCallSize = value;
			}
		}
		
		public virtual float Open
		{
			get
			{
				return this.dblOpen;
			}

			set
			{
				this.dblOpen = value;
			}
		}

		public virtual float Close
		{
			get
			{
				return this.dblClose;
			}

			set
			{
				this.dblClose = value;
			}
		}

		public virtual float Hight
		{
			get
			{
				return this.dblHight;
			}

			set
			{
				this.dblHight = value;
			}
		}

		public virtual float Low
		{
			get
			{
				return this.dblLow;
			}

			set
			{
				this.dblLow = value;
			}
		}

		public virtual float Volume
		{
			get
			{
				return this.dblVolume;
			}

			set
			{
				this.dblVolume = value;
			}
		}

		

		/// <summary>
		/// Конструктор, по умолчанию с кодом 2 - сообщение содержит описания инструмент объединенных (тикер + бид)
		/// </summary>
		public InstrumentMessage() {
			// Code 2 marks a combined instrument description (ticker plus bid).
			Code = 2;
		}



		/// <summary>
		/// msg must be an InstrumentMessage or the cast throws. Swap, sort, tradable, options,
		/// margin-type and history-type fields are not copied.
		/// </summary>
		public override void CopyMessageTo(Message msg) {
			InstrumentMessage instrumentMessage = (InstrumentMessage)msg;
			
			// Fields are assigned directly, so any override of their virtual properties in a
			// subclass is not called for these copies.
			instrumentMessage.typeId = this.typeId;
			instrumentMessage.name = this.name;
			instrumentMessage.descr = this.descr;
			// Goes through the property setter, unlike the field copies around it.
			instrumentMessage.RoutesSupported = this.RoutesSupported;
			instrumentMessage.lotSize = this.lotSize;
			instrumentMessage.pointSize = this.pointSize;
			instrumentMessage.exp1 = this.exp1;
			instrumentMessage.exp2 = this.exp2;
			instrumentMessage.precision = this.precision;
			// Price and volume values are copied as a set, so the copy shows the same bar as the
			// source.
			instrumentMessage.dblOpen = this.dblOpen;
			instrumentMessage.dblClose = this.dblClose;
			instrumentMessage.dblHight = this.dblHight;
			instrumentMessage.dblLow = this.dblLow;
			instrumentMessage.dblVolume = this.dblVolume;
			// Hold, init and hedged margin sizes are copied; CalculateMarginType, which sits
			// beside them, is not.
			instrumentMessage.holdMarginCallSize10 = this.holdMarginCallSize10;
			instrumentMessage.holdMarginCallSize25 = this.holdMarginCallSize25;
			instrumentMessage.holdMarginCallSize50 = this.holdMarginCallSize50;
			instrumentMessage.holdMarginCallSize = this.holdMarginCallSize;
			instrumentMessage.initMarginCallSize10 = this.initMarginCallSize10;
			instrumentMessage.initMarginCallSize25 = this.initMarginCallSize25;
			instrumentMessage.initMarginCallSize50 = this.initMarginCallSize50;
			instrumentMessage.initMarginCallSize = this.initMarginCallSize;
			instrumentMessage.hedgedMarginCallSize = this.hedgedMarginCallSize;
			instrumentMessage.devider = this.devider;
			// Copied straight to the field, so the StrikeIncrement setter and its zero check do
			// not run here.
			instrumentMessage.priceIncrement = this.priceIncrement;
		}
	}
}
