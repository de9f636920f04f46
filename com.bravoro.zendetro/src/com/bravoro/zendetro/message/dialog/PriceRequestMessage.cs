/*
 * Holds the fields of a price request: dialog, order, symbol, amount, PIN, market and type values.
 * Its constructor tags it with code 4, and CopyMessageTo copies these fields into another
 * instance.
 */
namespace com.bravoro.zendetro.message.dialog
{

	public class PriceRequestMessage : Message
	{
		private string _market;
		public string BstrMarket
		{
			get {return _market;}
			set {_market=value;}
		}

		private string _OrderId;
		private int _DialogId;

		public int special;
		public string BoundToOrderId;
		public int Type;
		public int OperationType;

		public virtual int DialogId
		{
			get {return (_DialogId);}
			set {_DialogId = value;}
		}

		public virtual string OrderId
		{
			get {return (_OrderId);}
			set {_OrderId = value;}
		}

		private string _Pin;
		public virtual string Pin
		{
			get {return (_Pin);}
			set {_Pin = value;}
		}

		private float _Amount;

		public virtual float Amount
		{
			get {return (_Amount);}
			set {_Amount = value;}
		}

		private string _Symbol;

		public virtual string Symbol
		{
			get {return (_Symbol);}
			set {_Symbol = value;}
		}

		public PriceRequestMessage()
		{
			Code = CODE_PRICEREQUEST;
		}

		/// <summary>
		/// The cast throws InvalidCastException unless msg is a PriceRequestMessage.
		/// base.CopyMessageTo is not called and the market field behind BstrMarket is not copied,
		/// so the target keeps its own Code, VendorName and market.
		/// </summary>
		public override void CopyMessageTo(Message msg)
		{
			PriceRequestMessage prm = (PriceRequestMessage) msg;
			prm._DialogId = this._DialogId;
			prm._OrderId = this._OrderId;
			prm.special = this.special;
			prm.BoundToOrderId = this.BoundToOrderId;
			prm.Type = this.Type;
			prm.OperationType = this.OperationType;
			prm._Pin = this._Pin;
			prm._Symbol = this._Symbol;
			prm._Amount = this._Amount;
		}
	}

}
