/*
 * Stores call history, blacklist, whitelist and login records in a SQLite file named pay4me.db3 in
 * the personal folder. The constructor opens the connection and creates any missing tables. Every
 * query and write then takes the same static lock. The save methods treat an ID of 0 as a new row
 * and insert it; any other ID updates that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SQLite;
using System.IO;
using Pay4MePCL;

namespace Pay4Me
{
	public class HistoryDatabase:IHistoryDatabase
	{


		/// <summary>
		/// Static, so every HistoryDatabase instance shares this one lock even though each opens
		/// its own connection.
		/// </summary>
		static object locker = new object ();

		SQLiteConnection database;

		public HistoryDatabase()
		{
			var sqliteFilename = "pay4me.db3";

			string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string path = Path.Combine(documentsPath, sqliteFilename);
			// In sqlite-net, the second argument true stores DateTime values as ticks.
			database = new SQLiteConnection(path, true);

			// CreateTable leaves existing tables and their rows in place, so it runs safely on
			// every start.
			database.CreateTable<CallItem>();
			database.CreateTable <BlackItem>();
			database.CreateTable<WhiteItem>();
			database.CreateTable <LoginItemDB>();
		}

		public IEnumerable<CallItem> GetItems()
		{
			lock (locker) {
				// ToList runs the query while the lock is still held; a deferred query would
				// execute only after the lock was released.
				return (from i in database.Table<CallItem>() select i).ToList();
			}
		}
		//Blacklist & whitelist
		public IEnumerable<BlackItem> GetBlackItems()
		{
			lock (locker)
			{
				return (from i in database.Table<BlackItem>() select i).ToList();
			}
		}
		public IEnumerable<WhiteItem> GetWhiteItems()
		{
			lock (locker)
			{
				return (from i in database.Table<WhiteItem>() select i).ToList();
			}
		}
		public CallItem GetItem(int id)
		{
			lock (locker) {
				// Returns null when no row has that ID.
				return database.Table<CallItem>().FirstOrDefault(x => x.ID == id);
			}
		}
		public int SaveItem(CallItem item)
		{
			lock (locker) {
				// A nonzero ID returns that ID. On insert, the value of database.Insert is
				// returned instead, which in sqlite-net is the number of rows added, not the new
				// key.
				if (item.ID != 0) {
					database.Update(item);
					return item.ID;
				} else {
					return database.Insert(item);
				}
			}
		}
		public int SaveLoginItem(LoginItemDB item)
		{
			lock (locker) {
				if (item.ID != 0) {
					database.Update(item);
					return item.ID;
				} else {
					return database.Insert (item);
				}
			}
		}
		public LoginItemDB GetLoginItem(int id)
		{
			lock (locker) {
				return database.Table<LoginItemDB>().FirstOrDefault(x => x.ID == id);
			}
		}
		public int DeleteLoginItem(int id)
		{
			lock (locker) {
				// The parameterised delete returns the number of rows removed, which is 0 when the
				// ID is absent.
				return database.Execute("Delete from LoginItemDB where ID = ?", id);
			}
		}

		public int DeleteItem(int id)
		{
			lock (locker) {
				return database.Execute("Delete from CallItem where ID = ?", id);
			}
		}
	}
}
