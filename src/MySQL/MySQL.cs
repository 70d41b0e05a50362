/*
 * Opens a MySQL connection for each call and closes it again, keeping the open connection in a
 * per-thread field between connect and close. execute runs a statement and always closes
 * afterwards, while query returns a reader over a connection it leaves open. Arguments are bound
 * by position as @0, @1 and so on. At link time it opens and closes once, so a failing connection
 * shows up at startup.
 */
using System;
using System.Data;

using OubHackMS.Core;
using OubHackMS.Logging;
using MySql.Data.MySqlClient;

namespace OubHackMS.MySQL
{
    class MySQL : LinkedClass
    {
        // one connection a thread: the console and each client's thread reach the database at once
        [ThreadStatic]
        private static IDbConnection mConnection;
        private string connectionString = "Server=127.0.0.1;Database=oubliette;Uid=oubliette;Pwd=<password>;Pooling=false";

        /// <summary>
        /// If connect throws here, the core logs the failure and does not register this module.
        /// </summary>
        public override void onLink()
        {
            connect();
            close();
        }

        private void connect()
        {
            try
            {
                mConnection = new MySqlConnection(connectionString);
                mConnection.Open();
            }
            catch(MySqlException e)
            {
                // For error numbers 0 and 1045 the failure is only logged, and connect returns
                // without throwing.
                switch(e.Number)
                {
                    case 0:
                        parent.Log(Level.LOG_CONSOLE_ERROR, "MySQL connection error! - " + e.Message);
                        parent.Log(Level.LOG_FILE, "MySQL connection error! -  " + e);
                        break;
                    case 1045:
                        parent.Log(Level.LOG_CONSOLE_ERROR, "MySQL auth error! - " + e.Message);
                        parent.Log(Level.LOG_FILE, "MySQL auth error! -  " + e);
                        break;
                    default:
                        // This is thrown from inside a catch clause, so the catch (Exception)
                        // below does not handle it and it goes straight to the caller.
                        throw new Exception("MySQL connection failure");
                }
            }
            catch (Exception e)
            {
                // Any other failure is logged to the console and to file, then replaced by a new
                // exception for the caller.
                parent.Log(Level.LOG_CONSOLE_ERROR, "MySQL connection error! - " + e.Message);
                parent.Log(Level.LOG_FILE, "MySQL connection error! -  " + e);
                throw new Exception("MySQL connection could not be established.");
            }
        }

        public void close()
        {
            try
            {
                mConnection.Close();
            }
            catch (MySqlException e)
            {
                parent.Log(Level.LOG_CONSOLE_ERROR, "MySQL disconnection error! - " + e.Message);
                parent.Log(Level.LOG_FILE, "MySQL disconnection error! -  " + e);
            }
        }

        /// <summary>
        /// The finally block closes even when the command throws, so each call leaves this thread's
        /// connection closed.
        /// </summary>
        public void execute(string sQuery, params object[] oArgs)
        {
            connect();

            try
            {
                if(mConnection != null)
                {
                    IDbCommand mCommand = mConnection.CreateCommand();
                    mCommand.CommandText = sQuery;
                    bind(mCommand, oArgs);
                    mCommand.ExecuteNonQuery();
                }
            }
            finally
            {
                close();
            }
        }

        /// <summary>
        /// The connection stays open so the returned reader can be read, and it must be closed with
        /// close() once the reader is done.
        /// </summary>
        public IDataReader query(string sQuery, params object[] oArgs)
        {
            connect();

            if (mConnection != null)
            {
                IDbCommand mCommand = mConnection.CreateCommand();
                mCommand.CommandText = sQuery;
                bind(mCommand, oArgs);
                return mCommand.ExecuteReader();
            }

            return null;
        }

        private void bind(IDbCommand mCommand, object[] oArgs)
        {
            for (int i = 0; i < oArgs.Length; i++)
                ((MySqlCommand)mCommand).Parameters.AddWithValue("@" + i, oArgs[i]);
        }
    }
}
