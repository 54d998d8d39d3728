/*
 * Holds one security, keyed by IdFI, whose other fields are filled by the script manager's data
 * storage through FillSecurity. WasInited records whether that fill succeeded. Setting it to true
 * also rebuilds SecurityCode from SymbolObject and NameMarketBoard. Binary serialization keeps
 * only IdFI and SecurityCode; deserializing runs the fill again.
 */
using System;
using SELRABEX.Common.Helpers;

namespace TA.Script
{
    public class AdsSecurity
    {
        public int IdFI;
        public int IdObject;
        public MarketBoardType IdMarketBoard;
        private string _securityCode;
        public string SecurityCode
        {
            get { return _securityCode; }
            set { _securityCode = value; }
        }
        public string SymbolObject;
        public string NameMarketBoard;
        private bool _wasInited = false;
        public int LotSize;
        public bool WasInited
        {
            get { return _wasInited; }
            set { SetWasInited(value); }
        }
        /// <summary>
        /// Only a true value rebuilds the code: with SymbolObject "ABC" and NameMarketBoard "XYZ"
        /// it becomes "ABC=XYZ". A false value leaves the earlier SecurityCode as it was.
        /// </summary>
        void SetWasInited(bool value)
        {
            _wasInited = value;
            if (value)
                SecurityCode = SymbolObject + "=" + NameMarketBoard;
        }

        public AdsSecurity()
        { 
        }
        public AdsSecurity(int idfi)
        {
            IdFI = idfi;
            // The lookup runs at construction; if FillSecurity returns false, InitIfNeed can retry
            // it later.
            WasInited = ScriptsManager.Instance.DataStorageAccess.FillSecurity(this);
        }

        /// <summary>
        /// Calls FillSecurity only while WasInited is false, so once a fill succeeds no further
        /// storage lookups happen.
        /// </summary>
        public bool InitIfNeed()
        {
            if (!WasInited)
                WasInited = ScriptsManager.Instance.DataStorageAccess.FillSecurity(this);
            return WasInited;
        }

        public override string ToString()
        {
            return SecurityCode;
        }

        public void Deserialize(BinaryReaderNullable reader)
        {
            // Reads in the same order Serialize writes: Int32 first, then the string.
            IdFI = reader.ReadInt32();
            SecurityCode = reader.ReadString();
            try
            {
                // Хак для правильной десериализации Услуд, когда грузим время из тока. Сначала вроде IdFI был 0, сек код пустой, AdsSecurity, вызывался метод
                // contains в контейнере  ItemsStorage, а он в свою очередь Equals. А Equals для AdsSecurity определен через SecurityCode. Поэтому при отсутствии TN,
                // TM тоже мешал определять десериализацию. 
                if (ScriptsManager.Instance.DataStorageAccess != null)
                    WasInited = ScriptsManager.Instance.DataStorageAccess.FillSecurity(this);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AdsSecurity.Deserialize", e, "error");
            }
        }
        public void Serialize(BinaryWriterNullable writer)
        {
            writer.Write(IdFI);
            // A null code is written as an empty string, so a round trip gives "" rather than
            // null.
            writer.Write(SecurityCode ?? string.Empty);
        }
        public EntityType TypeID { get; set; }
        public double PriceStep { get; set; }
        public double PriceStepCost { get; set; }
    }
}
