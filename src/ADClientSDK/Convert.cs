/*
 * Maps the library's InitFlagType and Operation values onto the SDK enums of the same names, with
 * one switch case per member. A value with no case throws NotImplementedException whose message
 * includes that value.
 */
using System;

namespace ADClientSDK
{
    public static class Convert
    {
        public static InitFlagType ConvertEnum(SELRABEX.Common.Helpers.InitFlagType value)
        {
            switch (value)
            {
                case SELRABEX.Common.Helpers.InitFlagType.None:
                    return InitFlagType.None;
                case SELRABEX.Common.Helpers.InitFlagType.IsInit:
                    return InitFlagType.IsInit;
                case SELRABEX.Common.Helpers.InitFlagType.IsStartRecord:
                    return InitFlagType.IsStartRecord;
                case SELRABEX.Common.Helpers.InitFlagType.IsAllChanged:
                    return InitFlagType.IsAllChanged;
                // Reached by any library value without a case above, including out-of-range
                // numbers cast to the enum.
                default:
                    throw new NotImplementedException("Error converting enum InitFlagType value " + value);
            }
        }

        public static Operation ConvertEnum(SELRABEX.Common.Helpers.Operation value)
        {
            switch (value)
            {
                case SELRABEX.Common.Helpers.Operation.Inserted:
                    return Operation.Inserted;
                case SELRABEX.Common.Helpers.Operation.Deleted:
                    return Operation.Deleted;
                case SELRABEX.Common.Helpers.Operation.Updated:
                    return Operation.Updated;
                case SELRABEX.Common.Helpers.Operation.InitFinished:
                    return Operation.InitFinished;
                // Cases match members by name, so the SDK numbers, such as DoNotSave = 128, need
                // not equal the library's.
                case SELRABEX.Common.Helpers.Operation.DoNotSave:
                    return Operation.DoNotSave;
                default:
                    throw new NotImplementedException("Error converting enum Operation value " + value);
            }
        }


    }
}
