using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SELRABEX.Common.Helpers;

namespace Core.Services
{
	/// <summary>
	/// Сервис отправки сущностей на фронт-енд, закрывает собой все отправки со стороны клиента
	/// </summary>
	/// <typeparam name="TRequest">Сущность, отправляемая на фронт-енд, относительно нее происходит проверка наличия ответа. Реализует IADSerializable</typeparam>
	/// <typeparam name="TResult">Сущность, которая является результатом запроса, полученным с фронт-енда. Реализует IADSerializable</typeparam>
	public class RequestEntityService<TRequest, TResult> : IDisposable
		where TRequest : EntityBase
		where TResult : EntityBase
	{
		/// <summary>
		/// Таймаут по умолчанию
		/// </summary>
		private const int _defaultTimeout = 30 * 1000;

		/// <summary>
		/// Each call to ProcessRequest replaces this source, so one instance serves one request at
		/// a time; a second call before the first completes makes the first request's handlers
		/// complete the new task.
		/// </summary>
		private TaskCompletionSource<RequestEntityResult<TResult>> _tcs;
		private FrontEndConnection _frontEndConnection;
		private Timer _timer;
		private Func<TRequest, TResult, bool> _comparingFunction;
		private TRequest _requestEntity;

		/// <summary>
		/// Отправить запрос на список
		/// </summary>
		/// <param name="requestEntity">Сущность, содержащая данные запроса</param>
		/// <param name="frontEndType">Тип фронт-енда, на который нужно отправить запрос</param>
		/// <returns></returns>
		public Task<RequestEntityListResult<TResult>> SendRequestForList(TRequest requestEntity, FrontEndType frontEndType)
		{
			return SendRequestForList(requestEntity, frontEndType, _defaultTimeout, null);
		}

		/// <summary>
		/// Отправить запрос на список
		/// </summary>
		/// <param name="requestEntity">Сущность, содержащая данные запроса</param>
		/// <param name="frontEndType">Тип фронт-енда, на который нужно отправить запрос</param>
		/// <param name="comparingFunction">Фунция сравнения запрошенного объекта с полученными</param>
		/// <returns></returns>
		public Task<RequestEntityListResult<TResult>> SendRequestForList(TRequest requestEntity, FrontEndType frontEndType, Func<TRequest, TResult, bool> comparingFunction)
		{
			return SendRequestForList(requestEntity, frontEndType, _defaultTimeout, comparingFunction);
		}

		/// <summary>
		///  Отправить запрос на список
		/// </summary>
		/// <param name="requestEntity">Сущность, содержащая данные запроса</param>
		/// <param name="timeout">Таймаут на переаботку запроса сервером </param>
		/// <param name="frontEndType">Тип фронт-енда, на который нужно отправить запрос</param>
		/// <param name="comparingFunction">Фунция сравнения запрошенного объекта с полученными</param>
		/// <returns></returns>
		public async Task<RequestEntityListResult<TResult>> SendRequestForList(TRequest requestEntity, FrontEndType frontEndType, int timeout, Func<TRequest, TResult, bool> comparingFunction)
		{
			// The comparing function and request are kept in fields because the packet handlers
			// read them later; a null function accepts every TResult that arrives.
			_comparingFunction = comparingFunction;
			_requestEntity = requestEntity;

			var result = await ProcessRequest(frontEndType, timeout, true);

			return new RequestEntityListResult<TResult>
			{
				Exception = result.Exception,
				Result = result.ListResult,
				Status = result.Status
			};
		}

		/// <summary>
		/// Отправить запрос
		/// </summary>
		/// <param name="requestEntity">Сущность, содержащая данные запроса</param>
		/// <param name="frontEndType">Тип фронт-енда, на который нужно отправить запрос</param>
		/// <returns></returns>
		public Task<RequestEntitySingleResult<TResult>> SendRequest(TRequest requestEntity, FrontEndType frontEndType)
		{
			return SendRequest(requestEntity, frontEndType, _defaultTimeout, null);
		}

		/// <summary>
		/// Отправить запрос
		/// </summary>
		/// <param name="requestEntity">Сущность, содержащая данные запроса</param>
		/// <param name="frontEndType">Тип фронт-енда, на который нужно отправить запрос</param>
		/// <param name="comparingFunction">Фунция сравнения запрошенного объекта с полученными</param>
		/// <returns></returns>
		public Task<RequestEntitySingleResult<TResult>> SendRequest(TRequest requestEntity, FrontEndType frontEndType, Func<TRequest, TResult, bool> comparingFunction)
		{
			return SendRequest(requestEntity, frontEndType, _defaultTimeout, comparingFunction);
		}

		/// <summary>
		/// Отправить запрос
		/// </summary>
		/// <param name="requestEntity">Сущность, содержащая данные запроса</param>
		/// <param name="timeout">Таймаут на переаботку запроса сервером </param>
		/// <param name="frontEndType">Тип фронт-енда, на который нужно отправить запрос</param>
		/// <param name="comparingFunction">Фунция сравнения запрошенного объекта с полученными</param>
		/// <returns></returns>
		public async Task<RequestEntitySingleResult<TResult>> SendRequest(TRequest requestEntity, FrontEndType frontEndType, int timeout, Func<TRequest, TResult, bool> comparingFunction)
		{
			_comparingFunction = comparingFunction;
			_requestEntity = requestEntity;

			var result = await ProcessRequest(frontEndType, timeout, false);

			return new RequestEntitySingleResult<TResult>
				{
					Result = result.Result,
					Status = result.Status,
					Exception = result.Exception
				};
		}

		/// <summary>
		/// Обработать запрос
		/// </summary>
		private Task<RequestEntityResult<TResult>> ProcessRequest(FrontEndType frontEndType, int timeout, bool isListRequest)
		{
			// A fresh completion source per request; every path below completes it with
			// TrySetResult, so the first outcome wins and later ones are ignored.
			_tcs = new TaskCompletionSource<RequestEntityResult<TResult>>();

			try
			{
				_frontEndConnection = ConnectionManager.Instance.GetAuthorizedFrontEnd(frontEndType);

				if (_frontEndConnection == null)
				{
					var resultWithException = new RequestEntityResult<TResult>
					{
						Status = RequestEntityStatusType.Failed
					};

					// With no authorized front-end the task is already finished as Failed, without
					// an exception, before the timer starts, so the timeout below cannot override
					// it.
					_tcs.SetResult(resultWithException);
				}
				else
				{
					if (isListRequest)
					{
						// The handler is attached before sending, so a reply that arrives
						// immediately is not missed; it stays attached until Dispose.
						_frontEndConnection.NewPacket += OnFrontEndNewPacketForListRequest;
					}
					else
					{
						_frontEndConnection.NewPacket += OnFrontEndNewPacket;
					}

					_frontEndConnection.SendPacketToFrontEnd(_requestEntity);
				}

				// The timer runs after a successful send and also after a missing connection; in
				// the second case its TrySetResult has no effect.
				StartTimeout(timeout);
			}
			catch (Exception ex)
			{
				// Any exception while getting the connection or sending, including one from the
				// subscribe step, becomes a Failed result with that exception instead of a faulted
				// task.
				_tcs.TrySetResult
					(
						new RequestEntityResult<TResult>
							{
								Exception = ex,
								Status = RequestEntityStatusType.Failed
							}
					);
			}

			return _tcs.Task;
		}

		/// <summary>
		/// Обработка полученного пакета - для одиночного запроса
		/// </summary>
		private void OnFrontEndNewPacket(FrontEndType type, byte[] packet, DateTime packetTime, bool newPacket)
		{
			try
			{
				Packer.UnpackEntityList<IADSerializable>(
					entity =>
						{
							// Entities of other types in the same packet are skipped; the first
							// matching TResult completes the task and later matches are ignored.
							if (entity is TResult result)
							{
								if (_comparingFunction == null || _comparingFunction(_requestEntity, result))
								{
									_tcs.TrySetResult
										(
											new RequestEntityResult<TResult>
												{
													Result = result,
													Status = RequestEntityStatusType.Success
												}
										);
								}
							}

							//продолжаем распаковывать остальные сущности
                            return true;
						}, packet);
			}
			catch (Exception ex)
			{
				_tcs.TrySetResult
					(
						new RequestEntityResult<TResult>
							{
								Exception = ex,
								Status = RequestEntityStatusType.Failed
							}
					);
			}
		}

		/// <summary>
		/// Обработка полученного пакета - для списка
		/// </summary>
		private void OnFrontEndNewPacketForListRequest(FrontEndType type, byte[] packet, DateTime packetTime, bool newPacket)
		{
			try
			{
				// Only one packet's matches are collected; the task completes with the first
				// packet that holds at least one match, so items split across several packets are
				// not merged.
				var list = new List<TResult>();

				var resultReceived = false;
				Packer.UnpackEntityList<IADSerializable>(
					entity =>
					{
						if (entity is TResult result)
						{
							if (_comparingFunction == null || _comparingFunction(_requestEntity, result))
							{
								list.Add(result);
								resultReceived = true;
							}
						}

						//продолжаем распаковывать остальные сущности
						return true;
					}, packet);


				// A packet with no matching entity leaves the task pending, so the next packet or
				// the timeout can still complete it.
				if (resultReceived)
				{
					_tcs.TrySetResult
						(
							new RequestEntityResult<TResult>
							{
								ListResult = list,
								Status = RequestEntityStatusType.Success
							}
						);
				}
			}
			catch (Exception ex)
			{
				_tcs.TrySetResult
					(
						new RequestEntityResult<TResult>
						{
							Exception = ex,
							Status = RequestEntityStatusType.Failed
						}
					);
			}
		}

		/// <summary>
		/// Запуск таймаута - таймер вернет ошибку по таймауту, если не дождется нормального ответа
		/// </summary>
		private void StartTimeout(int timeout)
		{
			// The due time and the period are both the timeout; with the default that is 30000 ms.
			// The callback disposes the timer after its first run, so it normally fires once.
			_timer?.Dispose();
			var tcs = _tcs;
			Timer timer = null;
			timer = new Timer(x =>
			{
				// If a reply already completed the task, TrySetResult returns false and the
				// timeout is dropped.
				tcs?.TrySetResult
					(new RequestEntityResult<TResult>
						{
							Status = RequestEntityStatusType.FailedByTimeout
						}
					);

				timer?.Dispose();
			}, null, timeout, timeout);
			_timer = timer;
		}

		/// <summary>
		/// Сделать класс RequestEntityService одноразовым и самоочищаемым
		/// </summary>
		public void Dispose()
		{
			// Dispose does not complete a pending task; a caller still awaiting it only gets a
			// result if a packet arrived first.
			_timer?.Dispose();
			_timer = null;

			if (_frontEndConnection != null)
			{
				// Both handlers are removed because the instance does not record which one was
				// attached; removing one that is not attached has no effect.
				_frontEndConnection.NewPacket -= OnFrontEndNewPacket;
				_frontEndConnection.NewPacket -= OnFrontEndNewPacketForListRequest;
				_frontEndConnection = null;
			}
		}

		/// <summary>
		/// Объект, содержащий результат запроса
		/// </summary>
		/// <typeparam name="T">Тип объекта, который получали с сервера</typeparam>
		private class RequestEntityResult<T> : BaseRequestEntityResult
		{
			/// <summary>
			/// Объект, содержащий результат запроса
			/// </summary>
			public T Result { get; set; }

			/// <summary>
			/// Объект, содержащий результат запроса
			/// </summary>
			public List<T> ListResult { get; set; }
		}
	}
}
