/*
 * Declares the entities exchanged with the client SDK. A request carries the wanted EntityType, a
 * RequestId, a text Filter and an ObjectGroup. An answer carries a RequestId, a list of
 * IADSerializable items with their CollectionType, and an IsFinal flag. The other classes are flat
 * holders with no logic: a front-end and connection-status pair, sub-account balance and margin
 * figures, an EntityType plus id, a single EntityType to reset, back-dated sub-account values, and
 * a certificate alias, description and byte arrays. Each class overrides TypeID to return one
 * fixed EntityType member.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Специальный запрос из СДК
    /// </summary>
    public sealed class ClientSdkRequestEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientSdkRequestEntity; }
        }

        /// <summary>
        /// Запрошенная сущность
        /// </summary>
        public EntityType RequestedEntity { get; set; }
        /// <summary>
        /// Идентификатор запроса
        /// </summary>
        public uint RequestId { get; set; }
        /// <summary>
        /// Фильтр данных
        /// </summary>
        public string Filter { get; set; }

        public ObjectGroup ObjectGroup { get; set; }
    }

    /// <summary>
    /// Ответ сервера на запрос в СДК
    /// </summary>
    public sealed class ClientSdkAnswerEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientSdkAnswerEntity; }
        }

        /// <summary>
        /// Идентификатор запроса
        /// </summary>
        public uint RequestId { get; set; }
        /// <summary>
        /// Если у нас коллекция
        /// </summary>
        public IList<IADSerializable> Data { get; set; }
        /// <summary>
        /// Признак окончания запроса
        /// </summary>
        public bool IsFinal { get; set; }
        /// <summary>
        /// Тип этой сущности
        /// </summary>
        public EntityType CollectionType { get; set; }
    }

    /// <summary>
    /// Данные о состоянии соединений
    /// </summary>
    public sealed class ConnectionStatusEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ConnectionStatusEntity; }
        }
        /// <summary>
        /// Holds exactly one front-end and status pair, so reporting several front ends takes one
        /// instance per front end.
        /// </summary>
        public FrontEndType IdFrontEnd { get; set; }
        public ConnectionStatus IdConnectionStatus { get; set; }
    }

    /// <summary>
    /// Сущность с данными для клиентского SDK
    /// </summary>
    public sealed class ClientSdkSubAccountBalance : EntityBase
    {
        public override EntityType TypeID
        {
            // The tag is ClientSdkAnswerEntity_Balance, not a member named after this class, so
            // code that switches on TypeID meets it under that name.
            get { return EntityType.ClientSdkAnswerEntity_Balance; }
        }

        public long Key { get; set; }
        public RazdelGroupType IdRazdelGroupType { get; set; }
        public double Balance { get; set; }
        public double DailyPl { get; set; }
        public double DailyPlPercent { get; set; }
        public double NKD { get; set; }
        public double NPL { get; set; }
        public double NPLPercent { get; set; }
        public double LongPositionRur { get; set; }
        public double ShortPositionRurMinus { get; set; }

        public int IdSubAccount { get; set; }
        public double Money { get; set; }
        public double PortfolioValue { get; set; }
        public double InitialMargin { get; set; }
        public double MinimumMargin { get; set; }
        public double Requirements { get; set; }
        public double ImmediateRequirements { get; set; }
        public double Instructions { get; set; }
        public string CodeSubAccount { get; set; }
        public double MarginRequirement { get; set; }

        /// <summary>
        /// The WithOrders figures are separate fields beside PortfolioValue and InitialMargin;
        /// nothing here derives one from the other, so the sender must fill both.
        /// </summary>
        public double PortfolioValueWithOrders { get; set; }

        public double InitialMarginWithOrders { get; set; }
    }

    // Инициатор инициализации
    public sealed class InitFinishedEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.InitFinishedEntity; }
        }

        /// <summary>
        /// Command and Id are plain public fields rather than properties, so reflection that lists
        /// properties alone does not return them.
        /// </summary>
        public EntityType Command;
        public int Id;
    }

    public sealed class ResetDataRequestEntity : EntityBase
    {
        public EntityType DataType;

        public override EntityType TypeID
        {
            get { return EntityType.ResetDataRequestEntity; }
        }
    }

    /// <summary>
    /// Субсчет
    /// </summary>
    public sealed class ClientSubAccountEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientSubAccountEntity; }
        }

        public int IdSubAccount { get; set; }

        public int IdAccount { get; set; }

        public DateTime BackDate { get; set; }

        public double BackBal { get; set; }

        public double BackPL { get; set; }
    }

    public sealed class EnrollCertificateEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EnrollCertificateEntity; }
        }

        public string Alias { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Both byte arrays have no size rule here, and an instance that never sets them leaves
        /// them null.
        /// </summary>
        public byte[] Certificate { get; set; }
        public byte[] TestSignature { get; set; }
    }
}
