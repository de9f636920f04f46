using System;

/// <summary>
/// Matches the callback passed to SetCallbackFunction.
/// </summary>
internal delegate void FeedCallback(int x, int y);
internal delegate void QuoteMessageHandler(object sender, String data);
