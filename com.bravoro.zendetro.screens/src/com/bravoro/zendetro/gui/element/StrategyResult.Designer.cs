using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
namespace com.bravoro.zendetro.gui.element
{
    public class StrategyResult : UserControl
    {
        // Текущая стратегия
        private Strategy current_strategy;
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StrategyResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "StrategyResult";
            this.Size = new System.Drawing.Size(271, 89);
            this.ResumeLayout(false);

        }

        #endregion
        public StrategyResult()
        {
            InitializeComponent();
            current_strategy = null;
            LockableMenu l = new LockableMenu();
            SelectedTableNew n = new SelectedTableNew(new StrategyTradeItem(BaseApplication.App.Settings),l);
            n.BringToFront(); n.Dock = DockStyle.Fill; n.table.AutoShrink = true;
            Controls.Add(n);

        }
        public StrategyResult(MultiDataCache cache)
            : this()
        {
        }
        // Отобразить стратегию
        public void Populate(Strategy strat)
        {
            this.current_strategy = strat;
        }
        // очистить
        public void Clear()
        {
        }
    }
}
