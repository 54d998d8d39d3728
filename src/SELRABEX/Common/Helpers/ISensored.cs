/*
 * An IADSerializable that also carries a settable DateTime stamp named SensorTime.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public interface ISensored : IADSerializable
    {
        DateTime SensorTime { get; set; }
    }
}
