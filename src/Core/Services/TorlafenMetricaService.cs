/*
 * Sends usage analytics events to a metrics endpoint as fire-and-forget HTTP GET requests. Each
 * public Track method starts from GetDefaultMetrica, which fills in application id, user login and
 * pin, event category and action, OS and client version. The method then adds an event-specific
 * label and numbered dimensions, and passes the result to PutRequestToQueue, which puts the
 * parameters on the URL as the query string. One shared instance caches the assembly version and
 * device id that every request carries.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

using Core.Enums;
using Core.Enums.MetricaEnums;
using Core.Extensions;
using Core.Model.InvestIdea;
using Core.Services.TorlafenMetrica;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;

namespace Core.Services
{
  public class TorlafenMetricaService
  {
    private static readonly Object _locker = new Object();
    /// <summary>
    /// The static initializer creates the shared instance eagerly; the locked check in Instance
    /// recreates it only if this field is null.
    /// </summary>
    private static TorlafenMetricaService _current = new TorlafenMetricaService();
    private const string EndpointUrl = "https://metrics.example/metrica/cib/i";
    private readonly Version _clientVersion;
    private readonly string _deviceId;

    /// <summary>
    /// Singleton
    /// </summary>
    public static TorlafenMetricaService Instance
    {
      get
      {
        if (_current == null)
        {
          lock (_locker)
          {
            if (_current == null)
            {
              _current = new TorlafenMetricaService();
            }
          }
        }
        return _current;
      }
    }

    /// <summary>
    /// Конструктор клиента Torlafen-Metrica
    /// </summary>
    private TorlafenMetricaService()
    {
      // Read once here so every event reports the same version, split later into Major.Minor and
      // Build.Revision.
      _clientVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
      _deviceId = Utils.GetDeviceId();
    }

    /// <summary>
    /// Публикация события на основе категории и действия
    /// </summary>
    /// <param name="category">Категория события</param>
    /// <param name="action">Действие внутри категории</param>
    /// <param name="label">Текстовая метка (значение label по умолчанию)</param>
    /// <param name="dimensions">Дополнительные параметры события</param>
    public void TrackEvent(string category, string action, string label = null, Dictionary<int, string> dimensions = null)
    {
      MetricaParameters metrica = GetDefaultMetrica(category, action);
      if (!string.IsNullOrEmpty(label))
      {
        metrica.AddLabel(label);
      }
      if (dimensions.NotNullAndAny())
      {
        // Each key is passed as the dimension number with its value, so {3: "x"} adds dimension 3
        // with the value "x".
        foreach (KeyValuePair<int, string> param in dimensions)
        {
          metrica.AddDimension(param.Key, param.Value);
        }
      }
      PutRequestToQueue(metrica);
    }

    /// <summary>
    /// Публикация ошибки
    /// </summary>
    public void TrackError(ClientMessageEntity clientMessage)
    {
      string action;
      // Only wrong-credential errors and message ids within Order_Min..Order_Max inclusive are
      // reported; every other message returns without sending anything.
      if (clientMessage.MessageId == ClientMessages.WrongCredential)
      {
        action = "Auth. Password";
      }
      else if (clientMessage.MessageId >= ClientMessages.Order_Min && clientMessage.MessageId <= ClientMessages.Order_Max)
      {
        action = "Order. Create";
      }
      else
      {
        return;
      }

      // The event action is always "Failed"; dimension 19 carries the numeric message id and
      // dimension 20 the text that ADMessages resolves for it.
      MetricaParameters metrica = GetDefaultMetrica(action, "Failed")
        .AddLabel(clientMessage.MessageId.ToString())
        .AddDimension(19, ((Int32)clientMessage.MessageId).ToString())
        .AddDimension(20, ADMessages.Instance.GetMessage(clientMessage).Text);

      PutRequestToQueue(metrica);
    }

    /// <summary>
    /// Публикация заявки
    /// </summary>
    public void TrackOrder(ClientOrderEntity order, OrderSendFrom orderSendFrom, bool success, InvestIdeaModel idea = null, IdeaSendFromType? ideaSendFrom = null)
    {
      // An exception raised while looking up the object, type or board, or while building the
      // parameters, is swallowed, so tracking never throws into the order-sending code.
      try
      {
        ObjectEntity obj = DataStorageShared.Objects[order.IdObject];
        ObjectTypeEntity objType = DataStorageShared.ObjectTypes[obj.IdObjectType];
        MarketBoardEntity marketBoard = DataStorageShared.MarketBoards[order.IdMarketBoard];
        string category = orderSendFrom.GetDescription();
        string action = success ? "Success" : "Cancel";

        // Dimensions 1–9 describe the order. A null board or object type is sent as an empty
        // string, and so is an ActivationTime equal to DateTime.MinValue.
        MetricaParameters metrica = GetDefaultMetrica(category, action)
          .AddLabel(order.IdOrderType.ToString())
          .AddDimension(1, order.BuySell.ToString())
          .AddDimension(2, obj.NameObject)
          .AddDimension(3, (marketBoard == null ? "" : marketBoard.NameMarketBoard))
          .AddDimension(4, (objType == null ? "" : objType.IdObjectGroup.ToString()))
          .AddDimension(5, (objType == null ? "" : objType.NameObjectType))
          .AddDimension(6, order.IdLifeTime.ToString())
          .AddDimension(7, order.IdQuantityType.ToString())
          .AddDimension(8, (order.ActivationTime == DateTime.MinValue ? "" : order.ActivationTime.ToString()))
          .AddDimension(9, order.IdSubAccount.ToString());

          // Idea dimensions 11–16 are added only when an idea is given; dimension 10 is added as
          // well only when ideaSendFrom has a value.
          if (idea != null)
          {
            if (ideaSendFrom.HasValue)
            {
              metrica.AddDimension(10, ideaSendFrom.Value.GetDescription());
            }

            metrica.AddDimension(11, idea.Id.ToString())
                     .AddDimension(12, idea.Product.GetDescription())
                     .AddDimension(13, idea.Author)
                     .AddDimension(14, idea.Profit.ToString())
                     .AddDimension(15, idea.IdeaDate.ToShortDateString())
                     .AddDimension(16, idea.Url);
          }
        
        PutRequestToQueue(metrica);
      }
      catch (Exception)
      { }
    }

    public void TrackIdeaEvent(InvestIdeaModel idea, IdeaEventCategoryType category, IdeaSendFromType? sendFrom, string eventName)
    {
      MetricaParameters metrica = GetDefaultMetrica(category.GetDescription(), eventName);

      // The label is added only when a source is given; the dimensions below reuse numbers 1–9
      // with meanings independent of TrackOrder's.
      if(sendFrom.HasValue)
        metrica.AddLabel(sendFrom.GetDescription());
      
      if (idea != null)
      {
        metrica.AddDimension(1, idea.Id.ToString())
               .AddDimension(2, idea.Ticker)
               .AddDimension(3, idea.Product.GetDescription())
               .AddDimension(4, idea.SymbolType.GetDescription())
               .AddDimension(5, idea.Author)
               .AddDimension(6, idea.IdeaAction.GetDescription())
               .AddDimension(7, idea.Profit.ToString())
               .AddDimension(8, idea.IdeaDate.ToShortDateString())
               .AddDimension(9, idea.Url);
      }

      PutRequestToQueue(metrica);
    }

    public void TrackOrderOption(OrderOptionEvent optionEvent)
    {
      // Uses a fixed category string, with the action taken from the option event's description.
      MetricaParameters metrica = GetDefaultMetrica("Order. Options. TradeOrder. TradeWindow", optionEvent.GetDescription());
      PutRequestToQueue(metrica);
    }

    /// <summary>
    /// Returns default metrica object
    /// </summary>
    /// <returns>Metrica object with application params only</returns>
    private MetricaParameters GetDefaultMetrica(string category, string action)
    {
      var appName = "ad_terminal";
      // The development circuit reports under a separate application id, keeping its events apart
      // from the production ones.
      if (ApplicationInfo.ActiveCircuit == WorkingCircuit.Development)
        appName = "ad_terminal_dev";
      // An empty user name is reported as "guest".
      var userLogin = string.IsNullOrEmpty(AppConfig.Connection.UserName) ? "guest" : AppConfig.Connection.UserName;
      MetricaParameters metrica = new MetricaParameters(_deviceId)
        .AddAppId(appName)
        .AddUserId(userLogin)
        .AddUserPin(AppConfig.Connection.UserPin)
        .AddEvent(category, action)
        .AddOsInfo("Windows", Environment.OSVersion.Version.ToString())
        .AddVersion($"{_clientVersion.Major}.{_clientVersion.Minor}", $"{_clientVersion.Build}.{_clientVersion.Revision}");
      return metrica;
    }

    /// <summary>
    /// Регистрация события
    /// </summary>
    /// <param name="metrica">Экземпляр MetricaParameters</param>
    private async void PutRequestToQueue(MetricaParameters metrica)
    {
      // Because the method is async void, callers return as soon as the request starts. The
      // response is never inspected, and any failure is only written to the log.
      try
      {
        using (HttpClient httpClient = new HttpClient())
        {
          var request = new HttpRequestMessage();
          // The interpolation calls MetricaParameters.ToString to produce the query string that is
          // appended after the endpoint.
          var uri = $"{EndpointUrl}?{metrica}";
          request.RequestUri = new Uri(uri);
          request.Method = HttpMethod.Get;

          var response = await httpClient.SendAsync(request);
        }
      }
      catch (Exception ex)
      {
        LogFileManager.AddError("UnhandledException", ex, "error");
      }
    }

  }
}
