using SELRABEX.Common.Helpers;
using NetProtocol.Managers;
using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Заявка на перевод денежных средств между площадками
    /// </summary>
    public class ClientTransferOrderEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientTransferOrderEntity; }
        }

        /// <summary>
        /// Код зарегистрированного счета клиента
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Субсчет клиента
        /// </summary>
        public int IdSubAccount { get; set; }

        /// <summary>
        /// Внутренний идентификатор заявки, был uint
        /// Важный параметр (наряду с фронтэнд-идом заявки), необходимый для проверки дубликатов, и т.д. Но через этот ид подписку проверить нельзя на дубликат! - т.к. там он заполнен задним числом
        /// </summary>
        public uint ClientOrderNum { get; set; }

        /// <summary>
        /// Раздел биржи - сюда отправляем деньги
        /// </summary>
        public int IdRazdel { get; set; }

        /// <summary>
        /// банковский счет или у спектра кошелек
        /// </summary>
        public string MoneyAccount { get; set; }
        
        /// <summary>
        /// Раздел биржи - откуда отправляем денги
        /// </summary>
        public int TargetIdRazdel { get; set; }
        
        /// <summary>
        /// код валюты операции
        /// </summary>
        public int IdObjectCurrency { get; set; } 

        /// <summary>
        /// Сумма перевода
        /// </summary>
        public double Amount { get; set; } //(dec>0)

        /// <summary>
        /// Бинарный документ для формирования подписи - если пустой, сервер формирует из структурированных данных, заявки без, т.к. см.описание юника вверху
        /// </summary>
        public byte[] BinaryEDocument { get; set; }

        /// <summary>
        /// Ид сертификата подписи
        /// </summary>
        public long IdCertificate { get; set; }

        public DateTime SignTime { get; set; }


        /// <summary>
        /// Hides the base Copy. PackManager copies the packed fields, and the session and place
        /// fields are copied here by hand. Those extra fields are skipped when entity is not a
        /// ClientTransferOrderEntity.
        /// </summary>
        public new void Copy(object entity)
        {
            PackManager.Instance.Copy(this, entity);
            var entity2 = entity as ClientTransferOrderEntity;
            if(entity2 != null)
            {
                LoginId = entity2.LoginId;
                DeviceId = entity2.DeviceId;
                SessionId = entity2.SessionId;
                LoginName = entity2.LoginName;
                Place = entity2.Place;
                PlaceCode = entity2.PlaceCode;
                TargetPlace = entity2.TargetPlace;
                TargetPlaceCode = entity2.TargetPlaceCode;
                CurrCode = entity2.CurrCode;
                FromFrontEndNumber = entity2.FromFrontEndNumber;
            }
        }

        #region Constructors & Destructors
        /// <summary>
        /// Work on orders is locked per account, so orders of one account share a lock.
        /// </summary>
        public int IdLock { get { return IdAccount; } }
        #endregion

        //библиотечный протокол

        public int LoginId { get; set; }            // USR, в библиотеке - (будет) храниться сессия, юзер

        public string DeviceId { get; set; }        // DEV, в библиотеке - поиск буфера, через который отправлять по сессии!, клиент только читает с него информацию, но не пишет!

        public long SessionId { get; set; }         // TSN

        //остальное не специфично для либы
        public string LoginName { get; set; }       

        // что бы не куча паралл полей Interface/InterfaceCode
        public string Place { get; set; }

        public string PlaceCode { get; set; }

        public string TargetPlace { get; set; }

        public string TargetPlaceCode { get; set; }

        //остальное не нужно, отправляется с сервера между FE - FS



        // для определения валюты операции
        public string CurrCode { get; set; }

        // исходящий порядковый номер заявки
        public int FromFrontEndNumber { get; set; }
    }
}
