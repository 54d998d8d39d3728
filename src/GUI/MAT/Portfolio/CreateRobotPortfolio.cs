using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TA.Portfolio;

namespace GUI.MAT.Portfolio
{
    /// <summary>
    /// Создание портфеля роботов: the robots of the portfolio (Items, each tested on recent data by
    /// RobotPortfolioItem.StartTestAsync) with their yield, drawdown, price and lots; the sum
    /// entered is spread in whole lots over the robots taken (PortfolioDistributor). BaseForm hosts
    /// it as the control it is handed.
    /// </summary>
    public class CreateRobotPortfolio : ADControl
    {
        private readonly PortfolioDistributor _distributor = new PortfolioDistributor();
        private readonly DataGridView _grid;
        private readonly NumericUpDown _sum;

        public CreateRobotPortfolio(BaseForm parent)
            : base(parent)
        {
            Type = FormType.CreateRobotPortfolio;
            Items = new BindingList<RobotPortfolioItem>();
            _grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = true, DataSource = Items, Name = "gridRobots" };
            _sum = new NumericUpDown { Dock = DockStyle.Fill, Maximum = decimal.MaxValue, DecimalPlaces = 2, Name = "editSum" };
            var distribute = new Button { Dock = DockStyle.Right, Width = 110, Text = "Распределить", Name = "buttonDistribute" };
            distribute.Click += (s, e) => Distribute();
            var panel = new Panel { Dock = DockStyle.Bottom, Height = 26 };
            panel.Controls.Add(_sum);
            panel.Controls.Add(distribute);
            Controls.Add(_grid);
            Controls.Add(panel);
        }

        public BindingList<RobotPortfolioItem> Items { get; private set; }

        /// <summary>
        /// Spreads the sum over the robots taken; a sum below the smallest that buys every taken
        /// robot a lot of the dearest instrument is raised to it.
        /// </summary>
        private void Distribute()
        {
            _distributor.Init(Items.Cast<IPortfolioItem>().ToList(), Items.Select(i => i.MarketBoardName).FirstOrDefault());
            _sum.Value = Math.Max(_sum.Value, (decimal)_distributor.MinimumSum);
            _distributor.Distribute((double)_sum.Value);
            _grid.Refresh();
        }
    }
}
