/*
 * Acts as an adapter for the storage interface. Reference lookups go to DataStorageShared, order
 * numbers to OrdersManager.Instance, and single orders to the static GetOrderEntityInternal
 * delegate. Most methods return shared entries as they are. FinObjects builds a new object from
 * the shared entry, and the boolean checks only test whether a key is present.
 */
using System;
using System.Collections.Concurrent;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    public class DataStorageImplementation : SELRABEX.Common.DataStructures.IDataStorage
    {
        /// <summary>
        /// This delegate is static and shared by all instances. It takes a sub-account id and a
        /// document number and must be assigned before GetOrderEntity is called, or that call
        /// throws NullReferenceException.
        /// </summary>
        public static Func<int, long, OrderEntity> GetOrderEntityInternal;
        //--- Справочники
        // SubAccountRazdel.
        public SubAccountRazdelEntity SubAccountRazdels(int idRadel)
        {
            // Razdels are looked up through the Primary index of the shared collection.
            return DataStorageShared.SubAccountRazdels.Primary[idRadel];
        }
        // MarketBoard.
        public MarketBoardEntity MarketBoards(MarketBoardType idMarketBoard)
        {
            return DataStorageShared.MarketBoards[idMarketBoard];
        }
        // ObjectType.
        public ObjectTypeEntity ObjectTypes(ObjectType idObjectType)
        {
            return DataStorageShared.ObjectTypes[idObjectType];
        }
        // SettleCodes.
        public SettleCodeEntity SettleCodes(int idSettleCode)
        {
            return DataStorageShared.SettleCodes[idSettleCode];
        }
        // FinIntruments.
        public FinInstrumentEntity FinInstruments(int idFi)
        {
            return DataStorageShared.FinInstruments[idFi];
        }
        // Финансовые объекты.
        public TSObjectEntity FinObjects(int idObject)
        {
            // When the shared lookup yields null, the method returns null instead of building a
            // copy.
            var entity = DataStorageShared.Objects[idObject];
            if (entity == null)
                return null;
            // Only these six fields are copied into a new object, so any other TSObjectEntity
            // members keep their default values.
            return new TSObjectEntity
            {
                IdObject = entity.IdObject,
                IdObjectFaceUnit = entity.IdObjectFaceUnit,
                IdObjectBase = entity.IdObjectBase,
                SymbolObject = entity.SymbolObject,
                NameObject = entity.NameObject,
                DescObject = entity.DescObject,
            };
        }

        // Проверка наличия параметра IsPenaltyAllowed для идентификатора рынка.
        public bool IsPenaltyAllowed(MarketBoardType idMarketBoard)
        {
            // The market board value is cast to the key type, and only the key's presence decides
            // the result; the stored value is not read.
            return DataStorageShared.AllowedPenaltyTypes.ContainsKey((DataStorageShared.AllowedPenaltyKey)idMarketBoard);
        }
        // Проверка наличия параметра IsDiscountAllowed для идентификатора рынка.
        public bool IsDiscountAllowed(MarketBoardType idMarketBoard)
        {
            // This works the same way as IsPenaltyAllowed, but it uses the discount key set.
            return DataStorageShared.AllowedDiscountTypes.ContainsKey((DataStorageShared.AllowedDiscountKey)idMarketBoard);
        }
        // Разрешен ли указанный вид контроля параметра с указанным идентификатором.
        public bool IsContolParameterValid(MarketBoardType idMarketBoard, PriceControlType idPriceControlType)
        {
            return DataStorageShared.IsContolParameterValid(idMarketBoard, idPriceControlType);
        }

        //--- Информация по заявкам (для проверок)
        public System.Collections.Generic.Dictionary<uint, long> GetOrderNumbersBySubAccount(int idSubAccount)
        {
            return OrdersManager.Instance.GetOrderNumbersBySubAccount(idSubAccount);
        }

        public OrderEntity GetOrderEntity(int idSubAccount, Int64 numEDocument)
        {
            // The lookup is passed straight to the assigned delegate with both arguments.
            return GetOrderEntityInternal(idSubAccount, numEDocument);
        }

        //--- Информация
        // Дополнительные данные о финансовом объекте (заполняют при условии bool-результата).
        public bool GetObjectEntityFields(int idObject, out string descObject, out string symbolObject, out ObjectGroup idObjectGroup)
        {
            // Out parameters must be assigned on every path, so the missing-object branch sets all
            // of them to null or NotSet.
            var objectsEntity = DataStorageShared.GetObjectsByIdObject(idObject);
            if (objectsEntity == null)
            {
                descObject = null;
                symbolObject = null;
                idObjectGroup = ObjectGroup.NotSet;
                return false;
            }
            descObject = objectsEntity.DescObject;
            symbolObject = objectsEntity.SymbolObject;
            // If the object type is missing, the method returns false even though descObject and
            // symbolObject are already filled. Callers therefore see both strings set next to a
            // false result.
            var objectTypeEntity = DataStorageShared.ObjectTypes[objectsEntity.IdObjectType];
            if (objectTypeEntity == null)
            {
                idObjectGroup = ObjectGroup.NotSet;
                return false;
            }
            idObjectGroup = objectTypeEntity.IdObjectGroup;
            return true;
        }

        public bool IsSettleCodeValid(int idSettleCode, MarketBoardType idMarketBoard)
        {
            // A market board with no settle-code set yields null and gives false. Otherwise the
            // result is whether idSettleCode is a key in that set.
            var settleCodesForMarketBoard = DataStorageShared.IdSettleCodesForMarketBoards[idMarketBoard];
            return settleCodesForMarketBoard != null && settleCodesForMarketBoard.ContainsKey(idSettleCode);
        }
    }
}
