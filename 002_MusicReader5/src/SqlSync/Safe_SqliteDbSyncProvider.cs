/*
 * Routes the inherited sync provider's calls through DatabaseActionScheduler.instance(). Each
 * override wraps its base call in a delegate. processCommands and SetDbSyncSetting pass it to
 * performActionAndWait, while ClearLogAfterSync and the two version-time setters use
 * performActionAsync.
 */
using System;
using System.Collections.Generic;
using Sql2Json;
using MusicReader5_DB;

namespace SqlSync
{
	class Safe_SqliteDbSyncProvider: SqliteDbSyncProvider
	{
        public Safe_SqliteDbSyncProvider(SqliteDataProvider pProvider):base(pProvider) {}

        protected override void processCommands(List<TableCommand> commands)
		{
			// Calling base inside the delegate runs the inherited method, not this override, so
			// scheduling does not recurse. The delegate captures commands for when it runs.
			Action act = delegate
			{
				base.processCommands(commands);
			};
			DatabaseActionScheduler.instance().performActionAndWait(act);
		}

		public override void ClearLogAfterSync(DateTime beginSync, DateTime endSync)
		{
			Action act = delegate
			{
				base.ClearLogAfterSync(beginSync, endSync);
			};
			DatabaseActionScheduler.instance().performActionAsync(act);
		}

		public override void SetDbSyncSetting(string key, string value)
		{
			Action act = delegate
			{
				base.SetDbSyncSetting(key, value);
			};
			DatabaseActionScheduler.instance().performActionAndWait(act);
		}

		public override void SetDbVersionTimeRemote(DateTime time)
		{
			Action act = delegate
			{
				base.SetDbVersionTimeRemote(time);
			};
			DatabaseActionScheduler.instance().performActionAsync(act);
		}

		public override void SetDbVersionTimeLocal(DateTime time)
		{
			Action act = delegate
			{
				base.SetDbVersionTimeLocal(time);
			};
			DatabaseActionScheduler.instance().performActionAsync(act);
		}
	}

}
