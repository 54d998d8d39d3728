/*
 * Serves one external SDK client over a pair of named memory-mapped files and named auto-reset
 * events, wrapped in a CircularBufferMapFile. CreateChannel must run first: it builds the channel,
 * attaches the overflow and receive handlers, registers the instance with ClientConnectionManager,
 * sets connectionOpen and hooks ConnectionManager's dictionary and status events. Incoming
 * entities go through channelToClient_OnDataReceived, which echoes heartbeats, routes order
 * commands to CreateOrder, RequestTradeLimits or CancelOrder, and answers dictionary requests
 * through GetDictionary. Subscriptions are reference-counted per key in concurrent dictionaries,
 * and the event handlers forward only matching updates while connectionOpen is true.
 * CloseConnection, which runs on buffer overflow, clears that flag, detaches handlers and disposes
 * the mapped files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.DataAggregation;
using Core.Enums;
using Core.Helpers;
using Core.Managers;

namespace Core
{
    public sealed class ClientConnection : IClientConnection
    {
        /// <summary>
        /// Capacity in bytes of the "in" mapped file: 32 * 1024 * 1024 = 33,554,432. CreateChannel
        /// reports it to the client through inSize.
        /// </summary>
        private const int InFileSize = 32 * 1024 * 1024;
        /// <summary>
        /// Capacity in bytes of the "out" mapped file: 1 * 1024 * 1024 = 1,048,576. CreateChannel
        /// reports it to the client through outSize.
        /// </summary>
        private const int OutFileSize = 1 * 1024 * 1024;
        /// <summary>
        /// Null until CreateChannel runs. The senders reach it only after checking connectionOpen,
        /// which becomes true only after the channel exists.
        /// </summary>
        private CircularBufferMapFile channelToClient;
        private MemoryMappedFile inConnection, outConnection;
        private EventWaitHandle inWh, outWh;
        /// <summary>
        /// Set to true at the end of CreateChannel and to false as the first step of
        /// CloseConnection. Event handlers check it so that updates arriving after close are not
        /// written to a closed channel.
        /// </summary>
        private bool connectionOpen;
        /// <summary>
        /// These flags record whether this instance's handler is already attached to a shared
        /// manager event. The event is hooked once however many instruments are subscribed;
        /// attaching it twice would deliver each update twice.
        /// </summary>
        private bool finInfoSubsribed, queueSubsribed;
        private bool marketTradesSubsribed;
        /// <summary>
        /// Gates Place and Cancel commands sent over the channel. CheckMargin requests are served
        /// whatever its value.
        /// </summary>
        private bool UnsecureFastTradeEnabled;
        private bool tradeLimitsSubscribed;
        private bool chartManagerSubsribed;

        /// <summary>
        /// Checks the credentials against the current ConnectionManager sign-in. On success it
        /// returns a fresh GUID string as the key; this class does not store that key.
        /// </summary>
        public bool AuthorizeConnection(string login, string password, out string message, out string key)
        {
            if (!ConnectionManager.Instance.IsSignedInWith(login, password))
            {
                key = null;
                message = "Неверный логин или пароль";
                return false;
            }

            key = Guid.NewGuid().ToString();
            message = "Success";
            return true;
        }

        /// <summary>
        /// Only delegates to ADConnection. The shared-memory channel stays open; CloseConnection is
        /// what tears it down.
        /// </summary>
        public void Disconnect()
        {
            ADConnection.Instance.Disconnect(); // Чтобы отключить User Action Log
        }

        /// <summary>
        /// The mapped-file names are "AD" plus a GUID in "N" format (32 hex digits). The event
        /// names carry the "Global\\" prefix, which places them in the machine-wide kernel
        /// namespace so a process in another session can open them. Handlers are attached before
        /// connectionOpen becomes true. The client then opens the objects by the names returned
        /// here.
        /// </summary>
        public void CreateChannel(out string inName, out string inEventWaitHandleName, out int inSize, out string outName, out string outEventWaitHandleName, out int outSize)
        {
            inSize = InFileSize;
            outSize = OutFileSize;
            inName = "AD" + Guid.NewGuid().ToString("N");
            outName = "AD" + Guid.NewGuid().ToString("N");
            // MemoryMappedFile.CreateNew throws if a mapping with that name already exists; the
            // random GUID names keep the two names distinct.
            inConnection = MemoryMappedFile.CreateNew(inName, inSize);
            outConnection = MemoryMappedFile.CreateNew(outName, outSize);
            inEventWaitHandleName = "Global\\ADM" + Guid.NewGuid().ToString("N");
            outEventWaitHandleName = "Global\\ADM" + Guid.NewGuid().ToString("N");
            // Auto-reset: each Set releases one waiting thread and the event returns to
            // non-signalled.
            inWh = new EventWaitHandle(false, EventResetMode.AutoReset, inEventWaitHandleName);
            outWh = new EventWaitHandle(false, EventResetMode.AutoReset, outEventWaitHandleName);
            channelToClient = new CircularBufferMapFile(inConnection, inSize, inWh, outConnection, outSize, outWh);
            channelToClient.DataOverflow += channelToClient_DataOverflow;
            // Starts the heartbeat timer from zero when the channel opens. Each heartbeat received
            // restarts it.
            HeartbeatDelay.Restart();
            channelToClient.OnDataReceived += channelToClient_OnDataReceived;
            ClientConnectionManager.Instance.AddClient(this);
            connectionOpen = true;
            ConnectionManager.Instance.OnDictionariesData += Instance_OnDictionariesData;
            ConnectionManager.Instance.ConnectionStatusChanged += Instance_ConnectionStatusChanged;
        }

        /// <summary>
        /// Sends each front-end status change to the client as a ConnectionStatusEntity. The catch
        /// keeps channel errors from propagating into ConnectionManager's event raising.
        /// </summary>
        private void Instance_ConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            try
            {
                if (!connectionOpen)
                    return;

                ConnectionStatusEntity connectionStatusEntity = new ConnectionStatusEntity
                {
                    IdConnectionStatus = status,
                    IdFrontEnd = type
                };

                channelToClient.Send(connectionStatusEntity);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Instance_OnDictionariesData", ex, "error_ADClientSDK");
            }
        }

        /// <summary>
        /// FinInfoExt batches are filtered down to the IdFI values in SubscribedFinInfoExt. The
        /// list is built lazily, so nothing is sent when no item matches. Batches of other entity
        /// types are forwarded whole, but only when their type has a key in SubscribedStreams. An
        /// empty batch makes First() throw; the catch logs the exception.
        /// </summary>
        private void Instance_OnDictionariesData(EntityType entityType, IEnumerable<IADSerializable> list)
        {
            try
            {
                if (entityType == EntityType.FinInfoExt)
                {
                    // The Count > 0 test skips the per-item loop entirely for a client with no
                    // FinInfoExt subscriptions.
                    if (SubscribedFinInfoExt.Count > 0 && connectionOpen) // MQL4 запрашивает данные при старте и ему не подписан FinInfo, здесь фильтруем.
                    {
                        List<IADSerializable> lstToSend = null;
                        // Every element is cast to FinInfoExtEntity. Any other type throws
                        // InvalidCastException, which the catch logs, and the rest of the batch is
                        // dropped.
                        foreach (FinInfoExtEntity finInfoExt in list)
                        {
                            if (SubscribedFinInfoExt.ContainsKey(finInfoExt.IdFI))
                            {
                                if (lstToSend == null)
                                    lstToSend = new List<IADSerializable>();

                                lstToSend.Add(finInfoExt);
                            }
                        }

                        if (lstToSend != null)
                            channelToClient.Send(lstToSend);
                    }
                }
                else if (SubscribedStreams.ContainsKey(entityType))
                {
                    // Only a batch of exactly one Delete item is suppressed. For example, one
                    // deleted item is dropped, while two deleted items are still sent, because
                    // Skip(1).Any() is true.
                    if (list.Skip(1).Any() || ((EntityBase)list.First()).Operation != SELRABEX.Common.Helpers.Operation.Delete)
                    {
                        channelToClient.Send(list);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Instance_OnDictionariesData", ex, "error_ADClientSDK");
            }
        }

        /// <summary>
        /// An overflow closes the whole connection; it does not drop individual messages.
        /// </summary>
        private void channelToClient_DataOverflow(object sender, EventArgs e)
        {
            try
            {
                CloseConnection();
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Instance_OnDictionariesData", ex, "error_ADClientSDK");
            }
        }

        /// <summary>
        /// Handles each entity in a received batch in order. Heartbeats are echoed and restart
        /// HeartbeatDelay; orders are routed by command type; ClientSdkRequest entities go to
        /// GetDictionary; other types are ignored. Inside this switch, continue and break both move
        /// on to the next entity. The try wraps the whole loop, so an exception on one entity skips
        /// the rest of that batch.
        /// </summary>
        private void channelToClient_OnDataReceived(ICollection<IADSerializable> listEntities)
        {
            try
            {
                foreach (IADSerializable entity in listEntities)
                {
                    switch (entity.TypeID)
                    {
                        case EntityType.Heartbeat:
                            channelToClient.Send(entity); // Отправляем сдачу Heartbeat
                            HeartbeatDelay.Restart();
                            continue;
                        case EntityType.Order:
                            OrderEntity order = (OrderEntity)entity;
                            // CheckMargin is let through without the fast-trade flag. Place and
                            // Cancel need UnsecureFastTradeEnabled to be true.
                            if (UnsecureFastTradeEnabled || order.IdCommandTypeBase == CommandType.CheckMargin)
                            {
                                switch (order.IdCommandTypeBase)
                                {
                                    case CommandType.Place:
                                        string tmpError;
                                        // Maps the client's order onto CreateOrder: LimitPrice
                                        // becomes price1 and LimitLevelAlternative becomes price2.
                                        // The reply echoes ClientOrderNum so the client can pair
                                        // it with its request. It carries the local id, or "" on
                                        // failure, plus the error text.
                                        string tmpLocalId = CreateOrder(
                                            account: order.ClientNumEDocument,
                                            idFi: order.IdObject,
                                            orderType: order.IdOrderType,
                                            buySell: order.BuySell,
                                            quantity: order.Quantity,
                                            price1: order.LimitPrice,
                                            price2: order.LimitLevelAlternative,
                                            lifeTime: order.IdLifeTime,
                                            comment: order.Comment,
                                            errorMesage: out tmpError);

                                        ClientMessageEntity orderIDEvent = new ClientMessageEntity(Messages.OrderIDEvent, order.ClientOrderNum, tmpLocalId, tmpError);
                                        channelToClient.Send(orderIDEvent);
                                        break;
                                    case CommandType.CheckMargin:
                                        string error;
                                        // Returns the request id, or -1 with an error text. The
                                        // limits themselves arrive later through
                                        // Instance_OnTradeLimitResponse.
                                        int requestId = RequestTradeLimits(
                                            account: order.ClientNumEDocument,
                                            idFI: order.IdObject,
                                            BuySell: order.BuySell,
                                            Price: order.LimitPrice,
                                            ErrorMesage: out error);

                                        ClientMessageEntity message = new ClientMessageEntity(Messages.OrderIDEvent, order.ClientOrderNum, requestId, error);
                                        channelToClient.Send(message);
                                        break;
                                    case CommandType.Cancel:
                                        // No reply is written to the channel for a cancel.
                                        CancelOrder(order.NumEDocument);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // The rejection has an empty local id and carries the order's
                                // ClientOrderNum, so the client can tell which order was refused.
                                var message = new ClientMessageEntity(Messages.OrderIDEvent, order.ClientOrderNum, "", "Подача быстрых поручений отключена. Необходимо разрешить подачу поручений с помощью функции SetUnsecureFastTradeEnabled");
                                channelToClient.Send(message);
                            }

                            break;
                        case EntityType.ClientSdkRequest:
                            GetDictionary((ClientSdkRequestEntity)entity);
                            break;
                        default:
                            continue;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("channelToClient_OnDataReceived", ex, "error_ADClientSDK");
            }
        }

        /// <summary>
        /// Builds a snapshot of the requested entity type from DataStorageShared or the managers.
        /// It sends the snapshot in one call tagged with request.RequestId so the client can match
        /// the reply to its request. An unsupported type is logged, and an empty list is still sent
        /// while the connection is open.
        /// </summary>
        private void GetDictionary(ClientSdkRequestEntity request)
        {
            List<IADSerializable> list = new List<IADSerializable>();

            switch (request.RequestedEntity)
            {
                case EntityType.Account:
                    list.AddRange(DataStorageShared.GetObjects<IADSerializable>());
                    break;
                case EntityType.Market:
                    list.AddRange(DataStorageShared.Markets.Values);
                    break;
                case EntityType.MarketBoard:
                    list.AddRange(DataStorageShared.MarketBoards.Values);
                    break;
                case EntityType.AllowedDiscountType:
                    list.AddRange(DataStorageShared.AllowedDiscountTypes.Values);
                    break;
                case EntityType.AllowedOrderParams:
                    list.AddRange(DataStorageShared.AllowedOrderParams.Values);
                    break;
                case EntityType.AllowedPenaltyType:
                    list.AddRange(DataStorageShared.AllowedPenaltyTypes.Values);
                    break;
                case EntityType.AllowedPriceControlType:
                    list.AddRange(DataStorageShared.AllowedPriceControlTypes.Values);
                    break;
                case EntityType.AllowedSettleCode:
                    list.AddRange(DataStorageShared.AllowedSettleTypes.Values);
                    break;
                case EntityType.AllowOrderStatus:
                    list.AddRange(DataStorageShared.AllowOrderStatuses.Values);
                    break;
                case EntityType.ClientCertificate:
                    list.AddRange(DataStorageShared.ClientCertificates.Values);
                    break;
                case EntityType.ClientGTSubAccount:
                    list.AddRange(DataStorageShared.ClientGTSubAccount.Values);
                    break;
                case EntityType.ObjectBalanceIdFI:
                    list.AddRange(DataStorageShared.ObjectBalanceIdFIs.Values);
                    break;
                case EntityType.Contragent:
                    list.AddRange(DataStorageShared.Contragents.Values);
                    break;
                case EntityType.Exchange:
                    list.AddRange(DataStorageShared.Exchanges.Values);
                    break;
                // With no Filter, every instrument is returned and ObjectGroup is ignored. With a
                // Filter, an instrument is skipped when its board lookup gives null, its object is
                // missing or has a non-zero Expired, or neither its symbol nor its name contains
                // the filter. The symbol and name are lower-cased but the filter is not, so only a
                // lower-case filter can match. For example, "abc" matches the symbol "ABCD".
                // ObjectGroup narrows the results only inside this filtered path.
                case EntityType.FinInstrument:
                    {
                        ObjectEntity obj;
                        ObjectTypeEntity objType;

                        foreach (var finInstr in DataStorageShared.FinInstruments)
                        {
                            if (request.Filter != null)
                            {
                                if (DataStorageShared.MarketBoards[finInstr.Value.IdMarketBoard] == null) // Стандарт не должны выводить. Учитывать фильтр FinInfo Только по режимам торгов!
                                    continue;

                                obj = DataStorageShared.GetObjectsByIdObject(finInstr.Value.IdObject);
                                if (obj == null ||
                                    obj.Expired != 0 ||
                                    (!obj.SymbolObject.ToLower().Contains(request.Filter) && !obj.NameObject.ToLower().Contains(request.Filter)))
                                    continue;

                                if (request.ObjectGroup != ObjectGroup.NullValue)
                                {
                                    objType = DataStorageShared.ObjectTypes[obj.IdObjectType];
                                    if (objType == null || objType.IdObjectGroup != request.ObjectGroup)
                                        continue;
                                }
                            }

                            list.Add(finInstr.Value);
                        }
                    }
                    break;
                case EntityType.FinInfoExt:
                    list.AddRange(DataStorageShared.FinInfoExt.Values);
                    break;
                case EntityType.NewsFlow:
                    list.AddRange(DataStorageShared.NewsFlows.Values);
                    break;
                case EntityType.ObjectGroup:
                    list.AddRange(DataStorageShared.ObjectGroups.Values);
                    break;
                case EntityType.ObjectType:
                    list.AddRange(DataStorageShared.ObjectTypes.Values);
                    break;
                case EntityType.SettleCode:
                    list.AddRange(DataStorageShared.SettleCodes.Values);
                    break;
                case EntityType.SubAccountRazdel:
                    list.AddRange(DataStorageShared.SubAccountRazdels.Values);
                    break;
                case EntityType.TradePeriodStatus:
                    list.AddRange(DataStorageShared.TradePeriodStatuses.Values);
                    break;
                case EntityType.Order:
                    // Index 1 of AllOrders is cast to a bool-keyed index, and only the orders
                    // under the key true are sent. That bucket is copied while holding
                    // AllOrders.Locker, so it is not changed during AddRange.
                    IIndexedEnumerable<bool, OrderEntityEx> ordersByStatus = (IIndexedEnumerable<bool, OrderEntityEx>)OrdersManager.Instance.AllOrders[1];
                    lock (OrdersManager.Instance.AllOrders.Locker)
                    {
                        list.AddRange(ordersByStatus[true]);
                    }
                    break;
                case EntityType.ClientOperation:
                    list.AddRange(OperationsManager.Instance.GetOperations());
                    break;
                case EntityType.ClientSubAccPosition:
                    // The positions are copied under the collection's lock, and only
                    // ClientSubAccPositionEntity items are kept.
                    lock (PositionManager.Instance.SubAccountPositions.Locker)
                    {
                        list.AddRange(PositionManager.Instance.SubAccountPositions.Values.OfType<ClientSubAccPositionEntity>());
                    }
                    break;
                case EntityType.NewsBrief:
                    list.AddRange(NewsManager.Instance.GetNews());
                    break;
                case EntityType.PersonalMessage:
                    list.AddRange(DataStorageShared.PersonalMessages.Values);
                    break;
                default:
                    // The log entry passes null as the exception. Execution then falls through and
                    // sends the empty list.
                    LogFileManager.AddError("Client requested dictionary " + request.RequestedEntity.ToString(), null, "error");
                    break;
            }

            if (connectionOpen)
                channelToClient.Send(list, request.RequestId);
        }


        /// <summary>
        /// Lowers connectionOpen first so that handlers running concurrently stop sending, then
        /// removes the client from ClientConnectionManager. It detaches the quote, queue and chart
        /// handlers and resets their flags, so a later subscribe would hook them again. Next it
        /// detaches every subscribed stream, then closes the channel and disposes both mapped
        /// files. Handlers left attached elsewhere send nothing afterwards, because they check
        /// connectionOpen or, for streamed dictionaries, find SubscribedStreams empty. Exceptions
        /// are logged, not thrown.
        /// </summary>
        internal void CloseConnection()
        {
            try
            {
                connectionOpen = false;
                ClientConnectionManager.Instance.RemoveClient(this);

                if (finInfoSubsribed)
                {
                    finInfoSubsribed = false;
                    QuotesManager.Instance.OnQuotesUpdated -= Instance_OnQuotesUpdated;
                }
                if (queueSubsribed)
                {
                    queueSubsribed = false;
                    QueueManager.Instance.OnQueueUpdatedInternal -= Instance_OnQueueUpdatedInternal;
                }
                if (chartManagerSubsribed)
                {
                    chartManagerSubsribed = false;
                    ChartHistoryManager.Instance.DataRecieved -= Instance_DataRecieved;
                }

                // Each stream is detached whatever its reference count; the counts are discarded
                // by the Clear below.
                foreach (var str in SubscribedStreams)
                    UnsubscribeStreamInternal(str.Key);

                SubscribedStreams.Clear();

                // The channel is closed before the mapped files it was built on are disposed.
                channelToClient.CloseConnection();
                inConnection.Dispose();
                outConnection.Dispose();
            }
            catch (Exception e)
            {
                LogFileManager.AddError("CloseConnection exception", e, "error");
            }
        }

        /// <summary>
        /// Reference-counted by IdFI. The first call for an id stores 0, registers the quotes
        /// stream with SubscriptionManager and, once per connection, hooks OnQuotesUpdated; the
        /// increment below then makes the count 1. Later calls only raise the count. Calls made
        /// while the connection is closed are ignored.
        /// </summary>
        public void SubscribeFinInfo(int idFi)
        {
            if (!connectionOpen)
                return;

            if (!SubscribedFinInfo.ContainsKey(idFi))
            {
                SubscribedFinInfo[idFi] = 0;
                if (!finInfoSubsribed)
                {
                    finInfoSubsribed = true;
                    QuotesManager.Instance.OnQuotesUpdated += Instance_OnQuotesUpdated;
                }

                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, idFi);
            }

            SubscribedFinInfo[idFi]++;
        }

        /// <summary>
        /// The quotes event is filtered by SubscribedFinInfo, so only the instruments this client
        /// subscribed to are forwarded.
        /// </summary>
        private void Instance_OnQuotesUpdated(FinInfoEntity update)
        {
            if (connectionOpen && SubscribedFinInfo.ContainsKey(update.IdFI))
            {
                channelToClient.Send(update);
            }
        }

        /// <summary>
        /// An unknown id is ignored. Each call lowers the count, and at zero the entry is removed
        /// and the quotes stream is unregistered. For example, two subscribes to id 5 give a count
        /// of 2; the first unsubscribe leaves 1 and keeps the stream, and the second removes it.
        /// The OnQuotesUpdated handler stays attached until CloseConnection.
        /// </summary>
        public void UnsubscribeFinInfo(int idFi)
        {
            if (SubscribedFinInfo.ContainsKey(idFi))
            {
                SubscribedFinInfo[idFi]--;
                int i;
                if (SubscribedFinInfo[idFi] == 0 && SubscribedFinInfo.TryRemove(idFi, out i))
                {
                    SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.Quotes, idFi);
                }
            }
        }

        /// <summary>
        /// Packs a copy of the current quote into bytes with Packer. Returns null when
        /// QuotesManager has no data for the id.
        /// </summary>
        public byte[] GetFinInfo(int idFi)
        {
            var finInfo = QuotesManager.Instance.GetSafeCopy(idFi);
            if (finInfo == null)
                return null;

            return Packer.CreatePacket(finInfo);
        }

        /// <summary>
        /// Returns the packed FinInfoExt record for the id, or null when DataStorageShared has no
        /// entry for it.
        /// </summary>
        public byte[] GetFinInfoExt(int idFi)
        {
            FinInfoExtEntity finInfoExt = DataStorageShared.FinInfoExt[idFi];
            if (finInfoExt == null)
                return null;

            return Packer.CreatePacket(finInfoExt);
        }

        /// <summary>
        /// Uses the same reference counting as SubscribeFinInfo but hooks no event here. FinInfoExt
        /// updates arrive through Instance_OnDictionariesData, which filters on this dictionary. On
        /// the first subscription for an id, the current record is also sent at once.
        /// </summary>
        public void SubscribeFinInfoExt(int idFi)
        {
            if (!connectionOpen)
                return;

            if (!SubscribedFinInfoExt.ContainsKey(idFi))
            {
                SubscribedFinInfoExt[idFi] = 0;
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfoExt, idFi);

                // Send security even if unchanged, because client has restarted
                FinInfoExtEntity finInfoExt = DataStorageShared.FinInfoExt[idFi];
                if (finInfoExt != null && channelToClient != null)
                    channelToClient.Send(finInfoExt);
            }

            SubscribedFinInfoExt[idFi]++;
        }

        /// <summary>
        /// Mirrors UnsubscribeFinInfo: lowers the count, and at zero removes the id and unregisters
        /// the FinInfoExt stream.
        /// </summary>
        public void UnsubscribeFinInfoExt(int idFi)
        {
            if (SubscribedFinInfoExt.ContainsKey(idFi))
            {
                SubscribedFinInfoExt[idFi]--;
                int i;
                if (SubscribedFinInfoExt[idFi] == 0 && SubscribedFinInfoExt.TryRemove(idFi, out i))
                {
                    SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfoExt, idFi);
                }
            }
        }

        /// <summary>
        /// Uses the same reference-counting pattern. The first id registers the queue stream, and
        /// the connection's first queue subscription hooks OnQueueUpdatedInternal.
        /// </summary>
        public void SubscribeQueue(int idFi)
        {
            if (!connectionOpen)
                return;

            if (!SubscribedQueue.ContainsKey(idFi))
            {
                SubscribedQueue[idFi] = 0;
                if (!queueSubsribed)
                {
                    queueSubsribed = true;
                    QueueManager.Instance.OnQueueUpdatedInternal += Instance_OnQueueUpdatedInternal;
                }

                // Send queue only if it has changed
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Queue, idFi);

                byte[] data = QueueManager.Instance.GetSafeCopy(idFi);
            }

            SubscribedQueue[idFi]++;
        }

        /// <summary>
        /// Writes the order book's own serialized bytes straight to the buffer with WriteToBuffer
        /// instead of going through Send.
        /// </summary>
        private void Instance_OnQueueUpdatedInternal(OrderBookClient queue)
        {
            if (connectionOpen && SubscribedQueue.ContainsKey(queue.IdFI))
            {
                channelToClient.WriteToBuffer(queue.SafeSerialize());
            }
        }

        /// <summary>
        /// Lowers the queue count for the id, and at zero removes it and unregisters the queue
        /// stream.
        /// </summary>
        public void UnsubscribeQueue(int idFi)
        {
            if (SubscribedQueue.ContainsKey(idFi))
            {
                SubscribedQueue[idFi]--;
                int i;
                if (SubscribedQueue[idFi] == 0 && SubscribedQueue.TryRemove(idFi, out i))
                {
                    SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.Queue, idFi);
                }
            }
        }

        /// <summary>
        /// Uses the same reference counting. The first subscription on this connection hooks
        /// MarketTradesManager.OnMarketTrades, and each new id registers a MarketTrades stream.
        /// </summary>
        public void SubscribeMarketTrades(int idFi)
        {
            if (!connectionOpen)
                return;

            if (!SubscribedMarketTrades.ContainsKey(idFi))
            {
                SubscribedMarketTrades[idFi] = 0;
                if (!marketTradesSubsribed)
                {
                    marketTradesSubsribed = true;
                    MarketTradesManager.Instance.OnMarketTrades += Instance_OnMarketTrades;
                }
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.MarketTrades, idFi);

                byte[] data = QueueManager.Instance.GetSafeCopy(idFi);
            }

            SubscribedMarketTrades[idFi]++;
        }

        /// <summary>
        /// Forwards each trade whose IdFI this client has subscribed to.
        /// </summary>
        private void Instance_OnMarketTrades(AllTradeEntity MarketTrade)
        {
            if (connectionOpen && SubscribedMarketTrades.ContainsKey(MarketTrade.IdFI))
            {
                channelToClient.Send(MarketTrade);
            }
        }

        /// <summary>
        /// Lowers the trade count for the id, and at zero removes it and unregisters the
        /// MarketTrades stream.
        /// </summary>
        public void UnsubscribeMarketTrades(int idFi)
        {
            if (SubscribedMarketTrades.ContainsKey(idFi))
            {
                SubscribedMarketTrades[idFi]--;
                int i;
                if (SubscribedMarketTrades[idFi] == 0 && SubscribedMarketTrades.TryRemove(idFi, out i))
                {
                    SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.MarketTrades, idFi);
                }
            }
        }

        /// <summary>
        /// Toggles the gate that channelToClient_OnDataReceived checks before placing or cancelling
        /// orders.
        /// </summary>
        public void SetUnsecureFastTradeEnabled(bool enabled)
        {
            UnsecureFastTradeEnabled = enabled;
        }

        /// <summary>
        /// Holds the ids of outstanding trade-limit requests made by this connection; the values
        /// are unused. Responses whose id is not here are not forwarded.
        /// </summary>
        ConcurrentDictionaryEx<int, object> TradeLimitRequests = new ConcurrentDictionaryEx<int, object>();

        /// <summary>
        /// Validates the connection, the instrument and its market board. It then chooses the
        /// SubAccountRazdel row whose CodeSubAccount equals account and whose RCode matches the
        /// board. Ordering by IdRazdel and taking the last row picks the highest IdRazdel; for
        /// example, if rows 3 and 7 match, row 7 is used. Any failure returns -1 with an error
        /// text. On success the request is sent and its id is returned.
        /// </summary>
        private int RequestTradeLimits(string account, int idFI, OrderDirection BuySell, double Price,
            out string ErrorMesage)
        {
            if (!connectionOpen)
            {
                ErrorMesage = "Соединение закрыто";
                return -1;
            }

            // The response handler is attached once, on the first request.
            if (!tradeLimitsSubscribed)
            {
                tradeLimitsSubscribed = true;
                ConnectionManager.Instance.OnTradeLimitResponse += Instance_OnTradeLimitResponse;
            }

            ObjectEntity obj = DataStorageShared.GetObject(idFI);
            if (obj == null)
            {
                ErrorMesage = string.Format("Не найден объект для IdFI = {0}", idFI);
                return -1;
            }

            var marketBoardEntity = DataStorageShared.GetMarketBoard(idFI);
            if (marketBoardEntity == null)
            {
                ErrorMesage = string.Format("Не найден режим для IdFI = {0}", idFI);
                return -1;
            }

            var accEntity = DataStorageShared.SubAccountRazdels.Values
                .Where(s => s.CodeSubAccount == account && s.RCode == marketBoardEntity.RCode)
                .OrderBy(s => s.IdRazdel)
                .LastOrDefault();

            if (accEntity == null)
            {
                ErrorMesage = string.Format("Не найдена строка SubAccountRazdelEntity для {0}", account);
                return -1;
            }

            var entity = new TradeLimitRequestEntity
            {
                BuySell = BuySell,
                IdAccount = accEntity.IdAccount,
                IdRazdel = accEntity.IdRazdel,
                IdMarketBoard = marketBoardEntity.IdMarketBoard,
                IdObject = obj.IdObject,
                Price = Price,
                IdDocumentType = DocumentType.Order,
                IdRequest = OrderSendManager.GetLimitRequestNum(),
            };

            // The request always goes to the Stocks front end.
            ConnectionManager.Instance.SendPacket(entity, FrontEndType.Stocks);
            ErrorMesage = "Request sent";
            TradeLimitRequests[entity.IdRequest] = null;
            return entity.IdRequest;
        }

        /// <summary>
        /// TryRemove forwards each response at most once. Responses to requests this connection did
        /// not make are dropped.
        /// </summary>
        private void Instance_OnTradeLimitResponse(TradeLimitResponseEntity entity)
        {
            object obj;
            if (TradeLimitRequests.TryRemove(entity.IdRequest, out obj) && connectionOpen)
                channelToClient.Send(entity);
        }

        /// <summary>
        /// OrderSendManager.CreateClientOrderEntity builds the order with quantity in lots, and
        /// then the type-specific prices are filled in from price1 and price2. Order types not
        /// listed in the switch get only the quantity, strategy number and direction. Returns the
        /// local id from SendOrder, or "" with errorMesage set. The early returns inside the switch
        /// send nothing and write no log entry.
        /// </summary>
        public string CreateOrder(string account, int idFi, OrderType orderType, OrderDirection buySell, int quantity, double price1, double price2,
            LifeTime lifeTime, string comment, out string errorMesage)
        {
            var order = new ClientOrderEntity();

            bool created = OrderSendManager.CreateClientOrderEntity(idFi, orderType, QuantityType.Lot, account, out errorMesage, out order, lifeTime);
            if (created)
            {
                order.Quantity = quantity;
                order.ClientNumStrategy = -1;
                switch (orderType)
                {
                    case OrderType.NotCovered:
                        order.LimitPrice = price1;
                        break;
                    case OrderType.StopMarker:
                        order.IdPriceControlType = PriceControlType.LastPrice;
                        order.StopPrice = price1;
                        break;
                    // price2 is an offset counted in price steps. The limit level is price1 +
                    // (int)buySell * PriceStep * price2, rounded to the step, so the numeric value
                    // of buySell sets the side of the offset. For example, with PriceStep 0.01,
                    // price2 = 5, price1 = 100 and buySell casting to 1, the result is 100.05.
                    case OrderType.StopLimitOrder:
                        {
                            order.StopPrice = price1;

                            var fi = DataStorageShared.FinInfoExt[idFi];
                            if (fi == null)
                            {
                                errorMesage = "Не найден FinInfoExt для IdFI = " + idFi;
                                return "";
                            }
                            var bias = fi.PriceStep*price2; // строку цен нужно задавать в пунктах
                            var limitLevelAlternative = price1 + (int) buySell*bias;
                            limitLevelAlternative = ADUtils.Round(limitLevelAlternative, fi.PriceStep);
                            order.LimitLevelAlternative = limitLevelAlternative;
                            order.IdPriceControlType = PriceControlType.LastPrice;
                        }
                        break;
                    // price1 is the limit price. The stop price is taken from the current
                    // last-trade price, so the order fails when there are no quotes or that price
                    // is 0.
                    case OrderType.TrailingLimitOrder:
                        {
                            order.LimitPrice = price1;
                            var quotes = QuotesManager.Instance.GetSafeCopy(idFi);

                            if (quotes == null || quotes.GetPrice(PriceControlType.LastPrice) == 0)
                            {
                                errorMesage = "Невозможно определить цену последней сделки. Выставление Трейлинг заявок невозможно.";
                                return "";
                            }

                            order.StopPrice = quotes.GetPrice(PriceControlType.LastPrice);
                            order.IdPriceControlType = PriceControlType.LastPrice;
                        }
                        break;
                    // price1 is the stop price. The limit price is the current last-trade price,
                    // which must be known and non-zero.
                    case OrderType.TrailingMarketOrder:
                        {
                            order.StopPrice = price1;
                            var quotes = QuotesManager.Instance.GetSafeCopy(idFi);

                            if (quotes == null || quotes.GetPrice(PriceControlType.LastPrice) == 0)
                            {
                                errorMesage = "Невозможно определить цену последней сделки. Выставление Трейлинг заявок невозможно.";
                                return "";
                            }

                            order.LimitPrice = quotes.GetPrice(PriceControlType.LastPrice);
                            order.IdPriceControlType = PriceControlType.LastPrice;
                        }
                        break;
                    // Combines the two rules above: the stop-limit offset is computed from price2,
                    // and the limit price is the current last-trade price.
                    case OrderType.TrailingStopLimitOrder:
                        {
                            order.StopPrice = price1;
                            var fi = DataStorageShared.FinInfoExt[idFi];
                            if (fi == null)
                            {
                                errorMesage = "Не найден FinInfoExt для IdFI = " + idFi;
                                return "";
                            }
                            var bias = fi.PriceStep * price2;
                            var limitLevelAlternative = price1 + (int)buySell * bias;
                            limitLevelAlternative = ADUtils.Round(limitLevelAlternative, fi.PriceStep);
                            order.LimitLevelAlternative = limitLevelAlternative;

                            var quotes = QuotesManager.Instance.GetSafeCopy(idFi);

                            if (quotes == null || quotes.GetPrice(PriceControlType.LastPrice) == 0)
                            {
                                errorMesage = "Невозможно определить цену последней сделки. Выставление Трейлинг заявок невозможно.";
                                return "";
                            }

                            order.LimitPrice = quotes.GetPrice(PriceControlType.LastPrice);
                            order.IdPriceControlType = PriceControlType.LastPrice;
                        }
                        break; 
                }
                // The direction is set for every order type, after the type-specific prices.
                order.BuySell = buySell;
                var localId = OrderSendManager.SendOrder(order);
                LogFileManager.AddInfo($"Created order Num:{localId} {account} {idFi} {buySell} {quantity} {price1} {lifeTime} {errorMesage}", "ClientSDK");
                return localId;
            }
            else
            {
                LogFileManager.AddInfo($"Failed to create order {account} {idFi} {buySell} {quantity} {price1} {lifeTime} {errorMesage}", "ClientSDK");
            }

            // Reached when creation fails. errorMesage then holds the text produced by
            // CreateClientOrderEntity.
            return "";
        }

        /// <summary>
        /// Holds a reference count per entity type. A key is present exactly while that type is
        /// subscribed; Instance_OnDictionariesData checks this key, and the key decides when
        /// handlers are attached or detached.
        /// </summary>
        private ConcurrentDictionaryEx<EntityType, int> SubscribedStreams = new ConcurrentDictionaryEx<EntityType, int>();

        /// <summary>
        /// Lowers the count and detaches the handlers once it reaches zero or below. For a type
        /// that was never subscribed, TryGetValue leaves subscr at 0, TryRemove fails, and nothing
        /// happens.
        /// </summary>
        public void UnsubscribeStream(EntityType entityType)
        {
            int subscr;

            if (SubscribedStreams.TryGetValue(entityType, out subscr))
            {
                SubscribedStreams[entityType] = --subscr;
            }
            if (subscr <= 0 && SubscribedStreams.TryRemove(entityType, out subscr))
            {
                UnsubscribeStreamInternal(entityType);
            }
        }

        /// <summary>
        /// Mirrors SubscribeStreamInternal. Types without a case here, such as the dictionary types
        /// served through Instance_OnDictionariesData, need only their SubscribedStreams key.
        /// </summary>
        private void UnsubscribeStreamInternal(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Order:
                    OrdersManager.Instance.OrderUpdatedByIdFI -= OrdersManager_OrderUpdatedByIdFI;
                    OrdersManager.Instance.OrderRejected -= OrdersManager_OrderRejected;
                    // Deletions and rejections share one handler, so both are removed together.
                    OrdersManager.Instance.OrderDeleted -= OrdersManager_OrderRejected;
                    break;
                case EntityType.ClientOperation:
                    ConnectionManager.Instance.OnOperations -= Instance_OnListEntities;
                    break;
                case EntityType.ClientSubAccPosition:
                    ConnectionManager.Instance.OnPositions -= Instance_OnListEntities;
                    break;
                case EntityType.ClientSubAccountBalance:
                    PositionManager.Instance.BalanceChanged -= Instance_BalanceChanged;
                    break;
                case EntityType.NewsBrief:
                    ConnectionManager.Instance.NewsUpdate -= Instance_OnListEntities;
                    SubscriptionManager.Instance.UnsubscribeNews();
                    break;
                case EntityType.TorlafenScript:
                    ConnectionManager.Instance.TorlafenScriptUpdate -= Instance_OnListEntities;
                    SubscriptionManager.Instance.UnsubscribeTorlafenScript();
                    break;
                case EntityType.ReadyRobot:
                    ConnectionManager.Instance.ReadyRobotUpdate -= Instance_OnListEntities;
                    SubscriptionManager.Instance.UnsubscribeReadyRobots();
                    break;
                case EntityType.ClientMessage:
                    ConnectionManager.Instance.OnClientMessage -= Instance_OnClientMessage;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// The count is raised, and the handlers are attached only when the key was absent, before
        /// the new count is stored. For example, the first call attaches them and stores 1; a
        /// second call stores 2 and attaches nothing.
        /// </summary>
        public void SubscribeStream(EntityType entityType)
        {
            int subscr;
            if (!SubscribedStreams.TryGetValue(entityType, out subscr))
            {
                subscr = 0;
            }

            subscr++;

            if (!SubscribedStreams.ContainsKey(entityType))
                SubscribeStreamInternal(entityType);

            SubscribedStreams[entityType] = subscr;
        }

        /// <summary>
        /// Attaches this connection's handlers for one entity type. For news, scripts and ready
        /// robots, it also asks SubscriptionManager to start those feeds.
        /// </summary>
        public void SubscribeStreamInternal(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Order:
                    OrdersManager.Instance.OrderUpdatedByIdFI += OrdersManager_OrderUpdatedByIdFI;
                    OrdersManager.Instance.OrderRejected += OrdersManager_OrderRejected;
                    OrdersManager.Instance.OrderDeleted += OrdersManager_OrderRejected;
                    break;
                case EntityType.ClientOperation:
                    ConnectionManager.Instance.OnOperations += Instance_OnListEntities;
                    break;
                case EntityType.ClientSubAccPosition:
                    ConnectionManager.Instance.OnPositions += Instance_OnListEntities;
                    break;
                case EntityType.ClientSubAccountBalance:
                    PositionManager.Instance.BalanceChanged += Instance_BalanceChanged;
                    break;
                case EntityType.NewsBrief:
                    ConnectionManager.Instance.NewsUpdate += Instance_OnListEntities;
                    SubscriptionManager.Instance.SubscribeNews();
                    break;
                case EntityType.TorlafenScript:
                    ConnectionManager.Instance.TorlafenScriptUpdate += Instance_OnListEntities;
                    SubscriptionManager.Instance.SubscribeTorlafenScript();
                    break;
                case EntityType.ReadyRobot:
                    ConnectionManager.Instance.ReadyRobotUpdate += Instance_OnListEntities;
                    SubscriptionManager.Instance.SubscribeReadyRobots();
                    break;
                case EntityType.ClientMessage:
                    ConnectionManager.Instance.OnClientMessage += Instance_OnClientMessage;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The front-end type is written into IdLogin so the client can tell which front end the
        /// message came from. The event's entity is changed in place, not copied.
        /// </summary>
        private void Instance_OnClientMessage(FrontEndType frontEndType, ClientMessageEntity clientMessageEntity)
        {
            if (connectionOpen)
            {
                clientMessageEntity.IdLogin = (int)frontEndType;
                channelToClient.Send(clientMessageEntity);
            }
        }

        /// <summary>
        /// Each balance is converted with its own IdBalanceGroup. The list is sent whole while the
        /// connection is open, even when it is empty.
        /// </summary>
        public void Instance_BalanceChanged(IEnumerable<ClientSubAccountBalance> updates)
        {
            List<IADSerializable> listEntities = new List<IADSerializable>();
            foreach (ClientSubAccountBalance clientSubAccountBalance in updates)
            {
                listEntities.Add(clientSubAccountBalance.CreateSdkEntity(clientSubAccountBalance.IdBalanceGroup));
            }

            if (connectionOpen)
                channelToClient.Send(listEntities);
        }

        /// <summary>
        /// Uses the same rule as the dictionary path: a batch of exactly one Delete item is not
        /// sent, and an empty batch makes First() throw.
        /// </summary>
        private void Instance_OnListEntities(IEnumerable<IADSerializable> listItems)
        {
            if (connectionOpen)
            {
                if (listItems.Skip(1).Any() || ((EntityBase)listItems.First()).Operation != SELRABEX.Common.Helpers.Operation.Delete)
                {
                    channelToClient.Send(listItems);
                }
            }
        }

        /// <summary>
        /// Attached to both OrderRejected and OrderDeleted. It forwards every such order without
        /// filtering by instrument or account.
        /// </summary>
        private void OrdersManager_OrderRejected(OrderEntityEx orderEntity)
        {
                if (connectionOpen)
                    channelToClient.Send(orderEntity);
        }

        /// <summary>
        /// idFI and codeSubAccount are not used, so every order update is forwarded.
        /// </summary>
        private void OrdersManager_OrderUpdatedByIdFI(int idFI, string codeSubAccount, OrderEntityEx orderEntity)
        {
            if (connectionOpen)
                channelToClient.Send(orderEntity);
        }

        /// <summary>
        /// Passes "ClientSDK" as the source tag for the cancel.
        /// </summary>
        public void CancelOrder(long numEDocumen)
        {
            OrderSendManager.CancelOrder(numEDocumen, false, "ClientSDK");
        }

        public ObjectEntity GetObjectByIdFi(int idFi)
        {
            return DataStorageShared.GetObject(idFi);
        }

        public MarketBoardEntity GetMarketBoardByIdFi(int idFi)
        {
            return DataStorageShared.GetMarketBoard(idFi);
        }

        /// <summary>
        /// Resolves the sub-account id from its code and reads index 3 of SubAccountPositions, an
        /// int-keyed index, under the collection lock. The bucket is copied into a new list so the
        /// caller can enumerate it after the lock is released.
        /// </summary>
        public List<ClientSubAccPositionEntity> GetPositionsByCodeSubAccount(string codeSubAccount)
        {
            int idSubAccount = DataStorageSharedHelper.GetSubAccountIdByCode(codeSubAccount);
            List<ClientSubAccPositionEntity> result = null;
            lock (PositionManager.Instance.SubAccountPositions.Locker)
            {
                result = new List<ClientSubAccPositionEntity>(
                    ((IIndexedEnumerable<int, ClientSubAccPositionEntity>)PositionManager.Instance.SubAccountPositions[3])[idSubAccount]);
            }

            return result;
        }

        public void SendBalances(Dictionary<int, Dictionary<RazdelGroupType, ClientSubAccountBalance>> updates)
        {
        }

        public void KeepAlive()
        {

        }

        public ConnectionStatus GetConnectionStatus(FrontEndType frontEnd)
        {
            return ConnectionManager.Instance.GetConnectionStatus(frontEnd);
        }

        public Version GetTerminalVersion()
        {
            // Reports the version of the process's entry assembly, not of this library.
            return System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
        }

        public Version GetProtocolVersion()
        {
            return ConnectionManager.Instance.ProtocolVersion;
        }

        public void RequestNewsBody(int idNews)
        {
            NewsManager.Instance.RequestNewsBody(idNews);
        }

        /// <summary>
        /// Holds the ids of chart requests made by this connection; the values are unused.
        /// </summary>
        ConcurrentDictionaryEx<int, int> RequestedArchives = new ConcurrentDictionaryEx<int, int>();
        /// <summary>
        /// Takes a request id from DataAggregator.HistoryId and records it before asking
        /// ChartHistoryManager, so the final reply is recognised. The days count is passed negated;
        /// for example, days = 10 is passed as -10. The chart handler is hooked on the first
        /// request. The caller gets the id back at once, and the data arrives later through
        /// Instance_DataRecieved.
        /// </summary>
        public int RequestChartArchive(CandleType candleType, int idFi, DateTime centerPoint, BaseTimeFrame timeFrame, int days)
        {
            var id = DataAggregator.Instance.HistoryId;
            RequestedArchives[id] = 0;

            if (!chartManagerSubsribed)
            {
                chartManagerSubsribed = true;
                ChartHistoryManager.Instance.DataRecieved += Instance_DataRecieved;
            }

            ChartHistoryManager.Instance.ChartRequestByDays(candleType, id, idFi, centerPoint, timeFrame.ToInt(), -days, true, "RequestChartArchive");

            return id;
        }

        /// <summary>
        /// Acts only on the final chunk of a request this connection made. The id is removed before
        /// the connection check, so a late reply is also cleared. One ChartArchiveEntity is built
        /// for each key of data.GetList(), with that key as Date, and all of them are sent in a
        /// single batch.
        /// </summary>
        private void Instance_DataRecieved(ChartData data, int where)
        {
            if (!data.Final || !RequestedArchives.ContainsKey(data.RequestId))
                return;

            int tmpInt;
            RequestedArchives.TryRemove(data.RequestId, out tmpInt);
            if (!connectionOpen)
                return;

            var list = new List<IADSerializable>();
            foreach (var p in data.GetList())
            {
                // The time frame is converted to the SDK's BaseTimeFrame by way of an sbyte cast.
                ChartArchiveEntity ae = new ChartArchiveEntity
                {
                    CandleType = data.CandleType,
                    Candles = p.Value.OfType<IADSerializable>().ToList(),
                    IdFi = data.IdFI,
                    TimeFrame = (SELRABEX.Common.DataStructures.BaseTimeFrame)(sbyte)data.TimeFrame,
                    Date = p.Key,
                    IdRequest = data.RequestId
                };
                list.Add(ae);
            }

            channelToClient.Send(list);
        }

        /// <summary>
        /// Restarted when the channel opens and on each heartbeat received. It is internal so other
        /// code in the assembly can read the elapsed time.
        /// </summary>
        internal Stopwatch HeartbeatDelay = new Stopwatch();
        /// <summary>
        /// This field and the three below map IdFI to a reference count. An entry exists only while
        /// its count is above zero, and the handlers use these maps to filter updates.
        /// </summary>
        private ConcurrentDictionaryEx<int, int> SubscribedFinInfo = new ConcurrentDictionaryEx<int, int>();
        private ConcurrentDictionaryEx<int, int> SubscribedFinInfoExt = new ConcurrentDictionaryEx<int, int>();
        private ConcurrentDictionaryEx<int, int> SubscribedQueue = new ConcurrentDictionaryEx<int, int>();
        private ConcurrentDictionaryEx<int, int> SubscribedMarketTrades = new ConcurrentDictionaryEx<int, int>();
    }
}
