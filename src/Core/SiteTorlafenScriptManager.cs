/*
 * Keeps the local store of script entities and splits them into indicators and strategies using
 * the ObjectType string. The generic base class receives a RealConnectionManagerForEntity as its
 * connection and calls the overrides here to merge updates, check whether an entity is complete
 * and mark deletions. Full entities with script text raise one of two events, chosen by their
 * kind. The single instance is created when the class is first used, and creating it opens the
 * script subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    public class SiteTorlafenScriptManager : BaseManager<TorlafenScriptEntity>
    {
        public event Action<TorlafenScriptEntity> FullSiteIndicatorReceived;
        public event Action<TorlafenScriptEntity> FullSiteStrategyReceived;

        private const string IndicatorsDescriminator = "Indicators";
        private const string StrategiesDescriminator = "Strategies";

        public ICollection<TorlafenScriptEntity> GetIndicators()
        {
            // A new list is built on each call, so callers get a snapshot.
            return GetLocalItems().Where(x => x.ObjectType == IndicatorsDescriminator).ToList();
        }

        public ICollection<TorlafenScriptEntity> GetStrategies()
        {
            return GetLocalItems().Where(x => x.ObjectType == StrategiesDescriminator).ToList();
        }

        private SiteTorlafenScriptManager() : base(new RealConnectionManagerForEntity())
        {
        }

        /// <summary>
        /// Copies every field except Id, so the local object keeps its identity.
        /// </summary>
        protected override void DoUpdateLocal(TorlafenScriptEntity local, TorlafenScriptEntity update)
        {
            local.ScriptLastUpdate = update.ScriptLastUpdate;
            local.Author = update.Author;
            local.Type = update.Type;
            local.ObjectType = update.ObjectType;
            local.Hash = update.Hash;
            local.Script = update.Script;
            local.IndicatorIds = update.IndicatorIds;
        }

        protected override void CheckFullItem(TorlafenScriptEntity entity)
        {
            // Only entities whose script text is not blank count as full. An ObjectType that
            // matches neither kind raises no event.
            if (!string.IsNullOrWhiteSpace(entity.Script))
            {
                if (entity.ObjectType == IndicatorsDescriminator && FullSiteIndicatorReceived != null)
                {
                    FullSiteIndicatorReceived(entity);
                }
                if (entity.ObjectType == StrategiesDescriminator && FullSiteStrategyReceived != null)
                {
                    FullSiteStrategyReceived(entity);
                }
            }
        }

        protected override void CheckNeedDelete(TorlafenScriptEntity entity)
        {
            // A blank hash marks the entity as deleted.
            if (string.IsNullOrWhiteSpace(entity.Hash))
            {
                entity.Operation = Operation.Delete;
            }
        }

        protected override EntityType EntityType
        {
            get { return EntityType.TorlafenScriptEntity; }
        }

        protected override int GetIdValue(TorlafenScriptEntity entity)
        {
            return entity.Id;
        }

        private static readonly SiteTorlafenScriptManager instance = new SiteTorlafenScriptManager();
        public static SiteTorlafenScriptManager Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
