/*
 * An alert line tied to an order: the constructor keeps the order id, splits the caption on
 * semicolons into upper, lower and extra text, and sets the line colour to red.
 */
using System;

using Protocol;
using ChartElements;
using MarkerPresets;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

namespace App.Studies
{
    internal class OrderAlertLine : AlertLine
    {
        double price;
        string lowerText;
        string extraText;
        string orderId = "";
        string upperText = "";
        public OrderAlertLine(ChartPanel p, int stick, string orderId, string upText) : base(p, stick)
        {
            // With "a;b" the upper text is a and the lower text b, and "a;b;c" adds c as extra
            // text, with any further parts dropped. Without a semicolon, the whole caption, null
            // included, stays as the upper text.
            if (upText != null && upText.Contains(";"))
            {
                string[] split = upText.Split(';');
                upperText = split[0];
                lowerText = split[1];
                if (split.Length > 2)
                {
                    extraText = split[2];
                }
            }
            else
            {
                upperText = upText;
            }
            this.orderId = orderId;
            color2 = System.Drawing.Color.Red.ToArgb();
        }
    }
}
