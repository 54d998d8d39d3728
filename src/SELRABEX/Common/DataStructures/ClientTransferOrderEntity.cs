using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Заявка на перевод
    /// </summary>
    public class ClientTransferOrderEntity : EntityBase, IDLockable, IFromFrontEnd
    {
        /// <summary>
        /// Reported as the TransferOrder entity type.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.TransferOrder; }
        }

        /// <summary>
        /// Идентификатор счета
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Идентификатор подсчета
        /// </summary>
        public int IdSubAccount { get; set; }

        /// <summary>
        /// Номер заявки в системе клиента
        /// </summary>
        public uint ClientOrderNum { get; set; }

        /// <summary>
        /// Раздел, с которого будут взяты деньги
        /// </summary>
        public int IdRazdel { get; set; }

        /// <summary>
        /// Банковский счет
        /// </summary>
        public string MoneyAccount { get; set; }

        /// <summary>
        /// Раздел, на который будут переведены деньги 
        /// </summary>
        public int TargetIdRazdel { get; set; }

        /// <summary>
        /// Валюта
        /// </summary>
        public int IdObjectCurrency { get; set; }

        /// <summary>
        /// Количество ДС
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// Бинарное представление документа
        /// </summary>
        public byte[] BinaryEDocument { get; set; }

        /// <summary>
        /// Идентификатор сертификата
        /// </summary>
        public long IdCertificate { get; set; }

        /// <summary>
        /// Время заявки
        /// </summary>
        public DateTime SignTime { get; set; }

        /// <summary>
        /// PackManager copies the packed fields; the front-end fields are copied by hand
        /// afterwards, and only when the source is a ClientTransferOrderEntity.
        /// </summary>
        public void Copy(Object entity)
        {
            NetProtocol.Managers.PackManager.Instance.Copy(this, entity);
            var ent = entity as ClientTransferOrderEntity;
            if (ent != null)
            {
                LoginId = ent.LoginId;
                DeviceId = ent.DeviceId;
                SessionId = ent.SessionId;
                LoginName = ent.LoginName;
                Place = ent.Place;
                PlaceCode = ent.PlaceCode;
                TargetPlace = ent.TargetPlace;
                TargetPlaceCode = ent.TargetPlaceCode;
                CurrCode = ent.CurrCode;
                FromFrontEndNumber = ent.FromFrontEndNumber;
            }
            
        }

        #region IDLockable member

        /// <summary>
        /// Locking is per account, so transfers on one account share one lock whatever the
        /// sub-account.
        /// </summary>
        public int IdLock { get { return IdAccount; } }

        #endregion

        #region IFromFrontEnd member

        /// <summary>Идентификатор логина, полученный от DAMIA</summary>
        public int LoginId { get; set; }

        /// <summary>Идентификатор компьютера клиента, полученный от DAMIA</summary>
        public string DeviceId { get; set; }

        /// <summary>Поставляется DAMIA'й</summary>
        public long SessionId { get; set; }

        /// <summary>Имя логина</summary>
        public string LoginName { get; set; }

        /// <summary>Код площадки</summary>
        public string Place { get; set; }

        /// <summary>Код площадки (код)</summary>
        public string PlaceCode { get; set; }

        /// <summary>Целевая площадка, куда клиент переходит при переводе</summary>
        public string TargetPlace { get; set; }

        /// <summary>Целевая площадка, куда клиент переходит при переводе(код)</summary>
        public string TargetPlaceCode { get; set; }

        /// <summary>Код валюты</summary>
        public string CurrCode { get; set; }

        /// <summary>Переменная для привязки клиенских заявок к сообщениям с фронта</summary>
        public int FromFrontEndNumber { get; set; }

        #endregion
    }
}
