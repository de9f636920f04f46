using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Painting of the order tile into its back buffer, and the actions of its hot areas.
    /// </summary>
    internal partial class OrderCell
    {
        private Order CellOrder
        {
            get
            {
                OrderItem oi = item as OrderItem;
                return oi == null ? null : oi.Order;
            }
        }

        /// <summary>
        /// Runs the action of a clicked area (SetTP, SetSL, DelTP, DelSL, Modify, Cancel) on the
        /// tile's order, then redraws.
        /// </summary>
        private void RunAction(string action)
        {
            Order order = CellOrder;
            if (order != null)
            {
                switch (action)
                {
                    case "SetTP":
                    case "SetSL":
                    case "Modify":
                        ModifyOrderScreen.ShowModifyScreen(order);
                        break;
                    case "DelTP":
                        ModifyOrderScreen.DelSLTPPrice(order, ModifyOrderScreen.TP);
                        break;
                    case "DelSL":
                        ModifyOrderScreen.DelSLTPPrice(order, ModifyOrderScreen.SL);
                        break;
                    case "Cancel":
                        order.DataCache.OrderExecutor.CancelOrder(order.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { Utils.ProcessResponceCallback(callBackObj); });
                        break;
                }
            }
            DrawToImageBack();
            Invalidate();
        }

        /// <summary>
        /// Paints the whole tile into backBuffer: the header in the side's colour with the symbol
        /// and side, the take-profit and stop-loss rows, quantity, price, current price and their
        /// difference, and the Modify and Cancel buttons; the hovered button is highlighted and a
        /// selected tile gets a red frame.
        /// </summary>
        private void DrawToImageBack()
        {
            using (Graphics g = Graphics.FromImage(backBuffer))
            {
                int w = backBuffer.Width;
                int h = backBuffer.Height;
                g.Clear(Color.White);

                // header
                Rectangle header = new Rectangle(0, 0, w, rowHeight);
                g.FillRectangle(IsBuy ? buyHeaderBrush : sellHeaderBrush, header);
                g.DrawString(symbol, headerFont, blackBrush, new Rectangle(4, 0, w - 40, rowHeight), new StringFormat { LineAlignment = StringAlignment.Center });
                g.DrawString(sideLabel, titleFont, IsBuy ? deepGreenBrush : deepRedBrush, topRightButtonRect, centerFormat);

                // take profit row
                DrawLevel(g, takeProfitButtonRect, takeProfitCheckRect, takeProfitCheckArea, "TP", takeProfitLabel, hasTakeProfit, greenBrush);
                // quantity and price rows
                int y = rowHeight + 27;
                g.DrawString(quantityText + ": " + column5Label, quantityFont, charcoalBrush, 2, y);
                g.DrawString(priceText + ": " + priceLabel, valueFont, charcoalBrush, w / 2, y);
                y += 13;
                g.DrawString(currentPriceText + ": " + currentPriceLabel, normalFont, charcoalBrush, 2, y);
                g.DrawString(priceDifference, positionFont, priceDifference.StartsWith("-") ? deepRedBrush : darkGreenBrush, w - 60, y);
                // stop loss row
                DrawLevel(g, stopLossButtonRect, stopLossCheckRect, stopLossCheckArea, "SL", stopLossLabel, hasStopLoss, deepRedBrush);

                // buttons
                DrawButton(g, modifyButtonArea, modifyButtonRect, modifyText);
                DrawButton(g, cancelButtonArea, cancelButtonRect, cancelText);

                g.DrawRectangle(grayPen, 0, 0, w - 1, h - 1);
                if (selected)
                    g.DrawRectangle(thickRedPen, 1, 1, w - 2, h - 2);
            }
        }

        private void DrawLevel(Graphics g, Rectangle button, Rectangle check, Rectangle checkArea, string name, string label, bool present, Brush valueBrush)
        {
            if (button.Width == 0)
                return;
            bool hot = button.Contains(mousePosition);
            g.DrawString(name, hot ? smallUnderlineFont : smallFont, hot ? blackBrush : dimGrayBrush, button);
            if (present)
            {
                bool checkHot = check.Contains(mousePosition);
                g.FillRectangle(checkHot ? translucentRedBrush : lightGreenBrush, checkArea);
                g.DrawRectangle(checkHot ? lightRedPen : grayPen, check);
                g.DrawString(label, valueFont, valueBrush, checkArea.Right + 3, check.Top - 2);
            }
        }

        private void DrawButton(Graphics g, Rectangle area, Rectangle rect, string text)
        {
            bool hot = rect.Contains(mousePosition);
            g.FillRectangle(hot ? translucentGreenBrush : softGreenBrush, rect);
            g.DrawRectangle(grayPen, rect);
            g.DrawString(text, hot ? smallUnderlineFont : smallFont, blackBrush, rect, centerFormat);
        }
    }
}
