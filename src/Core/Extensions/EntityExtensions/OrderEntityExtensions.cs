/*
 * Turns an order's fields into display strings, looking up market boards, instruments and
 * sub-accounts in the shared DataStorageShared tables. When a lookup returns nothing, the methods
 * fall back to placeholder text or the raw id.
 */
using SELRABEX.Common.DataStructures;

namespace Core.Extensions.EntityExtensions
{
    public static class OrderEntityExtensions
    {
        public static string GetInstructionDescription(this OrderEntity orderEntity)
        {
            string result = "";

            switch (orderEntity.IdQuantityType)
            {
                case QuantityType.AON:
                    // An all-or-none order with no lifetime is shown as FOK; with any lifetime it
                    // is AON.
                    result = orderEntity.IdLifeTime == LifeTime.None ? "FOK" : "AON";
                    break;
                case QuantityType.ICE:
                    // The open quantity is shown in brackets, so an ICE order with OpenQuantity 50
                    // reads "ICE (50)".
                    result = $"ICE ({orderEntity.OpenQuantity})";
                    break;
                case QuantityType.REV:
                    result = $"REV ({orderEntity.OpenQuantity})";
                    break;
                case QuantityType.OTO:
                    result = "OTO";
                    break;
                default:
                    result = "-";
                    break;
            }

            return result;
        }

        public static string GetCurrencySymbol(this OrderEntity orderEntity)
        {
            // The currency comes from the market board's currency object, and it is empty when
            // either the board or the object is missing.
            var entry = DataStorageShared.MarketBoards[orderEntity.IdMarketBoard];
            var obj = entry != null ? DataStorageShared.GetObjectsByIdObject(entry.IdObjectCurrency) : null;

            if (obj == null)
            {
                return "";
            }


            return obj.SymbolObject;

        }

        public static string GetWithDrawTimeDescription(this OrderEntity orderEntity)
        {
            // Zero ticks is the default DateTime, and it is shown as a day order rather than a
            // date.
            if (orderEntity.WithDrawTime.Ticks == 0)
            {
                return "DAY";
            }

            return orderEntity.WithDrawTime.ToString("dd.MM.yyyy  HH:mm");
        }

        public static string GetCaption(this OrderEntity orderEntity)
        {
            string side;
            switch (orderEntity.BuySell)
            {
                case OrderDirection.Sell:
                    side = "Продать";
                    break;
                case OrderDirection.Buy:
                    side = "Купить";
                    break;
                default:
                    side = "???";
                    break;
            }
            // Builds side, quantity, then the instrument symbol or its raw id, with the order type
            // in brackets; a buy of 10 whose object id 42 is not found reads "Купить 10 42
            // (type)".
            side += " " + orderEntity.Quantity + " ";
            var entity = DataStorageShared.GetObjectsByIdObject(orderEntity.IdObject);
            if (entity != null)
            {
                side += entity.SymbolObject;
            }
            else
            {
                side += orderEntity.IdObject;
            }
            return string.Format("{0} ({1})", side, orderEntity.IdOrderType);
        }

        public static string GetSubAccountDescription(this OrderEntity orderEntity)
        {
            // Falls back to "Unknown" when no sub-account section matches the order's IdRazdel.
            var entity = DataStorageShared.SubAccountRazdels.Primary[orderEntity.IdRazdel];
            if (entity == null)
            {
                return "Unknown";
            }
            else
            {
                return entity.CodeSubAccount;
            }
        }

        public static string GetObjectDescription(this OrderEntity orderEntity)
        {
            // An empty string is returned when no instrument matches the order's IdObject.
            var entity = DataStorageShared.GetObjectsByIdObject(orderEntity.IdObject);
            if (entity == null)
            {
                return "";
            }
            return entity.DescObject;
        }
    }
}
