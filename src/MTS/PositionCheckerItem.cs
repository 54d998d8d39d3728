namespace MTS
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Содержит информацию по позиции для отдельного аккаунта и тикера
    /// </summary>
    public class PositionCheckerItem
    {
        /// <summary>
        /// Аккаунт
        /// </summary>
        public Core.Classes.BaseDto SubAccount { get; private set; }

        /// <summary>
        /// Тикер
        /// </summary>
        public Core.Classes.BaseDto Ticker { get; private set; }

        /// <summary>
        /// Текущая общая позиция
        /// </summary>
        public int AccountPosition { get; private set; }

        /// <summary>
        /// Роботы работающие по тикеру
        /// </summary>
        public List<RobotInfo> RobotsByTicker { get; private set; }

        /// <summary>
        /// Starts with no strategies; they are added through AddRobot.
        /// </summary>
        public PositionCheckerItem(Core.Classes.BaseDto subAccount, Core.Classes.BaseDto ticker, int accountPosition)
        {
            SubAccount = subAccount;
            Ticker = ticker;
            AccountPosition = accountPosition;
            RobotsByTicker = new List<RobotInfo>();
        }

        public void AddRobot(RobotInfo robotInfo)
        {
            this.RobotsByTicker.Add(robotInfo);
        }

        /// <summary>
        /// Сумма позиций всех роботов
        /// </summary>
        public int RobotSumPosition
        {
            get
            {
                return this.RobotsByTicker == null ? 0 : this.RobotsByTicker.Sum(r => r.Position);
            }
        }

        /// <summary>
        /// Совпадают позиции
        /// </summary>
        public bool Correct
        {
            get
            {
                // Compared with the sum each time it is read, so it follows robots added later.
                return this.AccountPosition == this.RobotSumPosition;
            }
        }

        /// <summary>
        /// Строковое представление совпадения позиций
        /// </summary>
        public string CorrectText
        {
            get
            {
                return AccountPosition == RobotSumPosition ? "Совпадает" : "Не совпадает";
            }
        }
    }

    /// <summary>
    /// Содержит информацию по позиции робота в MTS
    /// </summary>
    public class RobotInfo
    {
        /// <summary>
        /// Робот
        /// </summary>
        public Core.Classes.BaseDto Robot { get; private set; }

        /// <summary>
        /// Позиция
        /// </summary>
        public int Position { get; private set; }

        /// <summary>
        /// Keeps the strategy's position as it was when built; later changes are not reflected.
        /// </summary>
        public RobotInfo(int mtsId, string mtsName, int currentPosition)
        {
            this.Robot = new Core.Classes.BaseDto(mtsId, mtsName);

            this.Position = currentPosition;
        }

        /// <summary>
        /// Имя робота
        /// </summary>
        public string RobotName
        {
            get
            {
                return Robot.Name;
            }
        }
    }
}
