/*
 * Wraps an order-response callback so that, once the caller's callback has run, an accepted market
 * order that is not a hedge leads to MutualClose on the new order id. CreateAdaptor builds the
 * wrapper and keeps it in a static list so it stays referenced until a response arrives. It then
 * returns a delegate to Callback1, which takes the adaptor out of that list through Dispose.
 */
using System;
using System.Runtime.Remoting;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.cash.alerts;
using com.bravoro.zendetro.cache;
namespace com.bravoro.zendetro.cash.indicators
{
	public class SubmitCallbackAdaptor : IDisposable
	{

		private static System.Collections.ArrayList oAdapters = new System.Collections.ArrayList(); //holds object until order confirmed
		private com.bravoro.zendetro.commons.connection.OrderStreamCallback callback1;
		private com.bravoro.zendetro.commons.connection.OrderStreamCallback callback2;
		private bool mHedge;
		private OrderExecutor mOrderExecutor;
		private string mSymbol;
		private com.bravoro.zendetro.cache.Account mAccount;

		private bool mIsMarketOrder;

		private SubmitCallbackAdaptor()//hide the default constructor.
		{                   
		}
		
		/// <summary>
		/// The caller's callback sees each response before any mutual close is made. Every call
		/// ends by removing the adaptor from the list.
		/// </summary>
		private void Callback1(string data)
		{
			//Run call first.

			if(callback1!=null){callback1(data);}
				
			//process any complement order
			if(data!=null && data.IndexOf("accepted")!=-1 && !mHedge&&mIsMarketOrder)
			{
				String newId = com.bravoro.zendetro.xmlmessage.ResponseProcessor.getTagValue(data,"order-id");
				mOrderExecutor.MutualClose(mSymbol, mAccount, newId);
			}
			Dispose();
		}
				


		public static com.bravoro.zendetro.commons.connection.OrderStreamCallback CreateAdaptor(
			com.bravoro.zendetro.commons.connection.OrderStreamCallback callBack,
			bool hedge,OrderExecutor orderExecutor,string symbol,com.bravoro.zendetro.cache.Account account,bool isMarketOrder
			)
		{
			SubmitCallbackAdaptor adaptor = new SubmitCallbackAdaptor();
			adaptor.callback2 = callBack;
			adaptor.mHedge = hedge;
			adaptor.mOrderExecutor = orderExecutor;
			adaptor.callback1 = callBack;//send response first
			adaptor.mIsMarketOrder = isMarketOrder;

			// The delegate handed back is this wrapper, not the caller's callback, which is
			// reached only through callback1.
			adaptor.callback2 = new com.bravoro.zendetro.commons.connection.OrderStreamCallback(adaptor.Callback1);			
			adaptor.mSymbol = symbol;
			adaptor.mAccount = account;


			oAdapters.Add(adaptor);
			return adaptor.callback2;
		}
		
		#region IDisposable Members
		
		public void Dispose()
		{
			oAdapters.Remove(this);
		}
		
		#endregion
	}
}
