using SELRABEX.Common.Helpers;
using System;
using NetProtocol.Managers;
using DateTime = System.DateTime;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Money withdrawal order. It uses the same locking and library fields as the transfer order.
    /// </summary>
    public class ClientWithdrawalOrderEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientWithdrawalOrderEntity; }
        }

        public int IdAccount { get; set; } 

        public int IdSubAccount { get; set; }
        
        public uint ClientOrderNum { get; set; }

        public int IdRazdel { get; set; }

        public string MoneyAccount { get; set; }

        public TsObjectCurrency IdObjectCurrency { get; set; }

        public string AccNo { get; set; }
        
        public int BranchId { get; set; }

        public string Bic { get; set; }
        
        public string CorAcc { get; set; } 
        
        public double Amount { get; set; }
        
        public byte[] BinaryEDocument { get; set; }
        
        public string OrigInstruction { get; set; }

        public long IdCertificate { get; set; }

        public DateTime SignTime { get; set; }


        /// <summary>
        /// Hides the base Copy. After PackManager copies the packed fields, the library and place
        /// fields, OrigInstruction and FromFrontEndNumber are copied by hand. This happens only
        /// when entity is a ClientWithdrawalOrderEntity.
        /// </summary>
        public new void Copy(object entity)
        {
            PackManager.Instance.Copy(this, entity);
            var entity2 = entity as ClientWithdrawalOrderEntity;
            if(entity2 != null)
            {
                LoginId = entity2.LoginId;
                DeviceId = entity2.DeviceId;
                SessionId = entity2.SessionId;
                LoginName = entity2.LoginName;
                Place = entity2.Place;
                PlaceCode = entity2.PlaceCode;
                CurrCode = entity2.CurrCode;
                OrigInstruction = entity2.OrigInstruction;
                FromFrontEndNumber = entity2.FromFrontEndNumber;
            }
        }

        #region Constructors & Destructors
        /// <summary>
        /// Locked per account, like transfer orders.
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

        //остальное не нужно, отправляется с сервера между FE - FS



        // для определения валюты операции
        public string CurrCode { get; set; }

        // исходящий порядковый номер заявки
        public int FromFrontEndNumber { get; set; }
    }
}
