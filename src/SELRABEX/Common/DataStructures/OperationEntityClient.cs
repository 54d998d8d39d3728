/*
 * Extends ClientOperationEntity with values for display. Account and sub-account codes are looked
 * up through DataStorageSharedHelper on every read. AssignSubAccount fills the text fields from a
 * section entity, and the operation type and status are mapped to fixed labels. GroupField
 * combines IdAccount with NameClient, so it shows empty parentheses until NameClient is set.
 */
using Core;
using Core.Helpers;
using System;
namespace SELRABEX.Common.DataStructures
{
	public class OperationEntityClient : ClientOperationEntity
	{
		/// <summary>
		/// Read-only alias of the base TimeOperation.
		/// </summary>
		public DateTime TimeOperation2
		{
			get
			{
				return base.TimeOperation;
			}
		}

		public string SubAccount
		{
			get;
			set;
		}

		public string CodeSubAccount
		{
			get
			{
				return DataStorageSharedHelper.GetCodeBySubAccountId(base.IdSubAccount, true);
			}
		}

		public string NameClient
		{
			get;
			set;
		}

		public string IdAccountFormatted
		{
			get
			{
				return DataStorageSharedHelper.GetCodeByAccountId(base.IdAccount, true);
			}
		}

		public string CodeRazdelType
		{
			get;
			set;
		}

		public string Currency
		{
			get;
			set;
		}

		public string Login
		{
			get;
			set;
		}

		public string OrderComment
		{
			get;
			set;
		}

		public string OrderGUID
		{
			get;
			set;
		}

		public FinInfoExtEntity finInfoExt;

		public string GroupField
		{
			get
			{
				return base.IdAccount.ToString() + " (" + this.NameClient + ")";
			}
		}

		/// <summary>
		/// Overwrites IdSubAccount with the section's id and formats SubAccount as "code (name)".
		/// CodeRazdelType receives the section type's name.
		/// </summary>
		public void AssignSubAccount(SubAccountRazdelEntity subAccountRazdelEntity)
		{
			base.IdSubAccount = subAccountRazdelEntity.IdSubAccount;
			this.SubAccount = subAccountRazdelEntity.CodeSubAccount + " (" + subAccountRazdelEntity.NameSubAccount + ")";
			this.NameClient = subAccountRazdelEntity.NameClient;
			this.CodeRazdelType = subAccountRazdelEntity.NameRazdelType;
		}

		/// <summary>
		/// Only the cyclic hedge type gets a fixed label; every other type returns its enum member
		/// name.
		/// </summary>
		public string OperationTypeRus
		{
			get
			{
				OperationType idOperationType = base.IdOperationType;
				if (idOperationType != OperationType.CLIENT_OPERATION_TYPE_CYCLIC_HEDGE)
				{
					return base.IdOperationType.ToString();
				}
				return "Cделка  купли-продажи";
			}
		}

		/// <summary>
		/// Each listed status has a fixed label, and any status not listed gives an empty string.
		/// </summary>
		public string OperationStatusRus
		{
			get
			{
				switch (base.IdOperationStatus)
				{
				case OperationStatus.CLIENT_OPERATION_STATUS_NEW:
					return "Новая";
				case OperationStatus.CLIENT_OPERATION_STATUS_EXLOCUTED:
					return "Расчеты";
				case OperationStatus.CLIENT_OPERATION_STATUS_CLOSED:
					return "Выкуп";
				case OperationStatus.CLIENT_OPERATION_STATUS_CANCELED:
					return "Закрыта";
				case OperationStatus.CLIENT_OPERATION_STATUS_REJECTED:
					return "Отмена";
				case OperationStatus.OPERATION_STATUS_PARTIALLY:
					return "Частично";
				case OperationStatus.CLIENT_OPERATION_STATUS_DELIVERY:
					return "Поставка";
				case OperationStatus.CLIENT_OPERATION_STATUS_AVANS:
					return "Аванс";
				case OperationStatus.CLIENT_OPERATION_STATUS_DEFAULT:
					return "Дефолт";
				default:
					return "";
				}
			}
		}
	}
}
