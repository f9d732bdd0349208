using System;
using System.Collections.Generic;
using SQLite;


namespace MusicReader5_DB
{

	[Table("settings")]
	class SettingDBObject : AbstractDBObject
	{
		[PrimaryKey]
		[Column("id")]
		public long id { get; set; }
		[MaxLength(50)]
		public string name { get; set; }
		public long int_value { get; set; }
		public string string_value { get; set; }
		public double double_value { get; set; }

		public SettingDBObject()
		{
			id = DatabaseAccess.generateUniqueID();
		}

	}

	[Table("SyncSetting")]
	class SyncSettingDBObject : AbstractDBObject
	{
		[PrimaryKey]
		[Column("KeyText")]
		public string KeyText { get; set; }
		public string ValueText { get; set; }

		public SyncSettingDBObject()
		{
			// nothing
		}
	}

	class TimeOut
	{
		[Column("timeout")]
		public Int64 timeout { get; set; }
		// no table
		public TimeOut()
		{
		}
	}

	// this class was created to ensure actions of the SQLLiteConnection occur only on thread while all other access is going to another
	public class Safe_SQLiteConnection
	{
		// note: we synchronize via the DatabaseActionScheduler -
		public SQLite.SQLiteConnection database;
		public Safe_SQLiteConnection(SQLiteConnection database)
		{
			this.database = database;
		}
		//
		// Summary:
		//     Wraps a 'Begin ... Commit' around the given action
		//
		// Parameters:
		//   action:
		//     The action to perform within the transaction.
		public void RunInTransaction(Action action)
		{
			// The whole transaction, including the work inside action, runs in one scheduler step.
			Action transaction = delegate ()
			{
				database.RunInTransaction(action);
				return;
			};


			DatabaseActionScheduler.instance().performActionAndWait(transaction);
		}
		// Return value:
		//     The number of rows added to the table.
		//
		// Parameters:
		//   obj:
		//     The object to insert.
		public int Insert(object obj)
		{
			// Written on the scheduler thread and read after performActionAndWait returns.
			int value = 0;
			Action action = delegate ()
			{
				value = database.Insert(obj);
				return;
			};


			DatabaseActionScheduler.instance().performActionAndWait(action);

			return value;
		}
		// Return value:
		//     The number of rows deleted.
		//
		// Parameters:
		//   objectToDelete:
		//     The object to delete. It must have a primary key designated using the PrimaryKeyAttribute.
		public int Delete(object objectToDelete)
		{
			int value = 0;
			Action action = delegate ()
			{
				value = database.Delete(objectToDelete);
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);

			return value;
		}
		// Return value:
		//     The object with the given primary key. Throws a not found exception if the object
		//     is not found.
		//
		// Parameters:
		//   pk:
		//     The primary key.
		//
		// Type parameters:
		//   T:
		//     The type of the object to retrieve.
		public T Get<T>(object pk) where T : new()
		{
			T value = default(T);
			Exception exception = null;
			Action action = delegate ()
			{
				// The exception is caught on the scheduler thread and thrown again on the calling
				// thread, so a missing row reaches the caller as an exception.
				try
				{
					value = database.Get<T>(pk);
				}
				catch (Exception ex)
				{
					exception = ex;
				}
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);

			if (exception != null)
				throw exception;

			return value;
		}
		// Return value:
		//     An enumerable with one result for the first column of the first row in the result
		//     set.
		//
		// Parameters:
		//   query:
		//     The fully escaped SQL.
		//
		//   args:
		//     Arguments to substitute for the occurences of '?' in the query.
		//
		// Type parameters:
		//   T:
		//     The type to read.
		public List<T> Query<T>(string query, params object[] args) where T : new()
		{

			List<T> value = null;
			Action action = delegate ()
			{
				value = database.Query<T>(query, args);
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);

			return value;
		}
		// Return value:
		//     A command instance
		//
		// Parameters:
		//   cmdText:
		//     The fully escaped SQL.
		//
		//   ps:
		//     Arguments to substitute for the occurences of '?' in the query.
		public SQLiteCommand CreateCommand(string cmdText, params object[] ps)
		{
			SQLiteCommand value = null;
			Action action = delegate ()
			{
				value = database.CreateCommand(cmdText, ps);
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);

			return value;
		}
		// Return value:
		//     The number of rows affected
		//
		// Parameters:
		//   query:
		//     The fully escaped SQL.
		//
		//   args:
		//     Arguments to substitute for the occurences of '?' in the query.
		public int Execute(string query, params object[] args)
		{
			int value = 0;
			Action action = delegate ()
			{
				value = database.Execute(query, args);
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);

			return value;
		}

		// Return value:
		//     The number of rows updated.
		//
		// Parameters:
		//   obj:
		//     The object to update. It must have a primary key designated using the PrimaryKeyAttribute.
		public int Update(object obj)
		{
			int value = 0;
			Action action = delegate ()
			{
				value = database.Update(obj);
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);

			return value;
		}

		// Summary:
		//     Begins a new transaction. Call Commit() to end the transaction.
		public void BeginTransaction()
		{
			// Reads the transaction state on the calling thread, not through the scheduler; a
			// second Begin while a transaction is open does nothing.
			if (DatabaseAccess.database.IsInTransaction)
			{
				return;
			}

			Action action = delegate ()
			{
				database.BeginTransaction();
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);
		}

		// Summary:
		//     Commits the transaction that was begun by BeginTransaction().
		public void Commit()
		{
			Action action = delegate ()
			{
				database.Commit();
				return;
			};

			DatabaseActionScheduler.instance().performActionAndWait(action);
		}

		public bool IsInTransaction
		{
			get
			{
				return database.IsInTransaction;
			}
		}
	}

	/// <summary>
	/// Runs a query on the scheduler thread and waits for its JSON text.
	/// </summary>
	public class Sql2JsonProcessor
	{
		/// <summary>
		/// Cancelled when a result is ready; a cancelled source can't be used again, so the next
		/// call swaps in a new one.
		/// </summary>
		private static System.Threading.CancellationTokenSource waitingForResult = new System.Threading.CancellationTokenSource();
 

		public static string SQL2JSON(string query)
		{
			string SQL2JSON_result = "";
			DatabaseAccess.init();
			if (waitingForResult.IsCancellationRequested)
			{
				using (waitingForResult)
				{
				}
				waitingForResult = new System.Threading.CancellationTokenSource();
			}
			Action sql2JsonProcessorQuery = delegate ()
			{
				SQL2JSON_result = Sql2Json.Sql2JsonSerializer.Sql2Json(query, DatabaseAccess.sqlite, true);

				try
				{
					waitingForResult.Cancel();
				}
				catch (Exception e)
				{
					MusicReader5.DebugPrinter.printToConsole("SQL2JSON Action:" + e.Message + "-" + e.StackTrace);
				}

				return;
			};

			// The query runs asynchronously, and the delay below ends early when the action
			// cancels the token.
			DatabaseActionScheduler.instance().performActionAsync(sql2JsonProcessorQuery);

			// Waits at most 10 seconds; if the query takes longer, the result returned stays
			// empty.
			System.Threading.Tasks.Task.Delay(10000, waitingForResult.Token).ContinueWith(delegate (System.Threading.Tasks.Task task)
			{
				// noop - just let it expire
				return;
			}).Wait();
			return SQL2JSON_result;
		}
	}
}
