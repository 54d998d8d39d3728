using System;
using System.Net;

namespace Core.Services.RestApi.Base
{
    /// <summary>
    /// Представление результата запроса к сервису API
    /// </summary>
    public class RequestResult<T>
    {
        /// <summary>
        /// HTTP-статус операции
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Признак завершения запроса с успешним результатом
        /// </summary>
        public bool IsSuccess => StatusCode == HttpStatusCode.OK;
        
        /// <summary>
        /// Исключение, возникшее при выполнении запроса
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Объект ответа
        /// </summary>
        public T ResultObject { get; set; }
    }
}
