// The chart's canvas (ChartPanel), its tools and the tool factory are internal; the tests reach them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ProTrader.Tests")]
