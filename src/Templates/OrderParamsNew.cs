/*
 * Data holder for order details with two instrument sets: one for the order's own object, and one
 * whose members carry the ForActivateIdFI or Activate suffix, each with its own group and market
 * board entity. It also has account, client, depository and settlement names, the issuer and a
 * reference to the base OrderEntity.
 */
using SELRABEX.Common.DataStructures;

namespace Templates
{
    public class OrderParamsNew
    {
        public string DescObject;
        public ObjectGroup IdObjectGroup;
        public string CodeSubAccount { get; set; }
        public string SymbolObjectForActivateIdFI;
        public string DescObjectForActivateIdFI;
        public ObjectGroup IdObjectGroupActivate;
        public MarketBoardEntity marketBoardEntity;
        public MarketBoardEntity marketBoardEntityForActivateIdFI;
        public int IdAccount;
        public string NameClient;        
        public string CurrCode;
        public string CodeDepoAccount;
        public string NameCustodian;
        public string NameDeponent;
        public string NameCorCustodian;
        public string NameSettleCode;
        public string RefMarketName;
        public string RefObjectSymbol;
        public string CorCodeRazdel;
        public OrderEntity BaseOrder;
        public string Issuer;

    }
}
