using System;

/// <summary>
/// Matches the callback passed to SetCallbackFunction.
/// </summary>
internal delegate void FeedCallback(int x, int y);
internal delegate void QuoteMessageHandler(object sender, String data);
/// <summary>
/// Receives each quote message a QuoteBuilder sends out.
/// </summary>
internal delegate void DataHandler(object sender, com.bravoro.zendetro.message.QuoteMessage message);
