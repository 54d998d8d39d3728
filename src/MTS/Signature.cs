using ClientCommon;
using System.Drawing.Design;
namespace MTS
{
	/// <summary>
	/// The sender is passed so one handler can serve several workers.
	/// </summary>
	public delegate double GetBalanceHandler(MTSWorker sender);

	/// <summary>
	/// Instruments are identified by an integer id throughout this contract.
	/// </summary>
	public interface IPositionDataAccess
	{
		CurrentPosition GetPosition(int idfi, string account);

		int GetLotSize(int idfi);
		double GetCurrentPrice(int idfi);


		/// <summary>
		///  Определяет доступен или недоступен инструмент в оффлайновой версии МТС 
		/// </summary>
		/// <param name="idFi">Идентификатор финансового инструментаа</param>
		/// <returns></returns>
		SELRABEX.Common.DataStructures.TradePeriodType GetTradeStatus(int idFi);
	}
}
