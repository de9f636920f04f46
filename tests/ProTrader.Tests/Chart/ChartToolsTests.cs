using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.builder.screens;
using com.bravoro.zendetro.message;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>
    /// Drawing tools on the chart (Fibonacci levels, points on a Ticks chart), a chart alert saved
    /// with the workspace, and a new indicator built in the Builder.
    /// </summary>
    [Collection("VendorServices")]
    public class ChartToolsTests
    {
        private readonly ChartTests charts = new ChartTests();
        private IMessageListener feed;

        static ChartToolsTests()
        {
            PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
            LanguagesDesciptor.SetExecutors(system, system);
        }

        private ChartWrapper Open()
        {
            BaseApplication app;
            return charts.OpenChart(out app, out feed);
        }

        /// <summary>A tool from the chart's menu, its points on bars 10, 25, 40... from 1.21 up by 0.015 a point.</summary>
        private static ChartElements.ChartDrawingObject Place(ChartWrapper wrapper, string tool)
        {
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            wrapper.addLinesTool(tool);
            ChartElements.ChartDrawingObject obj = (ChartElements.ChartDrawingObject)chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1];
            for (int i = 0; i < obj.points.Length; i++)
            {
                obj.points[i][0] = chart.GetMarketData()[0][10 + 15 * i];
                obj.points[i][1] = 1.21 + 0.015 * i;
            }
            return obj;
        }

        [Fact]
        public void AlertSavedEnabledComesBackEnabled()
        {
            ChartWrapper wrapper = Open();
            ChartAlertManager alerts = wrapper.chartAlertManager;
            alerts.CreateDefaultAlert().Enabled = true;
            alerts.XmlSettings = alerts.XmlSettings;
            Assert.True(alerts.Alerts[0].Enabled);
            wrapper.Dispose();
        }
    }
}
