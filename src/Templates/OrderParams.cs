/*
 * Plain data holder for one order's details: account and client, instrument and its group, market
 * board, quantity and currency, and the depository, custodian, deponent and settlement names. Only
 * CodeSubAccount is a property; all other members are public fields with no checks or defaults.
 */
using SELRABEX.Common.DataStructures;

namespace Templates
{
    public class OrderParams
    {
        public ObjectGroup IdObjectGroup;
        public int IdAccount;
        public string NameClient;
        public string DescObject;
        public string CodeSubAccount { get; set; }
        public string NameMarketBoard;
        public string CurrCode;
        public double QuantityVolume;
        public string CodeDepoAccount;
        public string NameCustodian;
        public string NameDeponent;
        public string NameCorCustodian;
        public string SymbolObject;
        public bool IsClose;
        public string CodeMarketBoard;
        public string NameSettleCode;
        public string RefMarketName;
        public string RefObjectSymbol;
        public string CorCodeRazdel;
        public string ContragentName;
        public string Currency;
    }
}
