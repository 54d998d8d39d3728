using GUI.MAT.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TA.Portfolio;

namespace GUI.MAT.Portfolio
{
    /// <summary>
    /// Test RobotItem for TestPortfolio
    /// </summary>
    public class RobotPortfolioItem : INotifyPropertyChanged, IPortfolioItem
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the robot parameters dto.
        /// </summary>
        public Core.Classes.RobotParametersDto RobotParametersDto { get; private set; }

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Every change notification goes through MainForm.ExecuteAction instead of raising
            // PropertyChanged directly on the calling thread.
            MainForm.ExecuteAction((cc) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)), null, null);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in progress.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is in progress; otherwise, <c>false</c>.
        /// </value>
        public bool IsInProgress { get; private set; }

        /// <summary>
        /// The test runner
        /// </summary>
        private TestRunner testRunner;

        private string errorMessage;
        private string currentAction;
        private double currentYield;
        private double currentDrawDown;
        private double currentPrice;
        private int lotSize;
        private bool isEnabled;
        private int buyQuantity;
        private bool created;

        /// <summary>
        /// Initializes a new instance of the <see cref="RobotPortfolioItem"/> class.
        /// </summary>
        /// <param name="robotParametersDto">The robot parameters dto.</param>
        /// <param name="testRunner">The test runner.</param>
        public RobotPortfolioItem(Core.Classes.RobotParametersDto robotParametersDto, TestRunner testRunner)
        {
            this.testRunner = testRunner;
            RobotParametersDto = robotParametersDto;
            Ticker = robotParametersDto.TradingInputStr;
            Algorithm = robotParametersDto.AlgorithmName;
            OriginalId = robotParametersDto.OriginalId;
            MarketBoardName = robotParametersDto.MarketBoardName;
        }

        /// <summary>
        /// Gets the ticker.
        /// </summary>
        public string Ticker { get; private set; }

        /// <summary>
        /// Gets the algorithm.
        /// </summary>
        public string Algorithm { get; private set; }

        /// <summary>
        /// Gets the name of the market board.
        /// </summary>
        public string MarketBoardName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        public bool HasError { get { return !string.IsNullOrWhiteSpace(ErrorMessage); } }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                // A non-blank message ends progress and re-enables the item. Null or blank only
                // stores the value and leaves IsInProgress and IsEnabled unchanged.
                errorMessage = value;
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    IsInProgress = false;
                    IsEnabled = true;
                }
                // HasError has no notification of its own, so listeners re-read it when
                // ErrorMessage changes.
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current action.
        /// </summary>
        public string CurrentAction
        {
            get { return currentAction; }
            private set
            {
                currentAction = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current yield.
        /// </summary>
        public double CurrentYield
        {
            get { return currentYield; }
            private set
            {
                currentYield = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current draw down.
        /// </summary>
        public double CurrentDrawDown
        {
            get { return currentDrawDown; }
            private set
            {
                currentDrawDown = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current price.
        /// </summary>
        public double CurrentPrice
        {
            get { return currentPrice; }
            private set
            {
                currentPrice = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current sum.
        /// </summary>
        public double CurrentSum { get { return LotPrice * buyQuantity; } }
        /// <summary>
        /// Gets the lot price.
        /// </summary>
        public double LotPrice { get { return CurrentPrice * LotSize; } }

        /// <summary>
        /// Gets the size of the lot.
        /// </summary>
        public int LotSize { get { return lotSize; } private set { lotSize = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        public bool IsEnabled { get { return isEnabled; } private set { isEnabled = value; NotifyPropertyChanged(); } }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RobotPortfolioItem"/> is take.
        /// </summary>
        public bool Take { get; set; }

        /// <summary>
        /// Starts the test asynchronous.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task StartTestAsync(CancellationToken cancellationToken)
        {
            // Cancellation is checked before any state is reset, so a cancelled call leaves the
            // previous error and results in place.
            cancellationToken.ThrowIfCancellationRequested();
            // Clearing the message does not touch IsInProgress, so progress is switched on
            // explicitly on the next line.
            ErrorMessage = null;
            IsInProgress = true;

            // The first callback shows its text as the current action and stops progress, but it
            // does not store anything in ErrorMessage. The second callback resumes progress.
            await testRunner.PrepareStrategyAndRunAsync(RobotParametersDto, (text, error, name) =>
              {
                  CurrentAction = text;
                  IsInProgress = false;
              },
              () =>
              {
                  CurrentAction = "Continue";
                  IsInProgress = true;
              }, new MTS.Parameters.TestParameters(false, false, false), (i, b, w) =>
              {
                  // Cancellation is checked again here, so a cancel that arrives after preparation
                  // throws from inside this callback before the test runs.
                  cancellationToken.ThrowIfCancellationRequested();
                  CurrentAction = "Testing";
                  var tester = new MTS.BatchOptimization.MTSBatchTester();
                  // The end dates are set on the copy returned by Clone, not on RobotParametersDto
                  // itself. Ending the test one day ahead of now includes all data up to the
                  // current moment.
                  var rRobotParametersDto = RobotParametersDto.Clone();
                  rRobotParametersDto.TestDateEnd = DateTime.Now.AddDays(1);
                  rRobotParametersDto.DateEnd = rRobotParametersDto.TestDateEnd;

                  var result = tester.ProcessTest(rRobotParametersDto, false);
                  CurrentYield = result.CurrentReport.ReportDraft.yieldPercent;
                  CurrentDrawDown = result.CurrentReport.ReportDraft.maxDDpercent;
                  CurrentPrice = result.LastPrices[result.TradingSecurity.IdFI];
                  // The cast drops any fractional part of the lot size, so 10.7 becomes 10.
                  LotSize = (int)result.GetLotSize(null,DateTime.Now);
                  // Bars come only from the first entry of Points. First throws when Points is
                  // empty, and Cast throws if an element is not an OhlcvDataPointEntity.
                  Bars = result.Points.First().Value.Cast<SELRABEX.Common.DataStructures.OhlcvDataPointEntity>().ToList();
                  SignalPoints = result.GetSignals().ToList();
                  Repo = result.RepoCommission;
                  Comission = result.Commission;
                  Idfi = result.IdFi;
                  // Take and IsEnabled are set only after every result field is stored, and
                  // progress is cleared last.
                  Take = true;
                  IsEnabled = true;
                  IsInProgress = false;
              });
        }
        public double Repo { get; private set; }
        public double Comission { get; private set; }
        public List<SELRABEX.Common.DataStructures.OhlcvDataPointEntity> Bars { get; private set; }
        public List<MTS.SignalPoint> SignalPoints { get; private set; }

        /// <summary>
        /// Id is always the same value as OriginalId.
        /// </summary>
        public int Id => OriginalId;

        public int OriginalId { get; private set; }
        public int Idfi { get; private set; }

        /// <summary>
        /// CurrentSum is CurrentPrice * LotSize * BuyQuantity, for example 250.5 * 10 * 3 = 7515.
        /// CurrentSum and LotPrice raise no notifications of their own.
        /// </summary>
        public int BuyQuantity
        {
            get { return buyQuantity; }
            set
            {
                buyQuantity = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Percent is set only by SetBuyQuantityAndPercent and is a fraction, not a percentage.
        /// </summary>
        public double Percent { get; private set; }
        public bool Created { get { return created; } set { created = value; NotifyPropertyChanged(); } }

        public void SetMtsId(int mtsId)
        {
            MtsId = mtsId;
        }

        public int MtsId { get; private set; }

        public void SetBuyQuantityAndPercent(int quantity, double sum)
        {
            // The field is written directly, so this path raises no PropertyChanged for
            // BuyQuantity.
            buyQuantity = quantity;
            // Multiplying by 100 and then dividing by 100 leaves a fraction, for example 3 * 2505
            // * 100 / 50100 = 15, which gives 0.15. With a sum of 0 the division gives infinity or
            // NaN, which is discarded in favour of 0.
            var percent = (quantity * LotPrice * 100) / sum;
            Percent = sum != 0 ? percent / 100 : 0;
        }
    }
}
