/*
 * Holds the full profile of one chat user, with contact fields and two account lists, as plain
 * settable properties. Its IdRequest matches the field of the same name on
 * ChatUserFullInfoRequestEntity.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Полная информация о пользователе чата
    /// </summary>
    public class ChatUserFullInfoEntity : EntityBase
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ChatUserFullInfoEntity; }
        }

        public int IdRequest { get; set; }

        public string Login { get; set; }

        public int IdChatUser { get; set; }

        public string NickName { get; set; }

        public string ClientFullName { get; set; }

        public string City { get; set; }

        /// <summary>
        /// Birthdate is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime Birthdate { get; set; }

        public string Phone { get; set; }

        public string PhoneMobile { get; set; }

        public string PhoneWork { get; set; }

        public string Email { get; set; }

        public string Segment { get; set; }

        /// <summary>
        /// Both lists are auto-properties with no initializer, so they stay null until assigned and
        /// readers must check before iterating.
        /// </summary>
        public List<Account> Accounts { get; set; }

        public List<AccountWithIIA> AccountsWithIIA { get; set; }
    }
}
