using System;
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;

namespace ADClientSDK
{
	/// <summary>
	/// Interface for trading operations
	/// </summary>
	[ComVisible(true), Guid("3DE2783F-6621-4948-A5AD-E51206A36CAA"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAdTrading
	{
		/// <summary>
		/// Raised for trade limit entities pushed by the terminal. It is separate from the value
		/// that RequestTradeLimits returns.
		/// </summary>
		event Action<TradeLimitResponseEntity> OnTradeLimitResponse;


		/// <summary>
		/// Order change event
		/// </summary>
		event Action<OrderEntity> OnOrderChanged;

		/// <summary>
		/// Returns orders
		/// </summary>
		OrderEntity[] GetOrders();

		/// <summary>
		/// Writes FastTrade orders into the main order list
		/// </summary>
		void SetUnsecureFastTradeEnabled(bool enabled);


		#region Limit order

		/// <summary>
		/// Creates a limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="price">Level value</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, out string errorMessage);
		
		/// <summary>
		/// Creates a limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="price">Level value</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="price">Level value</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		string CreateLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		#region Stop Loss order

		/// <summary>
		/// Creates a stop-loss order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, out string errorMessage);

		/// <summary>
		/// Creates a stop-loss order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a stop-loss order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		#region Stop Limit order

		/// <summary>
		/// Creates a stop-limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="slip">Order slippage (between STOP and LIMIT </param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, out string errorMessage);

		/// <summary>
		/// Creates a stop-limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="slip">Order slippage (between STOP and LIMIT </param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a stop-limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity.</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="slip">Order slippage (between STOP and LIMIT </param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		#region Market order

		/// <summary>
		/// Creates a market order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateMarketOrder(string account, int idFi, OrderDirection direction, int quantity, out string errorMessage);

		/// <summary>
		/// Creates a market order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateMarketOrder(string account, int idFi, OrderDirection direction, int quantity, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a market order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateMarketOrder(string account, int idFi, OrderDirection direction, int quantity, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		#region Trailing Limit order

		/// <summary>
		/// Creates a trailing limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="price">Level value</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, out string errorMessage);

		/// <summary>
		/// Creates a trailing limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="price">Level value</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a trailing limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="price">Level value</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		#region Trailing Stop order

		/// <summary>
		/// Creates a trailing stop order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, out string errorMessage);

		/// <summary>
		/// Creates a trailing stop order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a trailing stop order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		#region Trailing Stop Limit order

		/// <summary>
		/// Creates a trailing stop limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="slip">Order slippage (between STOP and LIMIT </param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, out string errorMessage);

		/// <summary>
		/// Creates a trailing stop limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="slip">Order slippage (between STOP and LIMIT </param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, out string errorMessage);

		/// <summary>
		/// Creates a trailing stop limit order
		/// </summary>
		/// <param name="account">Client agreement number</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Direction</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="stopPrice">Stop price</param>
		/// <param name="slip">Order slippage (between STOP and LIMIT </param>
		/// <param name="lifeTime">Register order for</param>
		/// <param name="comment">Comment</param>
		/// <param name="errorMessage">Error description</param>
		/// <returns>Order number</returns>
		string CreateTrailingStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, string comment, out string errorMessage);

		#endregion

		/// <summary>
		/// Request trade limits by price from TS.
		/// </summary>
		/// <param name="account">Agreement. Client or Dealer</param>
		/// <param name="idFi">Instrument ID</param>
		/// <param name="direction">Buy/Sell</param>
		/// <param name="price">Price</param>
		/// <param name="errorMessage">Error description if there is one</param>
		/// <returns>Returns a positive number - trade limit by price</returns>
		int RequestTradeLimits(string account, int idFi, OrderDirection direction, double price, out string errorMessage);

		/// <summary>
		/// Removes the order with specified number.
		/// </summary>
		/// <param name="numEDocument">Order number.</param>
		void CancelOrder(long numEDocument);

		/// <summary>
		/// Returns the order.
		/// </summary>
		/// <param name="numEDocument">Order number.</param>
		OrderEntity GetOrder(long numEDocument);

		/// <summary>
		/// Returns the order by client number.
		/// </summary>
		OrderEntity GetOrderByClientNum(string clientNumEDocument);
		
	}
}
