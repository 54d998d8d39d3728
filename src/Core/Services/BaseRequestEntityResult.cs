using System;
using System.Collections.Generic;

namespace Core.Services
{
   /// <summary>
  /// Базовый объект результата выполнения запроса через RequestEntity
  /// </summary>
  public class BaseRequestEntityResult
  {
    /// <summary>
    /// Статус выполнения запроса
    /// </summary>
    public RequestEntityStatusType Status { get; set; }

    /// <summary>
    /// Возникшее в процессе выполнения запроса исключение (если есть)
    /// </summary>
    public Exception Exception { get; set; }
  }

  /// <summary>
  /// Result of a request that returns one value.
  /// </summary>
  public class RequestEntitySingleResult<T> : BaseRequestEntityResult
  {
    public T Result { get; set; }
  }

  /// <summary>
  /// Result of a request that returns a list.
  /// </summary>
  public class RequestEntityListResult<T> : BaseRequestEntityResult
  {
    public List<T> Result { get; set; }
  }
}
