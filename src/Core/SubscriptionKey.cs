/*
 * Identifies a subscription by entity type and flow key, so it can serve as a dictionary key.
 */
using System;
using SELRABEX.Common.Helpers;

namespace Core
{
    public struct SubscriptionKey : IEquatable<SubscriptionKey>
    {
        public readonly EntityType EntityType;
        public readonly int FlowKey;

        public SubscriptionKey(EntityType entityType, int flowKey)
        {
            this.EntityType = entityType;
            this.FlowKey = flowKey;
        }

        public override bool Equals(object obj)
        {
            // Unboxes without checking the type first.
            return Equals((SubscriptionKey)obj);
        }

        public bool Equals(SubscriptionKey key)
        {
            return key.EntityType == EntityType && key.FlowKey == FlowKey;
        }

        public override int GetHashCode()
        {
            // The hash puts the type above bit 24 and adds the flow key: type 3 with flow 10 gives
            // 50331658.
            return ((int)EntityType << 24) + FlowKey;
        }
    }
}
