/*
 * A message that carries only a currency name and sets its code to CODE_ADD_CURRENCYEXPOSITION
 * when built; CopyMessageTo copies the currency into another instance.
 */
using System;


namespace com.bravoro.zendetro.message
{
	/// <summary>
	/// Summary description for AddCurrencyExpositionMessage.
	/// </summary>
    public class AddCurrencyExpositionMessage : Message
    {

        #region Properties

        public virtual String Currency
        {
		  get {return fCurrency;}
		  set {fCurrency=value;}
        }

        #endregion //Properties

        #region Public methods

        /// <summary>
        /// Copies each field of this message to the specified message.
        /// </summary>
        public override void CopyMessageTo(Message msg)
        {
            //fields
            AddCurrencyExpositionMessage addCurrencyMsg = (AddCurrencyExpositionMessage)msg;
            // The cast throws InvalidCastException unless msg is an AddCurrencyExpositionMessage,
            // and only Currency is copied here.
            addCurrencyMsg.fCurrency = fCurrency;
        }

        #endregion //Public methods

        #region Constructors

        public AddCurrencyExpositionMessage() : base()
        {
            // Sets the code used to identify this message type.
            Code = CODE_ADD_CURRENCYEXPOSITION;
        }

        #endregion //Constructors

        #region Private fields

        private string fCurrency;

        #endregion //Private fields

    }
}
