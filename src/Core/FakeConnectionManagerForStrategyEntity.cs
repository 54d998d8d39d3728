/*
 * Loads visible strategy scripts from SQL Server as TorlafenScriptEntity objects and hands them to
 * UpdatedEvent subscribers. UpdateFromDb pushes the whole list without script text. SendPacket
 * reads a DataFlowSubscribeEntity's first flow key as a strategy id and pushes that entry with its
 * script. Both query synchronously and raise the event on the caller's thread. Handlers are added
 * and removed with a compare-and-swap loop, so several threads may subscribe at once.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    public class FakeConnectionManagerForStrategyEntity : IConnectionManagerForEntity
    {
        /// <summary>
        /// Backing delegate for UpdatedEvent; null while nobody is subscribed.
        /// </summary>
        private Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>> updatedEvent;

        /// <summary>
        /// Raises the event even when the list is empty, unlike SendPacket, which skips an empty
        /// result.
        /// </summary>
        public void UpdateFromDb()
        {
            var strats = GetSiteStrategiesFromDb(false);

            if (updatedEvent != null)
            {
                updatedEvent(strats);
            }
        }

        /// <summary>
        /// An id of 0 or less returns every visible strategy, and a positive id narrows the result
        /// to that row. showScript decides whether the script column is copied.
        /// </summary>
        private static List<TorlafenScriptEntity> GetSiteStrategiesFromDb(bool showScript, int id = 0)
        {
            var result = new List<TorlafenScriptEntity>();

            using (var con =
                    new SqlConnection(@"Data Source=strategies-db.example ;Initial Catalog=community;Integrated Security=SSPI;"))
            {
                con.Open();
                // The subquery joins each strategy's indicator ids in ascending order into one
                // string with a trailing comma, such as 3,7,12, via FOR XML PATH. NOLOCK reads
                // without waiting on writers' locks.
                var cmdstr =
                    @"SELECT *,
	        (
                SELECT CAST(asi2.indicator_id as nvarchar(max)) + ','
                FROM [dbo].[alfascript_strategyindicator] asi2
                WHERE asi2.strategy_id = s.id
                ORDER BY asi2.indicator_id
                FOR XML PATH('')
            ) as IndicatorIds from alfascript s WITH(nolock) WHERE is_visible = 1";

                var cmd = con.CreateCommand();
                if (id > 0)
                {
                    // Appended after the WHERE clause, so it combines with is_visible by AND. The
                    // id is passed as a parameter, not as text.
                    cmdstr += " and id=@id";
                    cmd.Parameters.Add(new SqlParameter("@id", id));
                }
                cmd.CommandText = cmdstr;

                SqlDataReader rdr = cmd.ExecuteReader();
                try
                {
	                while (rdr.Read())
	                {
		                // Direct casts throw if full_name, author, type, descriminator, hash,
		                // script_lastupdate or, when requested, script is NULL. Only short_name
		                // turns NULL into an empty string.
		                var torlafenScriptEntity = new TorlafenScriptEntity()
		                {
		                    Id = (int) rdr["id"],
		                    ShortName =
		                        rdr["short_name"] is DBNull ? string.Empty : (string) rdr["short_name"],
		                    Name = (string) rdr["full_name"],
		                    Author = (string) rdr["author"],
							Type = (string)rdr["type"],
							ObjectType = (string) rdr["descriminator"],
		                    Hash = (string) rdr["hash"],
		                    ScriptLastUpdate = (DateTime) rdr["script_lastupdate"],
		                    Script = showScript ? (string) rdr["script"] : null,
		                };

		                // A strategy with no indicators yields DBNull here, not a string, and its
		                // IndicatorIds stay unset.
		                var indentityIds = rdr["IndicatorIds"] is string
		                    ? (string) rdr["IndicatorIds"]
		                    : null;

		                if (!string.IsNullOrWhiteSpace(indentityIds))
		                {
		                    // RemoveEmptyEntries drops the piece after the trailing comma, so
		                    // 3,7,12, becomes 3, 7 and 12.
		                    torlafenScriptEntity.IndicatorIds = indentityIds.Split(new[] {","},
		                        StringSplitOptions.RemoveEmptyEntries)
		                        .Select(int.Parse)
		                        .ToList();
		                }

		                result.Add(torlafenScriptEntity);
	                }
                }
                finally
                {
	                // Always call Close when done reading.
	                rdr.Close();
                }
            }
            return result;
        }


        public event Action<IEnumerable<IADSerializable>> UpdatedEvent
        {
            // Combines the handler with the current delegate and retries if another thread changed
            // the field meanwhile, which CompareExchange shows by returning a different reference.
            add
            {
                Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>> entitysHandler = this.updatedEvent;
                Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>> previousHandler;
                do
                {
                    previousHandler = entitysHandler;
                    var newEntitysHandler =
                        (Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>>)
                        System.Delegate.Combine(previousHandler, value);
                    entitysHandler =
                        System.Threading.Interlocked
                              .CompareExchange(ref this.updatedEvent, newEntitysHandler, previousHandler);
                } while ((object) entitysHandler != (object) previousHandler);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the field as it was.
            remove
            {
                Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>> entitysHandler = this.updatedEvent;
                Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>> previousHandler;
                do
                {
                    previousHandler = entitysHandler;
                    var newEntitysHandler =
                        (Action<System.Collections.Generic.IEnumerable<SELRABEX.Common.Helpers.IADSerializable>>)
                        System.Delegate.Remove(previousHandler, value);
                    entitysHandler =
                        System.Threading.Interlocked
                              .CompareExchange(ref this.updatedEvent, newEntitysHandler, previousHandler);
                } while ((object) entitysHandler != (object) previousHandler);
            }
        }

        /// <summary>
        /// Returns false unless given a DataFlowSubscribeEntity with at least one flow key; only
        /// FlowKeys[0] is queried. Otherwise it returns true, even when no strategy matched and no
        /// event was raised.
        /// </summary>
        public bool SendPacket(EntityBase entity)
        {
	        var dataFlowSubscribeEntity = entity as DataFlowSubscribeEntity;
	        if (dataFlowSubscribeEntity == null || dataFlowSubscribeEntity.FlowKeys.Count == 0)
	        {
		        return false;
	        }
	        var strats = GetSiteStrategiesFromDb(true, dataFlowSubscribeEntity.FlowKeys[0]);
			if (updatedEvent != null && strats != null && strats.Count > 0)
			{
				updatedEvent(strats);
			}
	        return true;
        }

        /// <summary>
        /// Holds nothing to release: each query opens and disposes its own connection.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
