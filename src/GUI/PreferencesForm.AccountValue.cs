/*
 * Pairs an account id with a client name; equality and hashing use only the id, and ToString
 * renders both for display.
 */
using System;
using System.Windows.Forms;

namespace GUI
{
	public partial class PreferencesForm : BaseDialogForm
	{
		#region For classes

		internal struct AccountValue
		{
			public readonly Int32 IdAccount;
			public readonly String ClientName;

			public AccountValue(Int32 idAccount, String clientName)
			{
				IdAccount = idAccount;
				ClientName = clientName;
			}

			public override Int32 GetHashCode()
			{
				return this.IdAccount;
			}

			public override bool Equals(Object obj)
			{
				// Values with the same id but different names still count as equal.
				return obj is AccountValue && ((AccountValue)obj).IdAccount == this.IdAccount;
			}

			public override string ToString()
			{
				return this.IdAccount + " - " + this.ClientName;
			}
		}

		#endregion
	}
}
